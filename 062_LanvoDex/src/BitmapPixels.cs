/*
 * Copies the pixel memory of a locked bitmap into a managed byte array. It exposes that array with
 * the width, height and row stride needed to index it, and stays usable after the bitmap is
 * unlocked.
 */
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal class BitmapPixels
{
    private readonly byte[] pixels;
    private readonly int height;
    private readonly int stride;
    private readonly int width;

    public BitmapPixels(BitmapData bitmapData)
    {
        this.width = bitmapData.Width;
        this.height = bitmapData.Height;
        this.stride = bitmapData.Stride;
        int length = bitmapData.Stride * bitmapData.Height;
        this.pixels = new byte[length];
        // Copies Stride times Height bytes, so any row padding is kept and row y starts at byte y
        // * Stride.
        Marshal.Copy(bitmapData.Scan0, this.pixels, 0, length);
    }

    public byte[] PixelBuffer
    {
        get
        {
            // Returns the internal array itself, so writes by callers change this object's data.
            return this.pixels;
        }
    }

    public int PixelHeight
    {
        get
        {
            return this.height;
        }
    }

    public int PixelStride
    {
        get
        {
            return this.stride;
        }
    }

    public int PixelWidth
    {
        get
        {
            return this.width;
        }
    }
}
