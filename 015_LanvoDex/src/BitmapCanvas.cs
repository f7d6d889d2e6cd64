/*
 * Holds an RGBA image in one byte array whose rows each start with a six-byte header, and hands
 * that array with the dimensions to ZlibCompressStream2 to produce a MemoryStream. Initialize
 * sizes the array and writes every row header. GetPixelOffset maps coordinates past that header,
 * and GetPixel and the SetPixel overloads move four bytes there in R, G, B, A order. After Clear,
 * Initialize must run again before any pixel call.
 */
using System;
using System.Drawing;
using System.IO;
internal partial class BitmapCanvas
{
    /// <summary>
    /// Matches the literal 6 in GetHeaderLength and GetPixelOffset, so all three must change
    /// together.
    /// </summary>
    internal const int HeaderLength = 6;

    private byte[] pixelData;

    private int height;

    private int stride;

    private int width;

    public int Height
    {
        get
        {
            return height;
        }
    }

    public int Width
    {
        get
        {
            return width;
        }
    }

    public BitmapCanvas(int pixelWidth, int pixelHeight)
    {
        this.Initialize(pixelWidth, pixelHeight);
    }

    internal byte[] GetPixelData()
    {
        return pixelData;
    }

    public Color GetPixel(int x, int y)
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
        // FromArgb takes alpha first, so the stored R, G, B, A bytes are passed as A, R, G, B.
        return System.Drawing.Color.FromArgb((int)pixelData[offset + 3], (int)pixelData[offset], (int)pixelData[offset + 1], (int)pixelData[offset + 2]);
    }

    internal int GetPixelOffset(int x, int y)
    {
        // For a width of 2 the stride is 14, so pixel (1,1) sits at 14 + 4 + 6 = 24.
        return this.stride * y + (x << 2) + 6;
    }

    public MemoryStream ToMemoryStream()
    {
        MemoryStream result;
        Stream compressed;
        byte[] bytes;

        result = new MemoryStream();
        compressed = new ZlibCompressStream2(this.GetPixelData(), null, this.Width, this.Height, 6);
        try
        {
            compressed.Position = 0;
            bytes = new byte[compressed.Length];
            compressed.Read(bytes, 0, bytes.Length);
            result.Write(bytes, 0, bytes.Length);
        }
        finally
        {
            if (compressed != null)
            {
                ((IDisposable)compressed).Dispose();
            }
        }
        result.Position = 0;
        return result;
    }

    public void SetPixel(int x, int y, System.Drawing.Color color)
    {
        this.SetPixel(x, y, color.R, color.G, color.B, color.A);
    }

    public void SetPixel(int x, int y, byte red, byte green, byte blue, byte alpha, int unused)
    {
        int offset;

        offset = GetPixelOffset(x, y);
        pixelData[offset] = red;
        pixelData[offset + 1] = green;
        pixelData[offset + 2] = blue;
        pixelData[offset + 3] = alpha;
    }

    public void SetPixel(int x, int y, byte red, byte green, byte blue, byte alpha)
    {
        int offset;

        // Unlike GetPixel, this checks no range, so an x at or past Width writes into the next
        // row's header.
        offset = GetPixelOffset(x, y);
        pixelData[offset] = red;
        pixelData[offset + 1] = green;
        pixelData[offset + 2] = blue;
        pixelData[offset + 3] = alpha;
    }

    public void Initialize(int pixelWidth, int pixelHeight)
    {
        int row;
        int rowStart;
        byte[] lengthBytes;

        stride = (pixelWidth << 2) + this.GetHeaderLength();
        width = System.Math.Max(0, pixelWidth);
        height = System.Math.Max(0, pixelHeight);

        pixelData = new byte[stride * pixelHeight + 4];

        for (row = 0; row < height; row++)
        {
            rowStart = row * stride;
            pixelData[rowStart] = 0;
            lengthBytes = System.BitConverter.GetBytes((ushort)(stride - 5));
            pixelData[rowStart + 1] = lengthBytes[0];
            pixelData[rowStart + 2] = lengthBytes[1];
            // Each header is a zero byte, then the length stride - 5 (covering byte 5 and the
            // row's pixels), then its one's complement, then a zero byte. For width 2 on a
            // little-endian machine that is 00 09 00 F6 FF 00, the length and complement layout of
            // a deflate stored block.
            pixelData[rowStart + 3] = (byte)~lengthBytes[0];
            pixelData[rowStart + 4] = (byte)~lengthBytes[1];
            pixelData[rowStart + 5] = 0;
        }
    }

    internal int GetHeaderLength()
    {
        return 6;
    }

    public void Clear()
    {
        pixelData = null;
    }
}
