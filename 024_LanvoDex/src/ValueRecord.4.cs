/*
 * Holds one integer inside a 20-byte record of five 32-bit values; the other four values are fixed
 * at 0, 64, 0 and 10. Read rejects any record whose fixed values differ, and Write always emits
 * them.
 */
using System;
using System.IO;

internal class ValueRecord : RecordBase
{
    private int storedValue;

    internal int Value
    {
        get { return storedValue; }
        set { storedValue = value; }
    }

    protected override void Read(BinaryReader reader)
    {
        int messageId = 5;

        if (BinaryHelper.ReadInt32(reader) != 0)
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", messageId));
        }

        // The value is stored before the remaining checks run, so if one of them throws, Value
        // already holds the new number.
        storedValue = BinaryHelper.ReadInt32(reader);

        if (BinaryHelper.ReadInt32(reader) != 64)
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", messageId));
        }

        if (BinaryHelper.ReadInt32(reader) != 0)
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", messageId));
        }

        if (BinaryHelper.ReadInt32(reader) != 10)
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", messageId));
        }
    }

    protected override void Write(BinaryWriter writer)
    {
        BinaryHelper.WriteInt32(writer, 0);
        BinaryHelper.WriteInt32(writer, storedValue);
        BinaryHelper.WriteInt32(writer, 64);
        BinaryHelper.WriteInt32(writer, 0);
        BinaryHelper.WriteInt32(writer, 10);
    }

    public ValueRecord()
    {
    }
}
