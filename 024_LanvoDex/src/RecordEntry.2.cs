/*
 * Reads and writes a fixed record of four values in one order: a 16-bit kind, a 32-bit size, a
 * 16-bit code and a signed 16-bit value. WriteBody uses the same order as ReadBody, so a record
 * can be read back.
 */
using System.IO;

internal partial class RecordEntry : RecordBase2
{
    internal int Size
    {
        get
        {
            return this.size;
        }
        set
        {
            this.size = value;
        }
    }

    protected override void ReadBody(System.IO.BinaryReader reader)
    {
        this.kind = BinaryHelpers.ReadUInt16(reader);
        this.Size = reader.ReadInt32();
        this.code = BinaryHelpers.ReadUInt16(reader);
        this.value = BinaryHelpers.ReadInt16(reader);
    }

    protected override void WriteBody(System.IO.BinaryWriter writer)
    {
        BinaryHelpers.WriteInt16(writer, this.kind);
        writer.Write(this.Size);
        BinaryHelpers.WriteInt16(writer, this.code);
        BinaryHelpers.WriteInt16(writer, this.value);
    }

    public RecordEntry()
    {
    }
}
