/*
 * A layout span base that reports its span type as Word.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class WordSpanBase : LayoutSpanBase
{
	public override BasicLayoutSpanType SpanType()
	{
		return BasicLayoutSpanType.Word;
	}
}
