/*
 * Reads and writes a record made of an element header followed by four reserved bytes, and only
 * reads once the stream passes a check against a fixed expected header.
 */
using System;
using System.IO;

internal partial class ReferenceValue : RecordBase
{
    public ReferenceValue()
    {
        // Starts as four zero bytes, so Write emits the same width that Read consumes.
        this.reserved = new byte[4];
        this.body = new ElementHeader();
    }

    public static ValueRecord CreateHeader()
    {
        ValueRecord header = new ValueRecord();
        header.SetVersion(0);
        header.SetInstance(0);
        header.SetRecordType(0xf001);
        header.SetLength(4L);
        return header;
    }

    protected override void Read(BinaryReader reader)
    {
        // A failed check throws before the body is read, so the fields keep their constructor
        // values.
        if (!ValueRecord.Matches(CreateHeader(), reader))
        {
            throw new System.Exception("Invalid file type");
        }
        this.body.Read(reader);
        // The body comes first and the reserved bytes second, the same order Write uses.
        this.reserved = reader.ReadBytes(4);
    }

    protected override void Write(BinaryWriter writer)
    {
        this.body.Write(writer);
        writer.Write(this.reserved);
    }
}
