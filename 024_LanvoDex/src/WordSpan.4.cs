using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

/// <summary>
/// Represents the span of a word in text layout.
/// </summary>
internal class WordSpan : LayoutSpanBase
{
    /// <summary>
    /// Gets the type of the span, which is a word span.
    /// </summary>
    public override BasicLayoutSpanType SpanType
    {
        get
        {
            return BasicLayoutSpanType.Word;
        }
    }
}
