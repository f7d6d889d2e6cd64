/*
 * Holds an image as a flat byte array of four bytes per pixel in blue, green, red, alpha order,
 * with rows packed back to back, and copies it into a WPF WriteableBitmap. Allocate sets the size
 * and must run before any pixel access; the constructor calls it. After Clear drops the array,
 * pixel calls and ToBitmap fail until Allocate runs again.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LanvoDex.Actions;
using Color = System.Drawing.Color;

internal class PixelBuffer
{
    private byte[] pixels;

    private int height;

    private int stride;

    private int width;

    public PixelBuffer(int width, int height)
    {
        Allocate(width, height);
    }

    internal byte[] GetPixelData()
    {
        return pixels;
    }

    public Color GetPixel(int x, int y)
    {
        if (x < 0 || x >= width)
        {
            throw new IndexOutOfRangeException(PdfNamedAction.b("", 0));
        }
        if (y < 0 || y >= height)
        {
            throw new IndexOutOfRangeException(PdfNamedAction.b("", 0));
        }
        int num = GetPixelOffset(x, y);
        // The bytes sit as B, G, R, A, so they are read in reverse to build the ARGB colour.
        return Color.FromArgb(pixels[num + 3], pixels[num + 2], pixels[num + 1], pixels[num]);
    }

    /// <summary>
    /// Rows are stride bytes apart with no padding: in a buffer 10 pixels wide, pixel (3, 2) starts
    /// at byte 2*40 + 3*4 = 92.
    /// </summary>
    internal int GetPixelOffset(int x, int y)
    {
        return y * stride + x * 4;
    }

    public WriteableBitmap ToBitmap()
    {
        int num = Width();
        int num2 = Height();
        // Pbgra32 treats the colour bytes as already multiplied by alpha, and they are copied
        // unchanged.
        WriteableBitmap writeableBitmap = new WriteableBitmap(num, num2, 96.0, 96.0, PixelFormats.Pbgra32, null);
        writeableBitmap.Lock();
        writeableBitmap.WritePixels(new Int32Rect(0, 0, num, num2), pixels, writeableBitmap.BackBufferStride, 0);
        writeableBitmap.AddDirtyRect(new Int32Rect(0, 0, num, num2));
        writeableBitmap.Unlock();
        return writeableBitmap;
    }

    public void SetPixel(int x, int y, Color color)
    {
        SetPixelBytes(x, y, color.R, color.G, color.B, color.A);
    }

    public void SetPixelBytesIndexed(int x, int y, byte r, byte g, byte b, byte a, int index)
    {
        int num = GetPixelOffset(x, y);
        pixels[num] = b;
        pixels[num + 1] = g;
        pixels[num + 2] = r;
        pixels[num + 3] = a;
    }

    /// <summary>
    /// Coordinates are not checked here, so callers must keep them inside the ranges GetPixel
    /// enforces.
    /// </summary>
    public void SetPixelBytes(int x, int y, byte r, byte g, byte b, byte a)
    {
        int num = GetPixelOffset(x, y);
        pixels[num] = b;
        pixels[num + 1] = g;
        pixels[num + 2] = r;
        pixels[num + 3] = a;
    }

    public void Allocate(int width, int height)
    {
        // Negative sizes clamp to zero: Allocate(5, -2) gives width 5, height 0 and an empty
        // array.
        this.width = Math.Max(0, width);
        this.height = Math.Max(0, height);
        stride = this.width * 4;
        pixels = new byte[stride * this.height];
    }

    public int Height()
    {
        return height;
    }

    public int Width()
    {
        return width;
    }

    public void Clear()
    {
        pixels = null;
    }
}
