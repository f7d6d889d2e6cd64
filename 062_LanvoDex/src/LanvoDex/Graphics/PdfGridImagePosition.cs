/*
 * Names how an image sits in a grid cell: Fit, Center, Stretch or Tile.
 */
namespace LanvoDex.Graphics
{
    internal enum PdfGridImagePosition
    {
        Fit,
        Center,
        Stretch,
        Tile
    }
}
