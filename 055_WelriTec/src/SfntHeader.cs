/// <summary>
/// Reads the start of an sfnt font header: a 32-bit tag and a 16-bit table count, then skips three
/// 16-bit fields. IsValid accepts only the two tag constants, and only with a nonzero count.
/// </summary>
internal class SfntHeader
{
    private const int TrueTypeVersion = 65536;

    private const int OpenTypeTag = 1330926671;

    public ushort Count;

    public int Tag;

    public bool IsValid()
    {
        if (Tag != TrueTypeVersion && Tag != OpenTypeTag)
        {
            return false;
        }
        return Count > 0;
    }

    public static SfntHeader Read(FontStreamReader reader)
    {
        SfntHeader header = new SfntHeader();
        header.Tag = reader.ReadInt32();
        header.Count = reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt16();
        return header;
    }

    public SfntHeader() { }
}
