/// <summary>
/// A mutable value type with eleven public fields, mostly 32-bit. Language and Codepage are 16-bit,
/// and Checksum is unsigned.
/// </summary>
internal struct RecordHeader
{
    public int Flags;

    public int Version;

    public int Length;

    public short Language;

    public short Codepage;

    public int Offset;

    public uint Checksum;

    public int Reserved1;
    
    public int Reserved2;
    
    public int Reserved3;

    public int Reserved4;
}
