// FontResolver page canvas half: the Graphics the DocumentPaginator rendering draws on, set by the constructor its callers use.
using System;
using System.Drawing;

internal partial class FontResolver
{
    private Graphics canvas;
    private SizeF pageSize;

    internal FontResolver()
    {
    }

    internal FontResolver(Graphics graphics, GraphicsUnit unit, SizeF size)
    {
        if (graphics == null)
            throw new ArgumentException("graphics");
        this.canvas = graphics;
        this.canvas.PageUnit = unit;
        this.pageSize = size;
    }

    internal Graphics GetCanvas()
    {
        return this.canvas;
    }

    internal bool HasCanvas()
    {
        return this.canvas != null;
    }
}
