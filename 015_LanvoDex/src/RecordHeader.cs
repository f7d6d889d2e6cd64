/// <summary>
/// Holds one entry whose five 32-bit fields ReadFrom fills in order through BigEndianReader3.
/// Length and Payload are not read by this method, and SortKey is the value WoffTableEntryComparer
/// sorts on.
/// </summary>
internal class WoffTableEntry {
    internal uint SortKey;
    internal uint Value;
    internal uint Attributes;
    internal uint Extra;
    internal uint Checksum;
    internal uint Length;
    internal byte[] Payload;
    internal void ReadFrom(BigEndianReader3 reader) {
        SortKey = reader.ReadBigEndianUInt32();
        Value = reader.ReadBigEndianUInt32();
        Attributes = reader.ReadBigEndianUInt32();
        Extra = reader.ReadBigEndianUInt32();
        Checksum = reader.ReadBigEndianUInt32();
    }
}
