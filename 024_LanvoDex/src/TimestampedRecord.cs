/*
 * Reads and writes a record made of a marker byte that must be 2, a value read through
 * BinaryHelper.htg and kept as the timestamp, and a Payload that reads and writes its own data. On
 * read, a new Payload is built from the timestamp before it reads the remaining bytes.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class TimestampedRecord : RecordBase
{
    private long timestamp;
    private Payload payload;

    internal long GetTimestamp()
    {
        return timestamp;
    }

    internal void SetTimestamp(long value)
    {
        timestamp = value;
    }

    internal Payload GetPayload()
    {
        return payload;
    }

    internal void SetPayload(Payload value)
    {
        payload = value;
    }

    public TimestampedRecord()
    {
        payload = new Payload();
    }

    protected override void ReadContent(BinaryReader reader)
    {
        // Any other first byte throws before anything further is read.
        if (2 != reader.ReadByte())
        {
            throw new Exception(PdfNamedAction.b("", 8));
        }

        SetTimestamp(BinaryHelper.htg(reader));
        SetPayload(new Payload(GetTimestamp()));
        GetPayload().__n5feceb66ffc86f38d952786c(reader);
    }

    protected override void WriteContent(BinaryWriter writer)
    {
        // A null payload is rejected before any byte is written, so no partial record is emitted.
        if (GetPayload() == null)
        {
            throw new Exception(PdfNamedAction.b("", 15));
        }

        writer.Write((byte)2);
        BinaryHelper.htf(writer, GetTimestamp());
        GetPayload().__n06de973bb45531d52cdbd483(writer);
    }
}
