/*
 * Builds an uncompressed 24-bit BMP file entirely inside one byte array. The constructor sizes the
 * array and writes the 54-byte file and info headers. SetPixel then writes colour bytes straight
 * into the pixel area that follows. Buffer returns that same array, so it holds a complete BMP
 * file at every point.
 */
using System;
using System.IO;

internal class BmpImage : IByteBuffer
{
    public BmpImage(int width, int height) :
        this(width, height, 96)
    {
    }
    private int headerSize = 54;
    private int dpi = 96;
    public BmpImage(int width, int height, int a_dpi)
    {
        this.height = width;
        this.width = height;
        // Each row is padded to a multiple of 4 bytes. For example, a 5-pixel row is 15 bytes, 15
        // % 4 = 3, so (4 - 3) % 4 = 1 padding byte is added.
        spacePerRow = (4 - 3 * height % 4) % 4;
        biSize = height * width * 3 + width * spacePerRow;
        fileSize = height * width * 3 + width * spacePerRow + headerSize;
        dpi = a_dpi;
        content = new Byte[fileSize];
        WriteHeader();
    }
    private int height;
    private int width;
    private Byte[] content;
    private int biSize;
    private int fileSize;
    private int spacePerRow;

    /// <summary>
    /// setter
    /// </summary>
    /// <param name="x">x-coordinate begin with 0</param>
    /// <param name="y">y-coordinate begin with 0</param>
    /// <param name="r">red</param>
    /// <param name="g">green</param>
    /// <param name="b">blue</param>
    public void SetPixel(int x, int y, byte r, byte g, byte b)
    {
        // The position skips the header, then y whole padded rows, then x pixels. The bytes go in
        // blue, green, red order, as BMP requires.
        int pos = ((y) * width + (x)) * 3 + (y) * spacePerRow + headerSize;
        content[pos] = b;
        content[pos + 1] = g;
        content[pos + 2] = r;

    }

    #region Public Methods

    public int Count
    {
        get
        {
            return height;
        }
    }

    public int Offset
    {
        get
        {
            return width;
        }
    }

    public Byte[] Buffer
    {
        get
        {
            return content;
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Writes the BITMAPFILEHEADER and BITMAPINFOHEADER into the content.
    /// </summary>
    private void WriteHeader()
    {

        BinaryWriter bw = new BinaryWriter(new MemoryStream(content));

        short shortholding = 0;
        int intholding = 0;

        bw.Write((Byte)66);//bfType
        bw.Write((Byte)77);

        intholding = fileSize;//bfSize
        bw.Write(intholding);

        // A single 4-byte zero fills both 2-byte reserved fields.
        intholding = 0;//bfReserved1
        bw.Write(intholding);

        intholding = 54;//bfOffBits
        bw.Write(intholding);

        //begin InfoHeader
        intholding = 40;
        bw.Write(intholding);//biSize

        intholding = Offset;
        bw.Write(intholding);//biWidth

        intholding = Count;
        // A negative height makes the bitmap top-down, so y = 0 is the top row, which matches the
        // layout SetPixel assumes.
        bw.Write(-intholding);//biHeight

        shortholding = (Byte)1;
        bw.Write(shortholding);//biPlanes = 1

        shortholding = 24;
        bw.Write(shortholding);//biBitCount = 24

        intholding = 0;//biCompression
        bw.Write(intholding);

        intholding = biSize;
        bw.Write(intholding);//biSizeImg
        int dby2meter = dpi;

        //convert inch to meter
        intholding = (int)(100 * dby2meter / 2.54);
        bw.Write(intholding);//biXPelsPerMeter

        intholding = (int)(100 * dby2meter / 2.54);
        bw.Write(intholding);

        intholding = 0;//biClrused;
        bw.Write(intholding);

        intholding = 0;//biClrImp;
        bw.Write(intholding);


        bw.Dispose();
    }
    #endregion
}
