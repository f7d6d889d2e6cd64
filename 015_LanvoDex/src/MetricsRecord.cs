/// <summary>
/// Reads six consecutive 16-bit values from a stream, each wrapped through
/// BigEndianUInt16.FromUInt16, so one record consumes 12 bytes. ChunkTable reads its records back
/// to back with this method on a shared stream.
/// </summary>
internal class MetricsRecord {
    internal BigEndianUInt16 Value1;
    internal BigEndianUInt16 Value2;
    internal BigEndianUInt16 Value3;
    internal BigEndianUInt16 Value4;
    internal BigEndianUInt16 Value5;
    internal BigEndianUInt16 Value6;
    internal void ReadFrom(System.IO.Stream stream) {
        System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
        Value1 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        Value2 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        Value3 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        Value4 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        Value5 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        Value6 = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
    }
}
