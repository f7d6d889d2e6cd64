/// <summary>
/// Layout span whose GetSpanType override always reports the Word value of BasicLayoutSpanType.
/// </summary>
internal class WordSpan : LayoutSpanBase
{
    public override LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType GetSpanType() => LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Word;
}
