/*
 * Reads and writes a 16-bit value followed by a nested child record, then pads the child's bytes
 * to an even length so reading and writing use the same layout.
 */
using System.IO;

internal class AlignedRecord : RecordBase
{
    private ushort namesVal;
    private ChildRecord namesString = new ChildRecord();

    protected override void ReadContent(BinaryReader reader)
    {
        long position;
        namesVal = reader.ReadUInt16();
        position = reader.BaseStream.Position;
        namesString.Read(reader);
        // Padding is counted from the end of the ushort, not from the record start: a child that
        // takes 5 bytes gets one extra byte, and one that takes 6 bytes gets none.
        while ((reader.BaseStream.Position - position) % 2 != 0)
            reader.ReadByte();
    }

    protected override void WriteContent(BinaryWriter writer)
    {
        long position;
        writer.Write(namesVal);
        position = writer.BaseStream.Position;
        namesString.Write(writer);
        while ((writer.BaseStream.Position - position) % 2 != 0)
            writer.Write((byte)0);
    }
}
