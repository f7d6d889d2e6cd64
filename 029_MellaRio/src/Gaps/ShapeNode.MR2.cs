// Rest of ShapeNode (src/ShapeNode.cs), written from its callers (the shape painters and preset renderers): the
// accessor names they use for the node's position, size, frame and font.
using System;
using System.Drawing;

internal partial class ShapeNode
{
    internal float apvh()
    {
        return x;
    }

    internal float GetLeft()
    {
        return x;
    }

    internal float apvj()
    {
        return y;
    }

    internal float GetTop()
    {
        return y;
    }

    internal float apve()
    {
        return width;
    }

    internal float GetWidth()
    {
        return width;
    }

    internal float apvg()
    {
        return height;
    }

    internal float GetHeight()
    {
        return height;
    }

    internal RectangleF GetBounds()
    {
        return Bounds;
    }

    internal Font GetFont()
    {
        return font;
    }
}
