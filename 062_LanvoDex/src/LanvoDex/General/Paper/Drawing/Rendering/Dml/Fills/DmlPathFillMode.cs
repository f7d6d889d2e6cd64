// DmlPathFillMode: how a DrawingML custom-geometry path is filled (a:path fill). Held by no folder; written from its callers (they name
// these members only symbolically), in the namespace they import; member order as the DrawingML simple type lists them.
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills
{
    internal enum DmlPathFillMode
    {
        None,
        Norm,
        Lighten,
        LightenLess,
        Darken,
        DarkenLess
    }
}
