using System.IO;

/// <summary>
/// The DIB header (BITMAPINFOHEADER) under the names its 015 rendering (015 BitmapInfoHeader.cs/.2.cs, outside the
/// build) gives the same members, as the 015 image helpers call them (ImageFileHelper: Read/Write, ColorTableSize(),
/// XPelsPerMeter/YPelsPerMeter).
/// </summary>
internal partial class BitmapInfoHeader
{
    internal void Read(BinaryReader reader)
    {
        ReadHeader(reader);
    }

    internal void Write(BinaryWriter writer)
    {
        WriteHeader(writer);
    }

    internal int ColorTableSize()
    {
        return GetColorTableSize();
    }

    internal int XPelsPerMeter
    {
        get { return XPixelsPerMeter; }
        set { XPixelsPerMeter = value; }
    }

    internal int YPelsPerMeter
    {
        get { return YPixelsPerMeter; }
        set { YPixelsPerMeter = value; }
    }
}
