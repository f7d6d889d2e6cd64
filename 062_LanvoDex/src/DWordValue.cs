// A 32-bit word of a font file as BinaryReader reads it (little-endian); font files are big-endian,
// so ToUInt32 swaps the four bytes and Convert gives them back in file order (table tags).
// Written from its callers in FontFileParser.
internal struct DWordValue
{
    private uint raw;

    public static DWordValue Convert(uint raw)
    {
        DWordValue value = new DWordValue();
        value.raw = raw;
        return value;
    }

    public static byte[] Convert(DWordValue value)
    {
        return new byte[] { (byte)value.raw, (byte)(value.raw >> 8), (byte)(value.raw >> 16), (byte)(value.raw >> 24) };
    }

    public static uint ToUInt32(DWordValue value)
    {
        uint r = value.raw;
        return (r >> 24) | ((r >> 8) & 0xFF00u) | ((r << 8) & 0xFF0000u) | (r << 24);
    }
}
