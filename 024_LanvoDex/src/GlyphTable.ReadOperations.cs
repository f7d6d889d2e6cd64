/*
 * Reads and writes an entry's name, integer code, label and value through BinaryReader and
 * BinaryWriter in one order that both methods share, with the strings passed through StreamHelper.
 */
using System.IO;

internal partial class FieldEntry : RecordBase
{
    internal int GetCode()
    {
        return this.code;
    }

    internal void SetCode(int value)
    {
        this.code = value;
    }

    protected override void ReadFields(BinaryReader reader)
    {
        nameText = StreamHelper.hya(reader);
        SetCode(reader.ReadInt32());
        labelText = StreamHelper.hya(reader);
        valueText = StreamHelper.hxz(reader);
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        StreamHelper.hxy(writer, nameText);
        writer.Write(GetCode());
        StreamHelper.hxy(writer, labelText);
        StreamHelper.hxy(writer, valueText);
    }
}
