/*
 * Marks a layout span as a word: GetSpanType always reports the Word member of
 * BasicLayoutSpanType.
 */
namespace LanvoDex.General
{
    internal class WordLayoutSpan : LayoutSpan
    {
        public override LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType GetSpanType()
        {
            return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Word;
        }
    }
}
