/*
 * Reads and writes a four-byte record: an unsigned 16-bit Index, then a signed 16-bit Delta, in
 * the same order both ways.
 */
using System.IO;

internal class FieldReader : IBinaryRecord {
    internal const int RecordSize = 4;
    internal int Index;
    internal int Delta;

    internal FieldReader() {
    }

    internal FieldReader(BinaryReader reader) {
        Index = reader.ReadUInt16();
        Delta = reader.ReadInt16();
    }

    void IBinaryRecord.Write(BinaryWriter writer) {
        writer.Write((ushort)Index);
        writer.Write((short)Delta);
    }
}
