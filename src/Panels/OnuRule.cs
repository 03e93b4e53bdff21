/*
 * Holds one packet-classification rule: a precedence, an action whose 16-bit parameter is read
 * differently per action, flags, and a list of clauses that each compare one selected field
 * against a value. GetDescription builds a one-line text form of the rule. It first asks
 * GetRuleParameterType how to decode ActionParameter, falls back to GetNiceName for actions
 * without a parameter, and then joins each Clause's own description with "and". IsSupported
 * decides from a port number and a chip id whether an action can be used. Clone gives a copy whose
 * clause list holds new Clause objects.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Utilities;

namespace SharedControls.Panels
{
    public class OnuRule : ICloneable
    {
        /// <summary>
        /// One condition of a rule; a new clause has field index 0, value 0 and NeverMatch.
        /// OnuRule.GetDescription joins all of a rule's clauses with "and".
        /// </summary>
        public class Clause
        {
            /// <summary>
            /// Index into the field selector list passed to GetDescription, not a field identifier
            /// of its own.
            /// </summary>
            public byte FieldSelect = 0;
            /// <summary>
            /// Printed in hex without leading zeros; the exists, never and always operators leave
            /// it out of the text.
            /// </summary>
            public ulong MatchValue = 0;
            public FilterOperator Operator = FilterOperator.NeverMatch;

            public Clause() { }

            /// <summary>
            /// The field name is looked up before the switch, so even Never and Always clauses need
            /// FieldSelect to be a valid index, or the List indexer throws
            /// ArgumentOutOfRangeException. Example: EqualTo with MatchValue 255 on a field whose
            /// Name is "F" gives "F == 0xFF".
            /// </summary>
            public string GetDescription(List<OnuFieldSelector> fields)
            {
                string fieldName = fields[FieldSelect].Name;

                switch (Operator)
                {
                case FilterOperator.NeverMatch:
                    return "Never";
                case FilterOperator.EqualTo:
                    return fieldName + " == 0x" + MatchValue.ToString("X");
                case FilterOperator.NotEqualTo:
                    return fieldName + " != 0x" + MatchValue.ToString("X");
                case FilterOperator.LessThanOrEqualTo:
                    return fieldName + " <= 0x" + MatchValue.ToString("X");
                case FilterOperator.GreaterThanOrEqualTo:
                    return fieldName + " >= 0x" + MatchValue.ToString("X");
                case FilterOperator.MatchWhenFieldExists:
                    return fieldName + " exists";
                case FilterOperator.MatchWhenFieldDoesNotExist:
                    return fieldName + " does not exist";
                case FilterOperator.AlwaysMatch:
                    return "Always";
                default:
                    // Operator values outside the listed members describe as an empty string.
                    return "";
                }
            }
        }

        /// <summary>
        /// Volatile is the only flag; GetDescription tests it bitwise and adds a suffix.
        /// </summary>
        [Flags]
        public enum RuleFlags
        {
            None = 0,
            Volatile = 1,
        }

        /// <summary>
        /// Stored in a byte and numbered from 0 in declaration order, so ForwardUnaffected is 0,
        /// Discard is 14, SetDestinationForward is 18 and Reserved5 is 31. Most values from 16 to
        /// 31 are the Forward forms of the values sixteen below them, such as SetCos 6 and
        /// SetCosForward 22. Inserting or reordering members changes these numbers.
        /// </summary>
        public enum Action : byte
        {
            ForwardUnaffected = 0,
            Reserved1,
            SetDestination,
            AddVlanTag,
            DeleteVlanTag,
            SetVidAddVlanTag,
            SetCos,
            DeleteTagAddTag,
            DeleteTagAddTagSetVid,
            ClearAddTag,
            ClearDelTag,
            ClearDelTagAndAddTag,
            CopyFieldToCos,
            CopyFieldToVid,
            Discard,
            Reserved2,
            ForwardClearDiscard,
            Reserved3,
            SetDestinationForward,
            AddTagForward,
            DeleteTagForward,
            SetVidAddTagForward,
            SetCosForward,
            DeleteTagAddTagReplaceTagForward,
            DeleteTagAddTagSetVidForward,
            ClearAddTagForward,
            ClearDelTagForward,
            ClearDelTagAndAddTagForward,
            CopyFieldToCosForward,
            CopyFieldToVidForward,
            Reserved4,
            Reserved5
        }

        public RuleFlags Flags = RuleFlags.None;
        /// <summary>
        /// Printed with format D2 in descriptions, so this default shows as "15" and 3 shows as
        /// "03".
        /// </summary>
        public byte Precedence = 0x0F;
        public Action ActionType = Action.SetDestinationForward;
        /// <summary>
        /// Its meaning depends on ActionType through GetRuleParameterType: port and queue bytes, a
        /// VID, a CoS, or unused.
        /// </summary>
        public UInt16 ActionParameter = 0;
        /// <summary>
        /// Starts as an empty list, so the description code can read Count without a null check.
        /// </summary>
        public List<Clause> Clauses = new List<Clause>();

        public enum ParameterTypes
        {
            None,
            QueueDestination,
            Vid,
            Cos,
        }

        /// <summary>
        /// Example: Precedence 15, SetDestinationForward, ActionParameter 0x0203, a non-UTOPIA port
        /// type and one EqualTo clause gives "&lt;pri 15&gt; do (Set Destination to [Link 2, Q 3]
        /// and Forward) if (F == 0x1)".
        /// </summary>
        public string GetDescription(List<OnuFieldSelector> fields, OnuPortType portType)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("<pri " + Precedence.ToString("D2") + "> ");

            string action = null;

            switch (GetRuleParameterType(ActionType))
            {
            case ParameterTypes.QueueDestination:
                {
                    // The high byte holds the port and the low byte holds the queue, so 0x0203
                    // splits into port 2, queue 3.
                    int port = (ActionParameter & 0xFF00) >> 8;
                    int queue = ActionParameter & 0xFF;
                    string portStr;
                    if (portType == OnuPortType.UTOPIA)
                    {
                        portStr = "UNI port";
                        // For UTOPIA the port byte is shown one lower as a UNI port number, so the
                        // 0x0203 example prints "UNI port 1".
                        port--;
                    }
                    else
                    {
                        portStr = "Link";
                    }

                    action = "Set Destination to [" + portStr + " " + port + ", Q " + queue + "]";
                    if (ActionType == Action.SetDestinationForward)
                    {
                        action += " and Forward";
                    }
                    break;
                }

            case ParameterTypes.Vid:
                {
                    // The whole 16-bit parameter is printed in decimal as the VID.
                    int vid = ActionParameter;
                    // Both replace-with-VID actions, plain and Forward, use the "Replace Tag"
                    // wording; the two other VID actions add a tag.
                    if (ActionType == Action.DeleteTagAddTagSetVid || ActionType == Action.DeleteTagAddTagSetVidForward)
                    {
                        action = "Replace Tag with VID [" + vid + "]";
                    }
                    else
                    {
                        action = "Add Tag with VID [" + vid + "]";
                    }
                    if (ActionType == Action.SetVidAddTagForward)
                    {
                        action += " and Forward";
                    }
                    break;
                }

            case ParameterTypes.Cos:
                {
                    // All 16 bits are printed in decimal as the CoS.
                    int cos = ActionParameter;
                    action = "Set CoS to [" + cos + "]";
                    if (ActionType == Action.SetCosForward)
                    {
                        action += " and Forward";
                    }
                    break;
                }

            // Actions with no parameter show only their GetNiceName text, and ActionParameter is
            // not printed.
            default:
                action = GetNiceName(ActionType);
                break;
            }

            sb.Append("do (" + action + ")");

            // A rule with no clauses gets no " if " part at all.
            if (Clauses.Count > 0)
            {
                sb.Append(" if ");
                for (int i = 0; i < Clauses.Count; i++)
                {
                    if (i > 0)
                        sb.Append(" and ");

                    sb.Append("(" + Clauses[i].GetDescription(fields) + ")");
                }
            }

            if ((Flags & RuleFlags.Volatile) != 0)
            {
                sb.Append(" <volatile>");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Gives comparison symbols for the four comparing operators and words for the rest.
        /// Clause.GetDescription uses its own wording rather than this method.
        /// </summary>
        public static string GetFilterOperatorSymbol(FilterOperator op)
        {
            switch (op)
            {
            case FilterOperator.NeverMatch:
                return "Never Match";
            case FilterOperator.EqualTo:
                return "==";
            case FilterOperator.NotEqualTo:
                return "!=";
            case FilterOperator.LessThanOrEqualTo:
                return "<=";
            case FilterOperator.GreaterThanOrEqualTo:
                return ">=";
            case FilterOperator.MatchWhenFieldExists:
                return "Field Exists";
            case FilterOperator.MatchWhenFieldDoesNotExist:
                return "Field Not Exist";
            case FilterOperator.AlwaysMatch:
                return "Always Match";
            default:
                return "";
            }
        }

        /// <summary>
        /// The plain and Forward forms of an action share one parameter type. Each action not
        /// listed, including the reserved ones, reports None.
        /// </summary>
        public static ParameterTypes GetRuleParameterType(Action pAction)
        {
            switch(pAction)
            {
            case Action.SetDestination:
            case Action.SetDestinationForward:
                return ParameterTypes.QueueDestination;
            case Action.SetVidAddVlanTag:
            case Action.DeleteTagAddTagSetVid:
            case Action.SetVidAddTagForward:
            case Action.DeleteTagAddTagSetVidForward:
                return ParameterTypes.Vid;
            case Action.SetCos:
            case Action.SetCosForward:
                return ParameterTypes.Cos;
            default:
                return ParameterTypes.None;
            }
        }

        /// <summary>
        /// A port above 0 counts as having a port. The chip checks go through ProductIds, and the
        /// action's group picks which checks matter. Values outside the declared members fall out
        /// of the switch and return false.
        /// </summary>
        public static bool IsSupported(ushort port, ushort chipId, Action action)
        {
            bool hasPort        = port > 0;
            bool is3711         = ProductIds.Is3711(chipId);
            bool is3713Family   = ProductIds.Is3713Family(chipId);
            bool is3714Family   = ProductIds.Is3714Family(chipId);
            bool is3784Family   = ProductIds.Is(chipId, ProductId.OE3784);
            bool is3786Family   = ProductIds.Is(chipId, ProductId.OE3786);
            bool is3788Family   = ProductIds.Is(chipId, ProductId.OE3788);

            switch (action)
            {
                case Action.Reserved1:
                case Action.Reserved2:
                case Action.Reserved3:
                case Action.Reserved4:
                case Action.Reserved5:
                    return false;

                case Action.ForwardUnaffected:
                case Action.SetDestination:
                case Action.Discard:
                case Action.ForwardClearDiscard:
                    //All OLTs
                    return true;

                case Action.AddVlanTag:
                case Action.SetVidAddVlanTag:
                case Action.AddTagForward:
                case Action.SetVidAddTagForward:
                    // Adding a tag needs a chip where Is3714Family is true, a chip where
                    // Is3713Family is true with a nonzero port, or a chip where Is3711 is true
                    // with port 0. Example: a chip in the Is3713Family group with port 0 gets
                    // false here but true for the delete and clear actions below.
                    return is3714Family || (is3713Family && hasPort) || (is3711 && !hasPort);

                case Action.DeleteVlanTag:
                case Action.DeleteTagAddTag:
                case Action.DeleteTagAddTagSetVid:
                case Action.ClearAddTag:
                case Action.ClearDelTag:
                case Action.ClearDelTagAndAddTag:
                case Action.DeleteTagForward:
                case Action.DeleteTagAddTagReplaceTagForward:
                case Action.DeleteTagAddTagSetVidForward:
                case Action.ClearAddTagForward:
                case Action.ClearDelTagForward:
                case Action.ClearDelTagAndAddTagForward:
                    // Here the Is3713Family group does not need a port; Is3711 chips still need
                    // port 0.
                    return (is3714Family || is3713Family) || (is3711 && !hasPort);

                case Action.SetCos:
                case Action.CopyFieldToCos:
                case Action.CopyFieldToVid:
                case Action.SetCosForward:
                case Action.CopyFieldToCosForward:
                case Action.CopyFieldToVidForward:
                    // This is the same as is3784Family || is3786Family.
                    return is3784Family ? true : is3786Family;

                case Action.SetDestinationForward:
                    // Every chip id that does not match OE3788 gets true, including ids no other
                    // check recognises.
                    return !is3788Family;
            }

            //Reserved and unknown
            return false;
        }

        /// <summary>
        /// Value fields are copied directly, and each clause is rebuilt as a new Clause. Changing a
        /// clause of the copy therefore leaves the source rule's clauses as they were. The result
        /// is typed object, so callers must cast it back to OnuRule.
        /// </summary>
        public object Clone()
        {
            OnuRule rule = new OnuRule();
            rule.Flags = Flags;
            rule.Precedence = Precedence;
            rule.ActionType = ActionType;
            rule.ActionParameter = ActionParameter;

            foreach (Clause clause in Clauses)
            {
                Clause newClause = new Clause();
                newClause.FieldSelect = clause.FieldSelect;
                newClause.MatchValue = clause.MatchValue;
                newClause.Operator = clause.Operator;
                rule.Clauses.Add(newClause);
            }

            return rule;
        }

        /// <summary>
        /// Returns null for values outside the declared members, such as 32 cast to Action.
        /// GetDescription then prints "do ()" for the action.
        /// </summary>
        public static string GetNiceName(Action pAction)
        {
            switch(pAction)
            {
            case Action.ForwardUnaffected:
                return "No operation";
            case Action.Reserved1:
                return "Reserved";
            case Action.SetDestination:
                return "Set Destination";
            case Action.AddVlanTag:
                return "Add VLAN Tag";
            case Action.DeleteVlanTag:
                return "Delete VLAN Tag";
            case Action.SetVidAddVlanTag:
                return "Set VID Add VLAN Tag";
            case Action.SetCos:
                return "Set CoS";
            case Action.DeleteTagAddTag:
                return "Replace Tag";
            case Action.DeleteTagAddTagSetVid:
                return "Replace Tag Set VID";
            case Action.ClearAddTag:
                return "Clear Add Tag";
            case Action.ClearDelTag:
                return "Clear Del Tag";
            case Action.ClearDelTagAndAddTag:
                return "Clear Del Tag and Add Tag";
            case Action.CopyFieldToCos:
                return "Copy field to CoS";
            case Action.CopyFieldToVid:
                return "Copy field to VID";
            case Action.Discard:
                return "Discard";
            case Action.Reserved2:
                return "Reserved";
            case Action.ForwardClearDiscard:
                return "Forward (Clear Discard)";
            case Action.Reserved3:
                return "Reserved";
            case Action.SetDestinationForward:
                return "Set Destination Forward";
            case Action.AddTagForward:
                return "Add Tag Forward";
            case Action.DeleteTagForward:
                return "Delete Tag Forward";
            case Action.SetVidAddTagForward:
                return "Set VID Add Tag Forward";
            case Action.SetCosForward:
                return "Set CoS Forward";
            case Action.DeleteTagAddTagReplaceTagForward:
                return "Replace Tag Forward";
            case Action.DeleteTagAddTagSetVidForward:
                return "Replace Tag Set VID Forward";
            case Action.ClearAddTagForward:
                return "Clear Add Tag Forward";
            case Action.ClearDelTagForward:
                return "Clear Del Tag Forward";
            case Action.ClearDelTagAndAddTagForward:
                return "Clear Del Tag and Add Tag Forward";
            case Action.CopyFieldToCosForward:
                return "Copy field to CoS Forward";
            case Action.CopyFieldToVidForward:
                return "Copy field to VID Forward";
            case Action.Reserved4:
                return "Reserved";
            case Action.Reserved5:
                return "Reserved";
            }
            return null;
        }
    }
}
