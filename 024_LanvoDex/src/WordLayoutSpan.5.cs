using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class WordLayoutSpan : cp
{
    /// <summary>
    /// Gets the type of the basic layout span.
    /// </summary>
    /// <returns>The type of the basic layout span.</returns>
    public override BasicLayoutSpanType ᜂ()
    {
        // Every instance reports Word, whatever text it holds, so the layout engine treats it as
        // one word.
        return BasicLayoutSpanType.Word;
    }
}
