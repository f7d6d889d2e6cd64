/// <summary>
/// Reads three 16-bit header words (version, record count, flags) from a stream, each wrapped
/// through BigEndianUInt16.FromUInt16, and then reads that many MetricsRecord entries back to back
/// from the same stream.
/// </summary>
internal class ChunkTable {
    internal BigEndianUInt16 Version;
    internal BigEndianUInt16 RecordCount;
    internal MetricsRecord[] Records;
    internal BigEndianUInt16 Flags;
    internal void ReadFrom(System.IO.Stream stream) {
        System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
        Version = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        RecordCount = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        Flags = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        // Flags is read before the records even though it is declared after them. The array is
        // sized from RecordCount, so a count of zero gives an empty array and no further reads.
        Records = new MetricsRecord[BigEndianUInt16.ToUInt16(RecordCount)];
        for (int i = 0; i < BigEndianUInt16.ToUInt16(RecordCount); i++) {
            MetricsRecord record = new MetricsRecord();
            record.ReadFrom(stream);
            Records[i] = record;
        }
    }
}
