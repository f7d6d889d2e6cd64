/*
 * Holds a 32-bit image as a tightly packed byte array in B, G, R, A order, with no per-row
 * padding, and copies it into a new WPF WriteableBitmap in the Pbgra32 format at 96 DPI.
 * Initialize sizes the array and GetPixelOffset maps coordinates into it. GetPixel and the
 * SetPixel overloads convert between that byte order and System.Drawing.Color. Clear drops the
 * array, so Initialize must run again before further pixel access.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows;
internal class ImageCanvas
{
    private byte[] pixels;

    private int height;

    private int stride;

    private int width;

    public int Width
    {
        get
        {
            return width;
        }
    }

    public int Height
    {
        get
        {
            return height;
        }
    }

    public ImageCanvas(int pixelWidth, int pixelHeight)
    {
        this.Initialize(pixelWidth, pixelHeight);
    }

    internal byte[] GetPixelData()
    {
        return pixels;
    }

    public System.Drawing.Color GetPixel(int x, int y)
    {
        int offset;
        if (x < 0)
            throw new IndexOutOfRangeException("Width");
        if (x >= this.width)
            throw new IndexOutOfRangeException("Width");
        if (y < 0)
            throw new IndexOutOfRangeException("Height");
        if (y >= this.height)
        {
            throw new IndexOutOfRangeException("Width");
        }
        offset = GetPixelOffset(x, y);
        // Bytes are read back from blue first, so offset + 2 is red and offset + 3 is alpha.
        return System.Drawing.Color.FromArgb((int)pixels[offset + 3], (int)pixels[offset + 2], (int)pixels[offset + 1], (int)pixels[offset]);
    }

    internal int GetPixelOffset(int x, int y)
    {
        // Four bytes per pixel and width * 4 per row, so in a 3-pixel-wide image pixel (2,1)
        // starts at 12 + 8 = 20.
        return y * stride + x * 4;
    }

    public WriteableBitmap ToWriteableBitmap()
    {
        WriteableBitmap bitmap;

        bitmap = new WriteableBitmap(this.Width, this.Height, 96, 96, PixelFormats.Pbgra32, null);
        // Writes the whole image and marks the same rectangle dirty while the bitmap is locked.
        bitmap.Lock();
        bitmap.WritePixels(new Int32Rect(0, 0, this.Width, this.Height), pixels, bitmap.BackBufferStride, 0);
        bitmap.AddDirtyRect(new Int32Rect(0, 0, this.Width, this.Height));
        bitmap.Unlock();
        return bitmap;
    }

    public void SetPixel(int x, int y, System.Drawing.Color color)
    {
        this.SetPixel(x, y, color.R, color.G, color.B, color.A);
    }

    public void SetPixel(int x, int y, byte red, byte green, byte blue, byte alpha, int unused)
    {
        int offset;

        offset = GetPixelOffset(x, y);
        pixels[offset] = blue;
        pixels[offset + 1] = green;
        pixels[offset + 2] = red;
        pixels[offset + 3] = alpha;
    }

    public void SetPixel(int x, int y, byte red, byte green, byte blue, byte alpha)
    {
        int offset;

        offset = GetPixelOffset(x, y);
        pixels[offset] = blue;
        pixels[offset + 1] = green;
        pixels[offset + 2] = red;
        pixels[offset + 3] = alpha;
    }

    public void Initialize(int pixelWidth, int pixelHeight)
    {
        width = System.Math.Max(0, pixelWidth);
        height = System.Math.Max(0, pixelHeight);
        stride = width * 4;
        pixels = new byte[stride * pixelHeight];
    }

    public void Clear()
    {
        pixels = null;
    }
}
