using System.IO;


internal class GlyphMetrics
{
    private BigEndianUInt16 Metric01;

    private BigEndianUInt16 Metric02;

    internal BigEndianUInt16 Metric03;

    private BigEndianUInt16 Metric04;

    internal BigEndianUInt16 Metric05;

    private BigEndianUInt16 Metric06;

    private BigEndianUInt16 Metric07;

    private BigEndianUInt16 Metric08;

    private BigEndianUInt16 Metric09;

    private BigEndianUInt16 Metric10;

    private BigEndianUInt16 Metric11;

    private BigEndianUInt16 Metric12;

    private BigEndianUInt16 Metric13;

    private BigEndianUInt16 Metric14;

    private BigEndianUInt16 Metric15;

    private BigEndianUInt16 Metric16;

    internal byte[] Reserved = new byte[10];

    internal readonly OffsetValue[] Links = new OffsetValue[4];

    internal BigEndianUInt16 Metric17;

    private BigEndianUInt16 Metric18;

    private BigEndianUInt16 Metric19;

    private BigEndianUInt16 Metric20;

    private BigEndianUInt16 Metric21;

    private BigEndianUInt16 Metric22;

    private BigEndianUInt16 Metric23;

    private BigEndianUInt16 Metric24;

    private char[] Tag = new char[4];

    private BigEndianUInt16 Metric25;

    private BigEndianUInt16 Metric26;

    private BigEndianUInt16 Metric27;

    private BigEndianUInt16 Metric28;

    private BigEndianUInt16 Metric29;

    internal readonly OffsetValue[] Anchors = new OffsetValue[2];

    /// <summary>
    /// Reads one fixed-layout record in this exact order: 16 swapped words, 10 bytes, 4 offsets, 4
    /// chars, 8 words, 2 offsets, then 5 words. Reordering these lines shifts every field that
    /// follows.
    /// </summary>
    internal void ReadLayout(Stream stream)
    {
        BinaryReader binaryReader = new BinaryReader(stream);
        // Each 16-bit field passes through FromUInt16, so it holds the big-endian value of the
        // bytes in the stream.
        Metric01 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Metric02 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Metric03 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Metric04 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Metric05 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Metric06 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Metric07 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Metric08 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Metric09 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Metric10 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Metric11 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Metric12 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Metric13 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Metric14 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Metric15 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Metric16 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Reserved = binaryReader.ReadBytes(10);
        for (int i = 0; i < 4; i++)
        {
            Links[i] = OffsetValue.qnz(binaryReader.ReadUInt32());
        }
        // ReadChars uses the reader's encoding, UTF-8 by default. A multi-byte sequence can
        // consume more than 4 bytes and shift later fields. The chars are read before Metric17,
        // although Tag is declared after Metric24.
        Tag = binaryReader.ReadChars(4);
        Metric17 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Metric18 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Metric19 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Metric20 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Metric21 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Metric22 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Metric23 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Metric24 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        // The two anchors come after Metric24 and before Metric25, which matches the declaration
        // order.
        for (int j = 0; j < 2; j++)
        {
            Anchors[j] = OffsetValue.qnz(binaryReader.ReadUInt32());
        }
        Metric25 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Metric26 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Metric27 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Metric28 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Metric29 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
    }
}
