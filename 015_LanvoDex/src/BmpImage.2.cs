using System.IO;

internal class BmpImage : BitmapBase
{
    private int _width;
    private int _height;
    private byte[] _data;
    private int _dataSize;
    public BmpImage(int width, int height)
    {
        _width = width;
        _height = height;

        _dataSize = Height * Width * 4 + 54;
        _data = new byte[_dataSize];
        InitializeBitmap();
    }
    public void SetPixel(int x, int y, byte r, byte g, byte b)
    {
        int currentPixelIndex = (y * Width + x) * 4 + 54;
        _data[currentPixelIndex + 0] = r;
        _data[currentPixelIndex + 1] = g;
        _data[currentPixelIndex + 2] = b;
        _data[currentPixelIndex + 3] = 255;
    }
    public int Width
    {
        get
        {
            return _width;
        }
    }
    public int Height
    {
        get
        {
            return _height;
        }
    }
    public byte[] Data
    {
        get
        {
            return _data;
        }
    }
    private void InitializeBitmap()
    {
        MemoryStream stream = new MemoryStream(_data);
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
            short n2 = 0;
            int n1 = 0;

            // Write the bitmap signature
            writer.Write((byte)'B');
            writer.Write((byte)'M');

            // Write the file size
            n1 = _dataSize;
            writer.Write(n1);

            // Write the reserved integer
            n1 = 0;
            writer.Write(n1);

            // Write the data offset 
            n1 = 54;
            writer.Write(n1);


            // Write the bitmap header
            n1 = 40; // Bitmap header size
            writer.Write(n1);
            n1 = Width;
            writer.Write(n1);
            n1 = Height;
            writer.Write(-n1); /* Inverse the rows since many image software store bitmaps with reversed rows order, besides, 
                                            * the text drawing is well when use the reversed rows order to create a bitmap */

            n2 = 1;
            writer.Write(n2);


            n2 = 32;
            writer.Write(n2);

            n1 = 0;
            writer.Write(n1);

            n1 = 0;
            writer.Write(n1);

            writer.Write(n1);
            writer.Write(n1);
            writer.Write(n1);
            writer.Write(n1);
        }
    }
}
