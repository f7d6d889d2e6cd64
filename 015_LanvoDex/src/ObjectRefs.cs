/// <summary>
/// Reads four consecutive 32-bit values (16 bytes in all), each wrapped through
/// BigEndianUInt32.FromUInt32. TableDirectory reads its entries this way, and the second value is
/// the only one that is private.
/// </summary>
internal class ObjectRefs {
    internal BigEndianUInt32 First;
    private BigEndianUInt32 second;
    internal BigEndianUInt32 Third;
    internal BigEndianUInt32 Fourth;
    internal void ReadFrom(System.IO.Stream stream) {
        System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
        First = BigEndianUInt32.FromUInt32(reader.ReadUInt32());
        second = BigEndianUInt32.FromUInt32(reader.ReadUInt32());
        Third = BigEndianUInt32.FromUInt32(reader.ReadUInt32());
        Fourth = BigEndianUInt32.FromUInt32(reader.ReadUInt32());
    }
}
