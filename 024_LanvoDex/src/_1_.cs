/*
 * Provides a layout span whose type query always reports Word, plus a factory that overrides
 * CreateLayout.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class WordSpanLayout : LayoutSpan
{
    public override BasicLayoutSpanType GetSpanType()
    {
        return BasicLayoutSpanType.Word;
    }
}

internal class WordLayoutFactory : LayoutFactoryBase
{
    public override PaintContext CreateLayout()
    {
        return new WordLayoutFactory();
    }
}
