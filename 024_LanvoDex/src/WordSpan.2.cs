/*
 * A layout span that only reports its type as Word.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class WordSpan:
BasicLayoutSpan {
	public override BasicLayoutSpanType SpanType {
		get
		{
			return BasicLayoutSpanType.Word;
		}
	}
}
