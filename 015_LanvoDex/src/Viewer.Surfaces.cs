/// <summary>
/// Span layout whose only override reports its span type as BasicLayoutSpanType.Word.
/// </summary>
internal class WordSpanLayout : SpanLayoutBase {
    public override LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType GetSpanType() {
        return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Word;
    }
}
