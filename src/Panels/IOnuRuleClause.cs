/*
 * One clause: a byte field select, a 64-bit match value and a FilterOperator.
 */
namespace SharedControls.Panels
{
    public interface IOnuRuleClause
    {
        byte FieldSelect
        {
            get;
            set;
        }

        ulong MatchValue
        {
            get;
            set;
        }

        FilterOperator Operator
        {
            get;
            set;
        }
    }
}
