// A 16-bit word of a font file as BinaryReader reads it (little-endian); font files are big-endian,
// so Convert gives the value back with its two bytes swapped. Written from its callers in FontFileParser.
internal struct Word16Value
{
    private ushort raw;

    public static Word16Value Convert(ushort raw)
    {
        Word16Value value = new Word16Value();
        value.raw = raw;
        return value;
    }

    public static ushort Convert(Word16Value value)
    {
        return (ushort)((value.raw >> 8) | (value.raw << 8));
    }
}
