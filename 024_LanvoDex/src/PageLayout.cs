using System.Drawing;

internal class PageLayout : LayoutBase
{
    public PageLayout(LayoutOptions options, LayoutStyle style) : base(options, style)
    {
    }

    /// <summary>
    /// Builds a ContentLayoutElement from ᜁ() and ide, then returns its layout for the given size
    /// and cursor.ᜅ().
    /// </summary>
    protected override GraphicsState CreateLayout(SizeF size, LayoutCursor cursor)
    {
        spr᳨ element = new ContentLayoutElement(ᜁ(), ide);
        return element.ᜀ(size, cursor.ᜅ());
    }
}
