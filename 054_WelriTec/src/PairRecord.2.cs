/*
 * Four-byte record holding an unsigned 16-bit Id followed by a signed 16-bit Delta, read and
 * written in that order.
 */
using System.IO;

internal class PairRecord : IBinaryRecord
{
    internal const int Size = 4;

    internal int Id;
    internal int Delta;

    internal PairRecord() { }
    internal PairRecord(BinaryReader reader)
    {
        this.Id = reader.ReadUInt16();
        this.Delta = reader.ReadInt16();
    }

    void IBinaryRecord.WritePointerStructure(BinaryWriter writer)
    {
        writer.Write((ushort)this.Id);
        writer.Write((short)this.Delta);
    }
}
