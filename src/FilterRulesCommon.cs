/*
 * Holds the fixed list of filter operators in a chosen display order and the short text shown for
 * each. The list and the switch cover the same eight operators, so every entry in the list has a
 * symbol.
 */
namespace SharedControls {
    using System.Collections.Generic;

    public static class FilterRulesCommon {
        /// <summary>
        /// A new list is built on each call, so callers may change it freely. The order comes from
        /// this literal, not from the enum's numeric values.
        /// </summary>
        public static List<FilterOperator> GetFilterOperatorsSorted() {
            return new List<FilterOperator> {
                FilterOperator.NeverMatch,
                FilterOperator.EqualTo,
                FilterOperator.NotEqualTo,
                FilterOperator.LessThanOrEqualTo,
                FilterOperator.GreaterThanOrEqualTo,
                FilterOperator.MatchWhenFieldExists,
                FilterOperator.MatchWhenFieldDoesNotExist,
                FilterOperator.AlwaysMatch
            };
        }

        public static string GetFilterOperatorSymbol(FilterOperator op) {
            switch (op) {
                case FilterOperator.NeverMatch: return "Never Match";
                case FilterOperator.EqualTo: return "==";
                case FilterOperator.NotEqualTo: return "!=";
                case FilterOperator.LessThanOrEqualTo: return "<=";
                case FilterOperator.GreaterThanOrEqualTo: return ">=";
                case FilterOperator.MatchWhenFieldExists: return "Field Exists";
                case FilterOperator.MatchWhenFieldDoesNotExist: return "Field Not Exist";
                case FilterOperator.AlwaysMatch: return "Always Match";
            }

            // Any value outside the switch yields an empty string, for example an integer cast to
            // FilterOperator.
            return "";
        }
    }
}
