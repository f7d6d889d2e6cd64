/*
 * Takes a snapshot of locked bitmap memory: the constructor copies Stride × Height bytes from
 * Scan0 into a managed array, and the getters hand out that same array and the stored dimensions.
 */
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal class BitmapPixelBuffer
{
    private readonly byte[] pixels;
    private readonly int height;
    private readonly int stride;
    private readonly int width;

    public BitmapPixelBuffer(BitmapData data) 
    {
        this.width = data.Width;
        this.height = data.Height;
        this.stride = data.Stride;
        // Whole rows are copied, including any padding past Width, so row y starts at byte y ×
        // Stride in the array.
        int size = data.Stride * data.Height;
        this.pixels = new byte[size];
        Marshal.Copy(data.Scan0, this.pixels, 0, size);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte[] Pixels()
    {
        return this.pixels;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Width()
    {
        return this.width;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Height()
    {
        return this.height;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Stride()
    {
        return this.stride;
    }
}
