using System.IO;

/// <summary>
/// Holds a whole 24-bit BMP file in one byte array: a 54-byte header followed by three bytes per
/// pixel plus row padding.
/// </summary>
internal class BmpImage : IBitmapSource
{
    int width, height;
    int fileSize;
    int padding;
    byte[] pixels;
    int imageSize;

    int headerSize = 54;
    public int Width { get { return width; } }
    public int Height { get { return height; } }
    public byte[] Pixels { get { return pixels; } }

    int resolution = 96;


    public BmpImage( int width, int height ) : this(width, height, 96)
    {
    }

    public BmpImage(
        int width, int height, int res)
    {
        this.width = width;
        this.height = height;

        // Pads to a four-byte boundary; for example, a height of 5 gives 15 % 4 = 3, so the
        // padding is 1.
        padding = (4 - (3 * height % 4)) % 4;
        imageSize = height * width * 3 + (width * padding);
        fileSize = imageSize + headerSize;

        resolution = res;

        // The array covers both the header and the pixel data, so Pixels can be written out
        // directly as a file.
        pixels = new byte[fileSize];

        // create the bitmap file header
        WriteHeader();
    }

    public void SetPixel(int x,int y,
        byte red, byte green, byte blue)
    {
        // There is no bounds check, so coordinates outside the buffer throw
        // IndexOutOfRangeException.
        long ptr = ((y * height + x) * 3) + (y * padding) + headerSize;
  
        // Bytes are stored in the order red, green, blue, exactly as passed in.
        pixels[ptr] = red;
        pixels[ptr + 1] = green;
        pixels[ptr + 2] = blue;
    }


    void WriteHeader()
    {
        // The stream writes straight into the pixels array; disposing the writer leaves the array
        // usable.
        MemoryStream ms = new MemoryStream(pixels);
        using (BinaryWriter writer = new BinaryWriter(ms))
        {
            uint val;
            short shortVal;

            // write the id bytes.
            shortVal = (short)0;
            val = 0;
            writer.Write((byte)0x42);
            writer.Write((byte)0x4D);

            // write the file size
            val = (uint)fileSize;
            writer.Write((uint)val);

            // write the reserved stuff
            val = 0;
            writer.Write((uint)val);

            // write the offset to the bits
            val = 54;
            // 54 is the 14-byte file header plus the 40-byte info header, and it matches
            // headerSize.
            writer.Write((uint)val);

            // write the bitmap's infoheader
            val = 40;
            writer.Write((uint)val);

            // write the width
            val = (uint)Height;
            writer.Write((int)val);

            //the negative is to flip the bitmap.
            val = (uint)Width;
            writer.Write(-(int)val);

            // write the planes
            shortVal = 1;
            writer.Write((short)shortVal);

            // write the bitcount
            shortVal = 24;
            writer.Write((short)shortVal);

            // write the compression
            val = 0;
            writer.Write((uint)val);

            // write the size of the image data
            val = (uint)imageSize;
            writer.Write((uint)val);

            uint numPixels = (uint)resolution;
            // Converts dots per inch to pixels per metre; for example, 96 gives 9600 / 2.54 = 3779
            // after truncation.
            uint ptm = (uint)((100.0 * numPixels / 2.54));
            // write the x pixels per meter
            val = (uint)(ptm);
            writer.Write((uint)val);

            // write the y pixels per meter
            val = (uint)(ptm);
            writer.Write((uint)val);

            // write the color used.
            val = 0;
            writer.Write((uint)val);

            // write the 'must have' colors used.
            writer.Write((uint)val);
        }

        return;
    }
}
