/*
 * Bitmap of a given width and height that keeps the palette passed in and returns it from Palette.
 */
using Spire.License;

internal class IndexedBmpImage : BmpImage, IPaletteBitmap
{
    private RgbColor palette;

    public RgbColor Palette()
    {
        return palette;
    }

    public IndexedBmpImage(int width, int height, RgbColor palette)
        : base(width, height)
    {
        this.palette = palette;
    }
}
