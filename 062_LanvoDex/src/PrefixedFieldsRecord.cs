/*
 * Reads and writes a 16-bit prefix followed by a FieldList, keeping the prefix so that Write emits
 * the same value back.
 */
using System.IO;

internal class PrefixedFieldsRecord : RecordBase
{
    private ushort _prefix;
    private FieldList _fields = new FieldList();

    protected override void Read(BinaryReader reader)
    {
        _prefix = reader.ReadUInt16();
        _fields.ReadFrom(reader);
    }

    protected override void Write(BinaryWriter writer)
    {
        writer.Write(_prefix);
        _fields.WriteTo(writer);
    }
}
