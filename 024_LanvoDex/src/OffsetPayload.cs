/*
 * Stores a LinkPayload together with a long offset. Read requires a leading byte 2, reads the
 * offset with BinaryHelper.icy, then fills a LinkPayload built from that offset. Write emits the
 * same byte, the offset and the payload, and refuses a null Payload.
 */
using System;
using System.IO;

using LanvoDex.Actions;

internal class OffsetPayload : RecordBase
{
    private long offset;
    private LinkPayload payload;

    internal long Offset
    {
        get { return offset; }
        set { offset = value; }
    }

    internal LinkPayload Payload
    {
        get { return payload; }
        set { payload = value; }
    }

    public OffsetPayload()
    {
        payload = new LinkPayload();
    }

    protected override void Read(BinaryReader reader)
    {
        int key = 8;
        if (2 != reader.ReadByte())
        {
            throw new Exception(PdfNamedAction.b("..", key));
        }

        Offset = BinaryHelper.icy(reader);
        // The default payload made by the constructor is replaced here by one created from the
        // offset just read.
        Payload = new LinkPayload(Offset);
        Payload.__n5feceb66ffc86f38d952786c(reader);
    }

    protected override void Write(BinaryWriter writer)
    {
        int key = 14;
        if (Payload == null)
        {
            throw new Exception(PdfNamedAction.b("..", key));
        }

        writer.Write((byte)2);
        BinaryHelper.icx(writer, Offset);
        Payload.__n06de973bb45531d52cdbd483(writer);
    }
}
