/*
 * Wraps a byte buffer with a known pixel size as a raster source that has no Image object, palette
 * or mask, is neither animated nor indexed, and uses the Compact preset format.
 */
using System.Drawing;

internal class RawImageSource : RasterImageSource
{
    public RawImageSource(byte[] A_0, Size A_1)
    {
        this.size = A_1;
        base.data = A_0;
    }

    internal override Image GetImage()
    {
        return null;
    }

    internal override int GetWidth()
    {
        return this.size.Width;
    }

    internal override int GetHeight()
    {
        return this.size.Height;
    }

    internal override int GetBitsPerPixel()
    {
        // The depth is fixed at 8 whatever the buffer holds; for a 10 by 10 size that matches a
        // buffer of 100 bytes.
        return 8;
    }

    internal override PdfPreset GetFormat()
    {
        return PdfPreset.Compact();
    }

    internal override bool IsAnimated()
    {
        return false;
    }

    internal override bool IsIndexed()
    {
        return false;
    }

    private Size size = Size.Empty;
}
