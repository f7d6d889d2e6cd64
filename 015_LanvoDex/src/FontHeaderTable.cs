/// <summary>
/// Reads a long fixed-layout record from a stream in a single pass, in exactly the order the fields
/// are declared: sixteen 16-bit words, a 10-byte block, four 32-bit offsets, four characters, eight
/// more words, two 32-bit offsets and five final words. Every word and offset is wrapped through
/// BigEndianUInt16/BigEndianUInt32.FromUInt16/FromUInt32. Other classes can see only HeaderWord3,
/// HeaderWord5, HeaderBytes, HeaderOffsets, HeaderWord17 and TrailingOffsets, and ReadFrom is the
/// only member of the class that sets the private fields.
/// </summary>
internal class FontHeaderTable {
    private BigEndianUInt16 headerWord1;
    private BigEndianUInt16 headerWord2;
    internal BigEndianUInt16 HeaderWord3;
    private BigEndianUInt16 headerWord4;
    internal BigEndianUInt16 HeaderWord5;
    private BigEndianUInt16 headerWord6;
    private BigEndianUInt16 headerWord7;
    private BigEndianUInt16 headerWord8;
    private BigEndianUInt16 headerWord9;
    private BigEndianUInt16 headerWord10;
    private BigEndianUInt16 headerWord11;
    private BigEndianUInt16 headerWord12;
    private BigEndianUInt16 headerWord13;
    private BigEndianUInt16 headerWord14;
    private BigEndianUInt16 headerWord15;
    private BigEndianUInt16 headerWord16;
    /// <summary>
    /// ReadFrom replaces this array with the one ReadBytes returns, so the initial 10-byte array
    /// lasts only until the first read.
    /// </summary>
    internal byte[] HeaderBytes = new byte[10];
    /// <summary>
    /// Readonly and filled in place, unlike HeaderBytes and headerChars, which ReadFrom replaces
    /// with new arrays.
    /// </summary>
    internal readonly BigEndianUInt32[] HeaderOffsets = new BigEndianUInt32[4];
    internal BigEndianUInt16 HeaderWord17;
    private BigEndianUInt16 headerWord18;
    private BigEndianUInt16 headerWord19;
    private BigEndianUInt16 headerWord20;
    private BigEndianUInt16 headerWord21;
    private BigEndianUInt16 headerWord22;
    private BigEndianUInt16 headerWord23;
    private BigEndianUInt16 headerWord24;
    private char[] headerChars = new char[4];
    internal readonly BigEndianUInt32[] TrailingOffsets = new BigEndianUInt32[2];
    private BigEndianUInt16 headerWord25;
    private BigEndianUInt16 headerWord26;
    private BigEndianUInt16 headerWord27;
    private BigEndianUInt16 headerWord28;
    private BigEndianUInt16 headerWord29;
    internal void ReadFrom(System.IO.Stream stream) {
        // When the four characters are single-byte, one call consumes 96 bytes: 32 for the first
        // sixteen words, 10 for the block, 16 for the offsets, 4 for the characters, 16 for the
        // next eight words, 8 for the trailing offsets and 10 for the last five words.
        System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
        headerWord1 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        headerWord2 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        HeaderWord3 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        headerWord4 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        HeaderWord5 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        headerWord6 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        headerWord7 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        headerWord8 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        headerWord9 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        headerWord10 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        headerWord11 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        headerWord12 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        headerWord13 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        headerWord14 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        headerWord15 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        headerWord16 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        // Near the end of the stream, ReadBytes returns fewer than 10 bytes instead of throwing,
        // and the reads after it then fail with EndOfStreamException.
        HeaderBytes = reader.ReadBytes(10);
        for (int i = 0; i < 4; i++) {
            HeaderOffsets[i] = BigEndianUInt32.FromUInt32(reader.ReadUInt32());
        }
        // ReadChars decodes with the reader's encoding, which is UTF-8 for this BinaryReader
        // constructor. Four single-byte characters consume 4 bytes, but multi-byte sequences
        // consume more, which shifts every field read after this point.
        headerChars = reader.ReadChars(4);
        HeaderWord17 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        headerWord18 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        headerWord19 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        headerWord20 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        headerWord21 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        headerWord22 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        headerWord23 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        headerWord24 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        // The bound of 2 must match the readonly TrailingOffsets length, because the slots are
        // filled in place.
        for (int i = 0; i < 2; i++) {
            TrailingOffsets[i] = BigEndianUInt32.FromUInt32(reader.ReadUInt32());
        }
        headerWord25 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        headerWord26 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        headerWord27 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        headerWord28 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        headerWord29 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
    }
}
