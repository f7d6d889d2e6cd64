/*
 * Reads and writes five 32-bit integers: the second is Value and the others are fixed at 0, 64, 0
 * and 10, each checked on read and always written as those constants by Write.
 */
using System;
using System.IO;

internal class ValueRecord : RecordBase
{
    internal int Value { get; set; }

    protected override void Read(BinaryReader A_0)
    {
        int errorCode = 3;
        // Each fixed slot that differs throws right after that integer is read, leaving the later
        // ones unread.
        if (BinaryHelper.ReadInt32(A_0) != 0)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", errorCode));
        }
        Value = BinaryHelper.ReadInt32(A_0);
        if (BinaryHelper.ReadInt32(A_0) != 64)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", errorCode));
        }
        if (BinaryHelper.ReadInt32(A_0) != 0)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", errorCode));
        }
        if (BinaryHelper.ReadInt32(A_0) != 10)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", errorCode));
        }
    }

    protected override void Write(BinaryWriter A_0)
    {
        BinaryHelper.Write(A_0, 0);
        BinaryHelper.Write(A_0, Value);
        BinaryHelper.Write(A_0, 64);
        BinaryHelper.Write(A_0, 0);
        BinaryHelper.Write(A_0, 10);
    }

    public ValueRecord()
    {
    }
}
