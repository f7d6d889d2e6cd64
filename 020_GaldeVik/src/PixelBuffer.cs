/*
 * Wraps a row-major byte array as a PixelSource, with pixel (x, y) stored at index y*width+x.
 */
using System;

internal class PixelBuffer : PixelSource
{
    public override int GetWidth() { return this.width; }
    public override int GetHeight() { return this.height; }

    private byte[] pixels;

    private int width;

    private int height;

    public PixelBuffer(byte[] pixels, int width, int height)
    {
        this.pixels = pixels;
        this.width = width;
        this.height = height;
    }

    public byte[] GetPixels()
    {
        return this.pixels;
    }

    /// <summary>
    /// Any index exception yields 255. An x past the width but still inside the array reads the
    /// next row instead: with width 10, (12, 0) reads (2, 1).
    /// </summary>
    public override byte GetPixel(int x, int y)
    {
        byte result;
        try
        {
            result = this.GetPixels()[y * this.width + x];
        }
        catch (Exception)
        {
            result = 255;
        }
        return result;
    }
}
