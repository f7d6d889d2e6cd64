using System.IO;


internal class PostRecord
{
    private uint Word1;

    private uint Word2;

    internal OffsetValue Start;

    private OffsetValue End;

    private BigEndianUInt16 Value01;

    private BigEndianUInt16 Value02;

    private readonly uint[] FirstWords = new uint[2];

    private readonly uint[] SecondWords = new uint[2];

    private BigEndianUInt16 Value03;

    private BigEndianUInt16 Value04;

    private BigEndianUInt16 Value05;

    private BigEndianUInt16 Value06;

    private BigEndianUInt16 Value07;

    private BigEndianUInt16 Value08;

    private BigEndianUInt16 Value09;

    private BigEndianUInt16 Value10;

    private BigEndianUInt16 Value11;

    /// <summary>
    /// Reads one fixed record: two raw words, two offsets, two swapped words, then two pairs of raw
    /// words and nine swapped words. Only the 16-bit fields are byte-swapped. The 32-bit words keep
    /// the reader's little-endian order.
    /// </summary>
    internal void ReadRecord(Stream stream)
    {
        BinaryReader binaryReader = new BinaryReader(stream);
        Word1 = binaryReader.ReadUInt32();
        Word2 = binaryReader.ReadUInt32();
        Start = OffsetValue.qnz(binaryReader.ReadUInt32());
        End = OffsetValue.qnz(binaryReader.ReadUInt32());
        Value01 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Value02 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        // FirstWords and SecondWords are fixed at two entries, so each loop reads exactly 8 bytes.
        for (int i = 0; i < 2; i++)
        {
            FirstWords[i] = binaryReader.ReadUInt32();
        }
        for (int j = 0; j < 2; j++)
        {
            SecondWords[j] = binaryReader.ReadUInt32();
        }
        Value03 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Value04 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Value05 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Value06 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Value07 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Value08 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Value09 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Value10 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Value11 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
    }
}
