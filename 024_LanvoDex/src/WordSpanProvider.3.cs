/*
 * A layout span whose GetSpanType override always reports the Word span type.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class WordSpanProvider : LayoutSpanBase {
    public override BasicLayoutSpanType GetSpanType()
    {
        return BasicLayoutSpanType.Word;
    }
}
