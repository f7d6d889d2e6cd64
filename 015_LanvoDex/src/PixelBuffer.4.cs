/*
 * Holds a 32-bit image as a flat byte array with four bytes per pixel in blue, green, red, alpha
 * order and rows packed without padding, so stride is width*4. Initialize sizes the array,
 * GetOffset locates a pixel, the SetPixel overloads write it, GetPixel reads it, and
 * ToWriteableBitmap copies the bytes into a WPF bitmap.
 */
using LanvoDex.Actions;

internal class PixelBuffer
{
    byte[] pixels;
    int height;
    int stride;
    int width;
    public PixelBuffer(int width, int height) { Initialize(width, height); }
    internal byte[] GetPixelData()
    {
        return pixels;
    }

    public System.Drawing.Color GetPixel(int x, int y)
    {
        int messageId = 15;
        // Only GetPixel checks bounds; the SetPixel overloads index the array directly.
        if (x < 0 || x >= width)
        {
            throw new System.IndexOutOfRangeException(PdfNamedAction.b("", messageId));
        }

        if (y < 0 || y >= height)
        {
            throw new System.IndexOutOfRangeException(PdfNamedAction.b("", messageId));
        }

        int offset = GetOffset(x, y);
        return System.Drawing.Color.FromArgb(pixels[offset + 3], pixels[offset + 2], pixels[offset + 1], pixels[offset]);
    }

    /// <summary>
    /// Example: width 10 gives stride 40, so pixel (3,2) starts at 2*40+3*4=92.
    /// </summary>
    internal int GetOffset(int x, int y)
    {
        return y*stride + x*0x4;
    }

    public System.Windows.Media.Imaging.WriteableBitmap ToWriteableBitmap()
    {
        System.Windows.Int32Rect rect = new System.Windows.Int32Rect(0, 0, GetWidth(), GetHeight());
        // Pbgra32 keeps blue, green, red, alpha per pixel, the same order as this buffer, so the
        // bytes are copied unchanged at 96 DPI.
        System.Windows.Media.Imaging.WriteableBitmap val =
            new System.Windows.Media.Imaging.WriteableBitmap(GetWidth(),
                                                             GetHeight(), 96d, 96d,
                                                             System.Windows.Media.PixelFormats.Pbgra32,
                                                             null);

        val.Lock();
        val.WritePixels(rect, pixels, val.BackBufferStride, 0);
        val.AddDirtyRect(rect);
        val.Unlock();
        return val;
    }

    public void SetPixel(int x, int y, System.Drawing.Color color)
    {
        SetPixel(x, y, color.R, color.G, color.B, color.A);
    }

    /// <summary>
    /// The trailing int is ignored.
    /// </summary>
    public void SetPixel(int x, int y, byte red, byte green, byte blue, byte alpha, int unused)
    {
        int offset = GetOffset(x, y);
        pixels[offset] = blue;
        pixels[offset + 1] = green;
        pixels[offset + 2] = red;
        pixels[offset + 3] = alpha;
    }

    public void SetPixel(int x, int y, byte red, byte green, byte blue, byte alpha)
    {
        int offset = GetOffset(x, y);
        pixels[offset] = blue;
        pixels[offset + 1] = green;
        pixels[offset + 2] = red;
        pixels[offset + 3] = alpha;
    }

    public void Initialize(int width, int height)
    {
        // Negative sizes are clamped to 0, which gives an empty array.
        this.width = System.Math.Max(0, width);
        this.height = System.Math.Max(0, height);
        stride = this.width*0x4;
        pixels = new byte[stride*this.height];
    }

    public int GetHeight()
    {
        return height;
    }

    public int GetWidth()
    {
        return width;
    }

    public void Release()
    {
        // Width and height keep their values, so pixel reads and writes after this throw
        // NullReferenceException.
        pixels = null;
    }
}
