/*
 * Identifies its spans as Word: GetSpanType always returns BasicLayoutSpanType.Word, whatever the
 * instance's state.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
internal class WordLayoutSpan : LayoutSpanProvider
{
    public override BasicLayoutSpanType GetSpanType()
    {
        return BasicLayoutSpanType.Word;
    }
}
