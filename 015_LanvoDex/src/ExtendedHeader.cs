/// <summary>
/// Reads a fixed sequence of values from a stream through a BinaryReader: two 32-bit words stored
/// as read, two 32-bit and two 16-bit values wrapped through FromUInt32/FromUInt16, two pairs of
/// 32-bit words into arrays, then nine wrapped 16-bit values. Only Offset is visible outside the
/// class; the private fields are assigned nowhere in the class except ReadFrom.
/// </summary>
internal class ExtendedHeader {
    private uint version;
    private uint revision;
    internal BigEndianUInt32 Offset;
    private BigEndianUInt32 magic;
    private BigEndianUInt16 flags;
    private BigEndianUInt16 unitsPerEm;
    /// <summary>
    /// Both arrays are readonly with exactly two slots and are filled in place by ReadFrom, so the
    /// loop bound of 2 must match their length.
    /// </summary>
    private readonly uint[] created = new uint[2];
    private readonly uint[] modified = new uint[2];
    private BigEndianUInt16 xMin;
    private BigEndianUInt16 yMin;
    private BigEndianUInt16 xMax;
    private BigEndianUInt16 yMax;
    private BigEndianUInt16 macStyle;
    private BigEndianUInt16 lowestRecPpem;
    private BigEndianUInt16 fontDirectionHint;
    private BigEndianUInt16 indexToLocFormat;
    private BigEndianUInt16 glyphDataFormat;
    internal void ReadFrom(System.IO.Stream stream) {
        // One call consumes 54 bytes: 16 for the four 32-bit values, 4 for the two 16-bit values,
        // 16 for the two arrays and 18 for the nine trailing words. A stream that ends early makes
        // BinaryReader throw EndOfStreamException, and fields read before that point keep their
        // new values.
        System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
        // version and revision are kept as plain uints, without the BigEndianUInt32 wrapping
        // applied to the next two values.
        version = reader.ReadUInt32();
        revision = reader.ReadUInt32();
        Offset = BigEndianUInt32.FromUInt32(reader.ReadUInt32());
        magic = BigEndianUInt32.FromUInt32(reader.ReadUInt32());
        flags = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        unitsPerEm = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        for (int i = 0; i < 2; i++) {
            created[i] = reader.ReadUInt32();
        }
        for (int i = 0; i < 2; i++) {
            modified[i] = reader.ReadUInt32();
        }
        xMin = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        yMin = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        xMax = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        yMax = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        macStyle = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        lowestRecPpem = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        fontDirectionHint = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        indexToLocFormat = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        glyphDataFormat = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
    }
}
