/*
 * A layout element whose span type is always Word.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class WordLayoutSpan : LayoutElement
{
	public override BasicLayoutSpanType SpanType
	{
		get { return BasicLayoutSpanType.Word; }
	}
}
