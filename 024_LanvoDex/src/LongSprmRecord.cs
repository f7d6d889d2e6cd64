/*
 * Reads and writes a record made of a marker byte 2, a long value, and a SprmPayload built from
 * that long. ReadFrom and WriteTo handle these three parts in the same order, so a change to one
 * must be matched in the other.
 */
using System;
using System.IO;
partial class LongSprmRecord : RecordBase
{
    internal long GetLongValue ()
    {
        return acoq;
    }
    internal void SetLongValue (long value)
    {
        acoq = value;
    }
    internal SprmPayload GetPayload ()
    {
        return acor;
    }
    internal void SetPayload (SprmPayload value)
    {
        acor = value;
    }
    public LongSprmRecord () :
        base ()
    {
        this.acor = new SprmPayload();
    }
    protected override void ReadFrom (BinaryReader reader)
    {
        var messageId = 9;
        // Any first byte other than 2 stops the read with an exception before the long or the
        // payload is consumed.
        if (2 != reader.ReadByte())
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", messageId));
        }
        SetLongValue(PrimitiveIO.fkz(reader));
        // The payload is built from the long just read and only then reads its own bytes, so the
        // long has to come first.
        SetPayload(new SprmPayload(GetLongValue()));
        GetPayload().__n5feceb66ffc86f38d952786c(reader);
    }
    protected override void WriteTo (BinaryWriter writer)
    {
        var messageId = 18;
        if (this.GetPayload() == null)
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", messageId));
        }
        writer.Write((byte)2);
        PrimitiveIO.fky(writer, GetLongValue());
        GetPayload().__n353767b239099863e13ca954(writer);
    }
}
