/*
 * A layout span whose span type is always Word.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class WordSpan : LayoutSpan
{
	public override BasicLayoutSpanType SpanType
	{
		get
		{
			return BasicLayoutSpanType.Word;
		}
	}

	public WordSpan()
	{
	}
}
