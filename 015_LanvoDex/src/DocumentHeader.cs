/// <summary>
/// Holds a fixed-layout header of thirteen fields that ReadFrom fills in declaration order through
/// BigEndianReader3, after checking the leading magic value. SetDefaults prepares a fresh header by
/// filling in only three of those fields.
/// </summary>
internal class DocumentHeader {
    internal uint Magic;
    internal uint Version;
    internal uint Reserved;
    internal ushort Major;
    internal ushort Minor;
    internal uint Size;
    internal ushort Count;
    internal ushort Stride;
    internal uint Offset;
    internal uint Flags;
    internal uint Mask;
    internal uint Limit;
    internal uint Extra;
    internal void ReadFrom(BigEndianReader3 reader) {
        Magic = reader.ReadBigEndianUInt32();
        // When the first 32-bit value is not the expected magic, reading stops here with
        // NotSupportedException. The message comes from PdfNamedAction.b, and every field except
        // Magic keeps its earlier value.
        if (Magic != 2001684038u) {
            throw new System.NotSupportedException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }
        Version = reader.ReadBigEndianUInt32();
        Reserved = reader.ReadBigEndianUInt32();
        Major = reader.ReadBigEndianUInt16();
        Minor = reader.ReadBigEndianUInt16();
        Size = reader.ReadBigEndianUInt32();
        Count = reader.ReadBigEndianUInt16();
        Stride = reader.ReadBigEndianUInt16();
        Offset = reader.ReadBigEndianUInt32();
        Flags = reader.ReadBigEndianUInt32();
        Mask = reader.ReadBigEndianUInt32();
        Limit = reader.ReadBigEndianUInt32();
        Extra = reader.ReadBigEndianUInt32();
    }
    /// <summary>
    /// Only Magic, Version and Count are set, and every other field keeps its current value (zero
    /// on a new instance). Magic uses the same constant ReadFrom checks, so a header built this way
    /// passes that check.
    /// </summary>
    internal void SetDefaults() {
        Magic = 2001684038u;
        Version = 65536u;
        Count = 1;
    }
}
