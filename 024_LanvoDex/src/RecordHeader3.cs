internal class RecordHeader3
{
    internal uint Identifier;

    internal uint Version;

    internal uint Length;

    internal uint Offset;

    internal uint Checksum;

    internal uint Reserved;

    internal byte[] Payload = null;

    /// <summary>
    /// Reads five 32-bit words in field order. Reserved and Payload are left unchanged.
    /// </summary>
    internal void ReadHeader(ByteReader2 reader)
    {
        Identifier = reader.aazx();
        Version = reader.aazx();
        Length = reader.aazx();
        Offset = reader.aazx();
        Checksum = reader.aazx();
    }
}
