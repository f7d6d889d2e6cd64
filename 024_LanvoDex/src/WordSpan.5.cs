/*
 * Marks a layout span as a word for the basic layout engine.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class WordSpan : BasicLayoutSpan
{
    public override BasicLayoutSpanType GetSpanType()
    {
        return BasicLayoutSpanType.Word;
    }
}
