// DmlRectangleAlignment: the alignment of a tiled DrawingML fill (a:tile algn). Held by no folder; written from its callers (the DrawingML outline/fill/effect readers
// and renderers of all slices name these members only symbolically), in the namespace they import; member
// order as the DrawingML simple type lists them.
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills
{
    internal enum DmlRectangleAlignment
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight
    }
}
