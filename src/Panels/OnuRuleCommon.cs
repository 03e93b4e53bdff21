/*
 * Static helpers that turn ONU rule actions and clauses into support checks, parameter kinds and
 * readable text. IsSupported decides per chip family and port whether an action can be offered.
 * GetRuleParameterType says how a rule's ActionParameter is read, and GetDescription uses it to
 * format that parameter, falling back to GetNiceName for the other actions. A rule description
 * then appends each clause through the clause overload, using the field selectors of the port the
 * rule belongs to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Utilities;

namespace SharedControls.Panels
{
    public static class OnuRuleCommon
    {
        public static bool IsSupported(ushort port, ushort chipId, OnuRuleAction action)
        {
            // Port 0 counts as not a user port; any higher number counts as a user port.
            bool isUser = (port > 0);

            // One flag per chip family or product id; the cases below combine them with isUser.
            bool is3711 = ProductIds.Is3711(chipId);
            bool is3713 = ProductIds.Is3713Family(chipId);
            bool is3714 = ProductIds.Is3714Family(chipId);
            bool is300 = ProductIds.Is(chipId, ProductId.Range300);
            bool is4004 = ProductIds.Is(chipId, ProductId.Product4004);
            bool is247 = ProductIds.Is(chipId, ProductId.Product247);

            switch (action)
            {
                case OnuRuleAction.Reserved1:
                case OnuRuleAction.Reserved2:
                case OnuRuleAction.Reserved3:
                case OnuRuleAction.Reserved4:
                case OnuRuleAction.Reserved5:
                    // Reserved actions are never offered.
                    return false;

                // no conditions
                case OnuRuleAction.ForwardUnaffected:
                case OnuRuleAction.SetDestination:
                case OnuRuleAction.Discard:
                case OnuRuleAction.ForwardClearDiscard:
                    return true;

                case OnuRuleAction.AddVlanTag:
                case OnuRuleAction.SetVidAddVlanTag:
                case OnuRuleAction.AddTagForward:
                    case OnuRuleAction.SetVidAddTagForward:
                        // These are allowed on a 3714-family chip for any port, on a 3713-family
                        // chip only for user ports, and on a 3711 only for port 0. For example,
                        // AddVlanTag on a 3713-family chip is true for port 2 and false for port
                        // 0.
                        return is3714 || (is3713 && isUser) || (is3711 && !isUser);

                case OnuRuleAction.DeleteVlanTag:
                case OnuRuleAction.DeleteTagAddTag:
                case OnuRuleAction.DeleteTagAddTagSetVid:
                case OnuRuleAction.ClearAddTag:
                case OnuRuleAction.ClearDelTag:
                case OnuRuleAction.ClearDelTagAndAddTag:
                case OnuRuleAction.DeleteTagForward:
                case OnuRuleAction.DeleteTagAddTagReplaceTagForward:
                case OnuRuleAction.DeleteTagAddTagSetVidForward:
                case OnuRuleAction.ClearAddTagForward:
                case OnuRuleAction.ClearDelTagForward:
                case OnuRuleAction.ClearDelTagAndAddTagForward:
                    // Like the add-tag group above, but 3713-family chips allow these on any port.
                    return is3714 || is3713 || (is3711 && !isUser);

                case OnuRuleAction.SetCos:
                case OnuRuleAction.CopyFieldToCos:
                case OnuRuleAction.CopyFieldToVid:
                case OnuRuleAction.SetCosForward:
                case OnuRuleAction.CopyFieldToCosForward:
                case OnuRuleAction.CopyFieldToVidForward:
                    // Only for the Range300 and Product247 ids, whatever the port.
                    return is300 || is247;

                case OnuRuleAction.SetDestinationForward:
                    // Supported on every chip except the Product4004 id.
                    return !is4004;
            }
            // Any action not listed above is unsupported.
            return false;
        }

        /// <summary>
        /// Says how ActionParameter is to be read for an action; GetDescription switches on this,
        /// and actions returning None are described by name only.
        /// </summary>
        public static OnuRuleParameterTypes GetRuleParameterType(OnuRuleAction action)
        {
            switch (action)
            {
                case OnuRuleAction.SetDestination:
                case OnuRuleAction.SetDestinationForward:
                    return OnuRuleParameterTypes.QueueDestination;

                case OnuRuleAction.SetVidAddVlanTag:
                case OnuRuleAction.DeleteTagAddTagSetVid:
                case OnuRuleAction.SetVidAddTagForward:
                case OnuRuleAction.DeleteTagAddTagSetVidForward:
                    return OnuRuleParameterTypes.Vid;

                case OnuRuleAction.SetCos:
                case OnuRuleAction.SetCosForward:
                    return OnuRuleParameterTypes.Cos;

                default:
                    return OnuRuleParameterTypes.None;
            }
        }

        /// <summary>
        /// Display name for an action; values not listed return null.
        /// </summary>
        public static string GetNiceName(OnuRuleAction action)
        {
            switch (action)
            {
                case OnuRuleAction.ForwardUnaffected:
                    return "No operation";
                case OnuRuleAction.Reserved1:
                    return "Reserved";
                case OnuRuleAction.SetDestination:
                    return "Set Destination";
                case OnuRuleAction.AddVlanTag:
                    return "Add VLAN Tag";
                case OnuRuleAction.DeleteVlanTag:
                    return "Delete VLAN Tag";
                case OnuRuleAction.SetVidAddVlanTag:
                    return "Set VID Add VLAN Tag";
                case OnuRuleAction.SetCos:
                    return "Set CoS";
                case OnuRuleAction.DeleteTagAddTag:
                    return "Replace Tag";
                case OnuRuleAction.DeleteTagAddTagSetVid:
                    return "Replace Tag Set VID";
                case OnuRuleAction.ClearAddTag:
                    return "Clear Add Tag";
                case OnuRuleAction.ClearDelTag:
                    return "Clear Del Tag";
                case OnuRuleAction.ClearDelTagAndAddTag:
                    return "Clear Del Tag and Add Tag";
                case OnuRuleAction.CopyFieldToCos:
                    return "Copy field to CoS";
                case OnuRuleAction.CopyFieldToVid:
                    return "Copy field to VID";
                case OnuRuleAction.Discard:
                    return "Discard";
                case OnuRuleAction.Reserved2:
                    return "Reserved";
                case OnuRuleAction.ForwardClearDiscard:
                    return "Forward (Clear Discard)";
                case OnuRuleAction.Reserved3:
                    return "Reserved";
                case OnuRuleAction.SetDestinationForward:
                    return "Set Destination Forward";
                case OnuRuleAction.AddTagForward:
                    return "Add Tag Forward";
                case OnuRuleAction.DeleteTagForward:
                    return "Delete Tag Forward";
                case OnuRuleAction.SetVidAddTagForward:
                    return "Set VID Add Tag Forward";
                case OnuRuleAction.SetCosForward:
                    return "Set CoS Forward";
                case OnuRuleAction.DeleteTagAddTagReplaceTagForward:
                    return "Replace Tag Forward";
                case OnuRuleAction.DeleteTagAddTagSetVidForward:
                    return "Replace Tag Set VID Forward";
                case OnuRuleAction.ClearAddTagForward:
                    return "Clear Add Tag Forward";
                case OnuRuleAction.ClearDelTagForward:
                    return "Clear Del Tag Forward";
                case OnuRuleAction.ClearDelTagAndAddTagForward:
                    return "Clear Del Tag and Add Tag Forward";
                case OnuRuleAction.CopyFieldToCosForward:
                    return "Copy field to CoS Forward";
                case OnuRuleAction.CopyFieldToVidForward:
                    return "Copy field to VID Forward";
                case OnuRuleAction.Reserved4:
                    return "Reserved";
                case OnuRuleAction.Reserved5:
                    return "Reserved";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds text such as "&lt;pri 05&gt; do (Set CoS to [3] and Forward) if (...) and (...)
        /// &lt;volatile&gt;"; D2 pads the precedence to at least two digits, so 5 becomes 05.
        /// </summary>
        public static string GetDescription(IOnuRule rule, IOnuPortInfo port)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<pri " + rule.Precedence.ToString("D2") + "> ");

            string s;

            switch (GetRuleParameterType(rule.Action))
            {
                case OnuRuleParameterTypes.QueueDestination:
                    // The parameter packs the device in its high byte and the queue in its low
                    // byte: 0x0203 gives device 2 and queue 3.
                    int device = (rule.ActionParameter & 0xFF00) >> 8,
                        port_q = rule.ActionParameter & 0xFF;
                    string id;

                    // The target kind is taken from the port the rule belongs to, not from the
                    // parameter itself: the EPON port's rules send traffic down to a UNI port,
                    // the UNI ports' rules up to a link.
                    if (port.PortType == PortType.Epon)
                    {
                        id = "UNI port";
                        // For an EPON port the UNI number shown is one less, so 0x0203 reads "UNI
                        // port 1, Q 3"; other ports show the device number as is, as in "Link 2, Q
                        // 3".
                        device--;
                    }
                    else
                    {
                        id = "Link";
                    }

                    s = "Set Destination to ["+ id +" "+ device +", Q "+ port_q +"]";

                    // The Forward variant shares this text and only gains a suffix.
                    if (rule.Action == OnuRuleAction.SetDestinationForward) 
                    {
                        s += " and Forward";
                    }
                    break;

                case OnuRuleParameterTypes.Vid:
                    int vid = rule.ActionParameter;
                    // Both replace-tag actions read "Replace Tag" and the other VID actions "Add
                    // Tag"; the two Forward variants then get " and Forward".
                    if (rule.Action == OnuRuleAction.DeleteTagAddTagSetVid
                        || rule.Action == OnuRuleAction.DeleteTagAddTagSetVidForward)
                    {
                        s = "Replace Tag with VID [" + vid + "]";
                    }
                    else
                    {
                        s = "Add Tag with VID [" + vid + "]";
                    }

                    if (rule.Action == OnuRuleAction.SetVidAddTagForward
                        || rule.Action == OnuRuleAction.DeleteTagAddTagSetVidForward)
                    {
                        s += " and Forward";
                    }
                    break;

                case OnuRuleParameterTypes.Cos:
                    int cos = rule.ActionParameter;
                    s = "Set CoS to [" + cos + "]";

                    if (rule.Action == OnuRuleAction.SetCosForward)
                    {
                        s += " and Forward";
                    }
                    break;

                default:
                    // Actions without a parameter use their display name; if that is null,
                    // concatenation leaves "do ()".
                    s = GetNiceName(rule.Action);
                    break;
            }

            

            sb.Append("do (" + s + ")");

            // Clauses are joined with " and ", each in parentheses; a rule with no clauses ends
            // after the action text.
            if (rule.Clauses.Count > 0)
            {
                sb.Append(" if ");

                for (int j = 0; j < rule.Clauses.Count; j++)
                {
                    if (j > 0) sb.Append(" and ");

                    // Each clause resolves its field name against the selectors of this rule's
                    // port.
                    sb.Append("(" + GetDescription(rule.Clauses[j], port.Fields) + ")");
                }
            }

            // Volatile is tested as a single bit, so other flags set alongside it do not hide it.
            if ((rule.Flags & OnuRuleFlags.Volatile) != 0)
            {
                sb.Append(" <volatile>");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Renders one clause as "field op 0xVALUE"; a FieldSelect at or beyond the end of fields
        /// gives the name "Unknown".
        /// </summary>
        public static string GetDescription(IOnuRuleClause clause, IList<IOnuFieldSelector> fields)
        {
            string fieldName = (clause.FieldSelect < fields.Count)
                ? fields[clause.FieldSelect].ToString(clause.FieldSelect)
                : "Unknown";

            switch (clause.Operator)
            {
                case FilterOperator.NeverMatch:
                    return "Never";

                case FilterOperator.EqualTo:
                    // MatchValue is shown as uppercase hex, so 255 gives "0xFF".
                    return fieldName + " == 0x" + clause.MatchValue.ToString("X");

                case FilterOperator.NotEqualTo:
                    return fieldName + " != 0x" + clause.MatchValue.ToString("X");

                case FilterOperator.LessThanOrEqualTo:
                    return fieldName + " <= 0x" + clause.MatchValue.ToString("X");

                case FilterOperator.GreaterThanOrEqualTo:
                    return fieldName + " >= 0x" + clause.MatchValue.ToString("X");

                // The two existence tests ignore MatchValue, as do Never and Always, which ignore
                // the field as well.
                case FilterOperator.MatchWhenFieldExists:
                    return fieldName + " exists";

                case FilterOperator.MatchWhenFieldDoesNotExist:
                    return fieldName + " does not exist";

                case FilterOperator.AlwaysMatch:
                    return "Always";

                default:
                    // An operator not listed yields an empty string, which still shows as "()" in
                    // the rule text.
                    return "";
            }
        }
    }
}
