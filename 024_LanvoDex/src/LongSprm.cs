/*
 * Reads and writes a record made of the marker byte 2, a value handled by BinaryHelper, and a
 * PayloadData built from that value; Read replaces the constructor's payload with one made from
 * the read Value before handing it the rest of the stream.
 */
using System;
using System.IO;

internal class LongSprm : RecordBase
{
    private long value;
    private PayloadData payload;

    internal long Value
    {
        get { return value; }
        set { this.value = value; }
    }

    internal PayloadData Payload
    {
        get { return payload; }
        set { payload = value; }
    }

    public LongSprm()
    {
        payload = new PayloadData();
    }

    protected override void Read(BinaryReader reader)
    {
        int key = 19;
        // Any other leading byte aborts the read with an exception before Value or Payload change.
        if (2 != reader.ReadByte())
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        Value = BinaryHelper.hno(reader);
        Payload = new PayloadData(Value);
        Payload.__n5feceb66ffc86f38d952786c(reader);
    }

    protected override void Write(BinaryWriter writer)
    {
        int key = 16;
        if (Payload == null)
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        writer.Write((byte)2);
        BinaryHelper.hnn(writer, Value);
        Payload.__n353767b239099863e13ca954(writer);
    }
}
