// DmlLineJoinStyle: the line join of a DrawingML outline (a:round / a:bevel / a:miter). Held by no folder; written from its callers (they name
// these members only symbolically), in the namespace they import; member order as the DrawingML outline's join choice lists them.
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines
{
    internal enum DmlLineJoinStyle
    {
        Round,
        Bevel,
        Miter
    }
}
