namespace SharedControls.Panels
{
    /// <summary>
    /// The port kinds of the older rule and queue model (OnuRule, OnuPort): a UTOPIA port's
    /// destination rules name a UNI port, an 802.1D port's a link.
    /// </summary>
    public enum OnuPortType
    {
        UTOPIA,
        Type_802_1D
    }
}
