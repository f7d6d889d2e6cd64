/*
 * Reads a record body that is prefixed by a 16-bit type code. The code reaches the body through
 * SetValue before the body's own Read runs, and on output it is written ahead of the body.
 */
using System.IO;

internal class TypedEntry : RecordBase
{
    private ushort type;

    protected override void ReadBody(BinaryReader reader)
    {
        type = reader.ReadUInt16();
        body.SetValue(type);
        body.Read(reader);
    }

    protected override void WriteBody(BinaryWriter writer)
    {
        writer.Write(type);
        body.Write(writer);
    }

    public TypedEntry()
    {
        body = new EntryBody();
    }
}
