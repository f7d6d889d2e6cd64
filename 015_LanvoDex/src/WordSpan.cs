internal class WordSpan : LayoutSpanContainer
{
	[System.Runtime.CompilerServices.SpecialName]
	public override LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType SpanType()
	{
		return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Word;
	}
}
