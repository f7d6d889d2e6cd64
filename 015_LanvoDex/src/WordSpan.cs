internal class WordSpan : LayoutSpanContainer
{
	[System.Runtime.CompilerServices.SpecialName]
	public override LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType Offset()
	{
		return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Word;
	}
}
