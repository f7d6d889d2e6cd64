// DmlTileFlipMode: the flip of a tiled DrawingML fill (a:tile flip). Held by no folder; written from its callers (they name
// these members only symbolically), in the namespace they import; member order as the DrawingML simple type lists them.
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills
{
    internal enum DmlTileFlipMode
    {
        None,
        Horizontal,
        Vertical,
        HorizontalAndVertical
    }
}
