/// <summary>
/// Layout span container whose reported span type is always Word.
/// </summary>
internal class WordSpan : LayoutSpanContainer
{
	public override LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType SpanType
	{
		get { return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Word; }
	}
}
