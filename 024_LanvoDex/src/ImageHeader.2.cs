/// <summary>
/// Image header with integer dimensions, bit depth, color type, compression and interlace fields,
/// plus a data byte array.
/// </summary>
internal struct ImageHeader
{
    public int Width;

    public int Height;

    public int BitDepth;

    public int ColorType;

    public int Compression;

    public int Interlace;

    public byte[] Data;
}
