/// <summary>
/// Reads and writes three 16-bit values in a fixed order: the first two unsigned, the third signed.
/// </summary>
internal class ShortTripletRecord : IBinaryRecord {
    /// <summary>
    /// Six bytes, for the three two-byte fields read and written below.
    /// </summary>
    internal const int Size = 6;

    internal int First;
    internal int Second;
    internal int Third;

    internal ShortTripletRecord() {
    }

    internal ShortTripletRecord(System.IO.BinaryReader reader) {
        First = reader.ReadUInt16();
        Second = reader.ReadUInt16();
        Third = reader.ReadInt16();
    }

    /// <summary>
    /// The casts keep only the low 16 bits, so values outside 0..65535 (or -32768..32767 for Third)
    /// do not read back unchanged.
    /// </summary>
    void IBinaryRecord.Write(System.IO.BinaryWriter writer) {
        writer.Write((ushort)First);
        writer.Write((ushort)Second);
        writer.Write((short)Third);
    }
}
