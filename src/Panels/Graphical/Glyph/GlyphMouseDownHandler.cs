/*
 * Delegate for a mouse press on a Glyph, flagging whether the primary button was used.
 */
namespace SharedControls.Panels.Graphical.Glyph
{
    public delegate void GlyphMouseDownHandler( Glyph pSender, bool pPrimaryButton );
}
