/*
 * Eight filter operators: fixed outcomes, value comparisons and field presence tests.
 */
namespace SharedControls
{
    public enum FilterOperator
    {
        NeverMatch,
        EqualTo,
        NotEqualTo,
        LessThanOrEqualTo,
        GreaterThanOrEqualTo,
        MatchWhenFieldExists,
        MatchWhenFieldDoesNotExist,
        AlwaysMatch
    }
}
