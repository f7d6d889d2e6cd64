/// <summary>
/// Holds three integers stored as 16-bit values, read and written in the same field order.
/// </summary>
internal class TripleRecord : IBinaryRecord {
    internal const int Version = 6;
    internal int FirstValue;
    internal int SecondValue;
    internal int ThirdValue;
    internal static bool IsEnabled;
    internal TripleRecord() {
    }
    internal TripleRecord(System.IO.BinaryReader reader) {
        ReadFields(reader);
    }
    internal void ReadFields(System.IO.BinaryReader reader) {
        FirstValue = reader.ReadInt16();
        SecondValue = reader.ReadInt16();
        ThirdValue = reader.ReadInt16();
    }
    void IBinaryRecord.__n5feceb66ffc86f38d952786c(System.IO.BinaryWriter writer) {
        // Casting keeps only the low 16 bits, so 70000 would read back as 4464.
        writer.Write((short)FirstValue);
        writer.Write((short)SecondValue);
        writer.Write((short)ThirdValue);
    }
}
