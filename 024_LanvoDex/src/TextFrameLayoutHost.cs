/*
 * Builds one layout box from the given bounds and hands out that same box on every call, and
 * creates LineWrapper filters that are given this host.
 */
using System.Drawing;

internal class TextFrameLayoutHost : IBoundsProvider
{
    readonly ColumnBase layoutBox;

    public TextFrameLayoutHost(RectangleF bounds)
    {
        layoutBox = new ColumnLayout2(1, 0d, bounds);
    }

    public IListFilter CreateLineFilter()
    {
        return new LineWrapper(this);
    }

    public ColumnBase GetLayoutBox()
    {
        return layoutBox;
    }
}
