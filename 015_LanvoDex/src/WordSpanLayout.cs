using LanvoDex.General.Paper.Drawing.Rendering;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class WordSpanLayout : SpanTypeBase
{
    /// <summary>
    /// Gets the type of the span.
    /// </summary>
    /// <value>The type of the span.</value>
    public override BasicLayoutSpanType SpanType
    {
        get
        {
            return BasicLayoutSpanType.Word;
        }
    }
}
