/*
 * Marks this provider's spans as words by returning BasicLayoutSpanType.Word from the GetSpanType
 * override.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
#pragma warning disable 109, 1591

internal class WordSpanProvider : SpanProviderBase
{
    /// <inheritdoc />
    public override BasicLayoutSpanType GetSpanType()
    {
        return BasicLayoutSpanType.Word;
    }
}
