/*
 * Holds a one-bit raster in a two-dimensional byte array. The first index is a byte column of
 * eight pixels and the second is a row. The array size comes from inches times dpi divided by 72,
 * and SetPixel shifts a point by the stored offsets before setting its bit. Points outside the
 * array are silently dropped.
 */
using System;

internal class BitmapPage
{
    /// <summary>
    /// Stores the raster data
    /// </summary>
    private byte[,] pixelBits;

    private double inches;

    /// <summary>
    /// Resolution of the graphics device in dpi
    /// </summary>
    private int dpi;

    private double pixels;

    private int offsetX;

    private int offsetY;

    private int lineOffset;

    public BitmapPage(int dpi, double inches)
    {
        this.inches = inches;
        this.dpi = dpi;
        // Example: inches 144 at dpi 300 gives 144 * 300 / 72 = 600 pixels per side.
        this.pixels = (double)inches * dpi / 72d;
        // For 600 pixels this allocates ceil(600 / 8) = 75 byte columns by 600 rows, so a
        // fractional pixel count rounds up.
        this.pixelBits = new byte[(int)Math.Ceiling(this.pixels / 8), (int)Math.Ceiling(this.pixels)];
        this.offsetX = 0;
        this.offsetY = 0;
    }

    public byte[,] GetPixelBits()
    {
        return pixelBits;
    }

    public double GetInches()
    {
        return inches;
    }

    public double GetPixels()
    {
        return pixels;
    }

    public int GetDpi()
    {
        return dpi;
    }

    public int GetOffsetX()
    {
        return offsetX;
    }

    public void SetOffsetX(int value)
    {
        this.offsetX = value;
    }

    public int GetOffsetY()
    {
        return offsetY;
    }

    public void SetOffsetY(int value)
    {
        this.offsetY = value;
    }

    public int GetLineOffset()
    {
        return lineOffset;
    }

    public void SetLineOffset(int value)
    {
        this.lineOffset = value;
    }

    public void SetPixel(int x, int y)
    {
        // Convert the point to relative coordinates
        int bit = x - offsetX;
        int row = y - offsetY;

        if ( bit < 0 || row < 0 )
            return;

        int column = 0;

        // The loop works like column = bit / 8 and bit = bit % 8. For example, x = 19 with offsetX
        // 0 gives column 2 and bit 3, which sets mask 0x08.
        while ( bit >= 8 ) // get the correct byte
        {
            bit -= 8;
            ++column;
        }

        // Negative coordinates already returned above. Coordinates past the array bounds throw
        // IndexOutOfRangeException, and the empty catch discards it so the pixel is not drawn.
        try
        {
            GetPixelBits()[column, row] |= ( byte ) ( 1 << bit );
        }
        catch ( IndexOutOfRangeException )
        {
        }
    }
}
