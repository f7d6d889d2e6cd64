/*
 * Reads and writes a value record: a marker byte 2, a value read with hvz, then a PayloadBlock
 * built from that value, which Write emits in the same order.
 */
using System;
using System.IO;

internal partial class ValueSprm : RecordBase
{
    #region Properties

    internal long Value
    {
        get { return amax; }
        set { amax = value; }
    }

    internal PayloadBlock Payload
    {
        get { return amay; }
        set { amay = value; }
    }

    #endregion

    public ValueSprm()
        : base()
    {
        amay = new PayloadBlock();
    }

    protected override void Read(BinaryReader reader)
    {
        int key = 11;
        // Any first byte other than 2 aborts the read with an exception whose message comes from
        // PdfNamedAction.b.
        if (reader.ReadByte() != 2)
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("W\u000d ", key));
        }

        Value = BinaryHelper.hvz(reader);
        // The payload is built from Value before it reads itself, so Value must be read first.
        Payload = new PayloadBlock(Value);
        Payload.__n5feceb66ffc86f38d952786c(reader);
    }

    protected override void Write(BinaryWriter writer)
    {
        int key = 11;
        // Writing needs a payload; a null one throws before any byte is written.
        if (Payload == null)
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("W\u000d ", key));
        }

        writer.Write((byte)2);
        BinaryHelper.hvy(writer, Value);
        Payload.__n06de973bb45531d52cdbd483(writer);
    }
}
