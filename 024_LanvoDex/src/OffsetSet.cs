using System.IO;


internal class OffsetSet
{
    internal OffsetValue First;

    private OffsetValue Second;

    internal OffsetValue Third;

    internal OffsetValue Fourth;

    /// <summary>
    /// Reads four consecutive 32-bit words from the current stream position and converts each
    /// through OffsetValue.qnz. The reader is not disposed, so the stream stays open.
    /// </summary>
    internal void ReadOffsets(Stream stream)
    {
        BinaryReader binaryReader = new BinaryReader(stream);
        First = OffsetValue.qnz(binaryReader.ReadUInt32());
        Second = OffsetValue.qnz(binaryReader.ReadUInt32());
        Third = OffsetValue.qnz(binaryReader.ReadUInt32());
        Fourth = OffsetValue.qnz(binaryReader.ReadUInt32());
    }
}
