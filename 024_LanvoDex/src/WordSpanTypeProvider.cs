/*
 * Layout span that differs from its base only by reporting the Word span type.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class WordSpanTypeProvider : LayoutSpanBase
{
	public override BasicLayoutSpanType SpanType
	{
		get
		{
			return BasicLayoutSpanType.Word;
		}
	}
}
