using System.IO;


internal class MetricPairs
{
    internal BigEndianUInt16 Pair01;

    internal BigEndianUInt16 Pair02;

    internal BigEndianUInt16 Pair03;

    internal BigEndianUInt16 Pair04;

    internal BigEndianUInt16 Pair05;

    internal BigEndianUInt16 Pair06;

    /// <summary>
    /// Reads six consecutive 16-bit words, 12 bytes in total, storing each byte-swapped as a
    /// big-endian value. The reader is not disposed, so the stream is left open.
    /// </summary>
    internal void ReadMetrics(Stream stream)
    {
        BinaryReader binaryReader = new BinaryReader(stream);
        Pair01 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Pair02 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Pair03 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Pair04 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Pair05 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
        Pair06 = BigEndianUInt16.FromUInt16(binaryReader.ReadUInt16());
    }
}
