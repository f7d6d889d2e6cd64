/*
 * Builds a 24-bit BMP file image in memory. The constructor computes the sizes, allocates one byte
 * array for the header and pixel data together, and writes the header into its start. SetPixel
 * then stores colour bytes at offsets past the header, and Pixels returns the whole array.
 */
using System.IO;
class BitmapWriter : IBitmap
{
    // Fields
    private int width;
    private int height;
    private byte[] pixels;
    private int imageSize;
    private int rowPadding;
    private int fileSize;
    /// <summary>
    /// 54 bytes: the 14-byte file header plus the 40-byte info header.
    /// </summary>
    private int headerSize = 0x36;
    private int dpi = 0x60;

    // Methods
    public BitmapWriter(int width, int height)
        : this(width, height, 0x60)
    {
    }

    public BitmapWriter(int width, int height, int dpi)
    {
        this.width = width;
        this.height = height;
        // Rounds a row of 3-byte pixels up to a multiple of 4. For example, 5 gives 15 bytes and
        // (4 - 3) % 4 = 1; the outer % 4 turns 4 into 0.
        this.rowPadding = (4 - ((3 * height) % 4)) % 4;
        this.imageSize = (height * width) * 3;
        this.imageSize += width * this.rowPadding;
        this.fileSize = (height * width) * 3;
        this.fileSize += width * this.rowPadding;
        this.fileSize += this.headerSize;
        this.dpi = dpi;
        // Sized to the whole file, so the header and the pixels share this one buffer.
        this.pixels = new byte[this.fileSize];
        this.WriteHeader();
    }

    public void SetPixel(int x, int y, byte blue, byte green, byte red)
    {
        // For y=1, x=2, height 5 and padding 1: (5 + 2) * 3 = 21, plus 1 + 54 gives 76.
        // Out-of-range coordinates are not checked.
        int num = ((y * this.height) + x) * 3;
        num += (y * this.rowPadding) + this.headerSize;
        this.pixels[num] = blue;
        this.pixels[num + 1] = green;
        this.pixels[num + 2] = red;
    }

    private void WriteHeader()
    {
        // The stream wraps the array itself, so the header bytes land directly in its first 54
        // bytes.
        MemoryStream output = new MemoryStream(this.pixels);
        BinaryWriter writer = new BinaryWriter(output);
        using (writer)
        {
            short num2 = 0;
            int num = 0;
            // The BMP signature "BM".
            writer.Write((byte)0x42);
            writer.Write((byte)0x4d);
            num = this.fileSize;
            writer.Write(num);
            num = 0;
            writer.Write(num);
            num = 0x36;
            writer.Write(num);
            num = 40;
            writer.Write(num);
            num = this.Height;
            writer.Write(num);
            num = this.Width;
            // A negative value in this field marks the rows as stored top-down.
            writer.Write(0 - num);
            num2 = 1;
            writer.Write(num2);
            num2 = 0x18;
            writer.Write(num2);
            num = 0;
            writer.Write(num);
            num = this.imageSize;
            writer.Write(num);
            int num3 = this.dpi;
            // Converts dots per inch to pixels per metre: 96 * 100 / 2.54 is about 3779.5,
            // truncated to 3779.
            num = (int)((100 * num3) / 2.54);
            writer.Write(num);
            num = (int)((100 * num3) / 2.54);
            writer.Write(num);
            num = 0;
            writer.Write(num);
            num = 0;
            writer.Write(num);
        }
    }

    // Properties
    public int Width
    {
        get
        {
            return this.width;
        }
    }

    public int Height
    {
        get
        {
            return this.height;
        }
    }

    public byte[] Pixels
    {
        get
        {
            return this.pixels;
        }
    }

    int IBitmap.Width
    {
        get
        {
            return this.Width;
        }
    }

    int IBitmap.Height
    {
        get
        {
            return this.Height;
        }
    }

    byte[] IBitmap.Pixels
    {
        get
        {
            return this.Pixels;
        }
    }
}
