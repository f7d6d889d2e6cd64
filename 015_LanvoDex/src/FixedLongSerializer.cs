/*
 * Reads list entries as 32-bit integers widened to long, and reads and writes items as FileRecord
 * values placed at a fixed stride that the constructor's SetVersion call sets.
 */
using System.IO;

internal class FixedLongSerializer : ListRecord2
{
    #region Constructor
    internal FixedLongSerializer(long objNum)
        : base(objNum)
    {
        SetVersion(4L);
    }
    #endregion

    protected override object ReadEntry(BinaryReader reader)
    {
        return BinaryHelper.ReadUInt32AsLong(reader);
    }

    protected override object ReadItem2(BinaryReader reader)
    {
        long currentPos = reader.BaseStream.Position;

        FileRecord field = new FileRecord();
        field.Read(reader);

        // Seeks to the item's start plus GetVersion(), so the next item begins at a fixed stride
        // however many bytes FileRecord.Read consumed.
        reader.BaseStream.Position = currentPos + GetVersion();
        return field;
    }

    protected override void WriteEntry(BinaryWriter writer, object value)
    {
        BinaryHelper.WriteInt32FromLong(writer, (long)value);
    }

    protected override void WriteItem2(BinaryWriter writer, object value)
    {
        FileRecord nameField = (FileRecord)value;
        nameField.Write(writer);
    }
}
