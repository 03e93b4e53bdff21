/*
 * Byte-sized actions with explicit values 0 to 31, five of them Reserved (1, 15, 17, 30, 31).
 */
namespace SharedControls.Panels
{
    public enum OnuRuleAction : byte
    {
        ForwardUnaffected = 0,
        Reserved1 = 1,
        SetDestination = 2,
        AddVlanTag = 3,
        DeleteVlanTag = 4,
        SetVidAddVlanTag = 5,
        SetCos = 6,
        DeleteTagAddTag = 7,
        DeleteTagAddTagSetVid = 8,
        ClearAddTag = 9,
        ClearDelTag = 10,
        ClearDelTagAndAddTag = 11,
        CopyFieldToCos = 12,
        CopyFieldToVid = 13,
        Discard = 14,
        Reserved2 = 15,
        /// <summary>
        /// From 16 upward, most actions repeat a lower one, 16 apart, with Forward added: SetCos is
        /// 6 and SetCosForward is 22, and SetDestination is 2 and SetDestinationForward is 18.
        /// </summary>
        ForwardClearDiscard = 16,
        Reserved3 = 17,
        SetDestinationForward = 18,
        AddTagForward = 19,
        DeleteTagForward = 20,
        SetVidAddTagForward = 21,
        SetCosForward = 22,
        DeleteTagAddTagReplaceTagForward = 23,
        DeleteTagAddTagSetVidForward = 24,
        ClearAddTagForward = 25,
        ClearDelTagForward = 26,
        ClearDelTagAndAddTagForward = 27,
        CopyFieldToCosForward = 28,
        CopyFieldToVidForward = 29,
        Reserved4 = 30,
        Reserved5 = 31
    }
}
