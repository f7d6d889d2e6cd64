/*
 * Reads and writes a 20-byte header of five 32-bit integers, in which only the second is variable
 * and the other four must hold fixed values.
 */
using System;
using System.IO;

/************************ RecordHeader2.cs ************************/

internal partial class RecordHeader2 : RecordBase2
{
    [System.Runtime.CompilerServices.SpecialName] internal int RecordLength()
    {
        return recordLength;
    }

    [System.Runtime.CompilerServices.SpecialName] internal void RecordLength(int A_0)
    {
        recordLength = A_0;
    }

    /// <summary>
    /// Each fixed field is checked as soon as it is read, so a mismatch throws with only the bytes
    /// read so far consumed. recordLength is stored before the later checks, so it may already be
    /// changed when an exception is thrown.
    /// </summary>
    protected override void Read(BinaryReader A_0)
    {
        int messageKey = 3;
        int value = BinaryHelper.ReadInt32(A_0);
        if (value != 0) throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
        recordLength = BinaryHelper.ReadInt32(A_0);
        value = BinaryHelper.ReadInt32(A_0);
        if (value != 64) throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
        value = BinaryHelper.ReadInt32(A_0);
        if (value != 0) throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
        value = BinaryHelper.ReadInt32(A_0);
        if (value != 10) throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
    }

    /// <summary>
    /// Writes the five values in the order Read checks them, so a header written here passes Read.
    /// </summary>
    protected override void Write(BinaryWriter A_0)
    {
        BinaryHelper.WriteInt32(A_0, 0);
        BinaryHelper.WriteInt32(A_0, recordLength);
        BinaryHelper.WriteInt32(A_0, 64);
        BinaryHelper.WriteInt32(A_0, 0);
        BinaryHelper.WriteInt32(A_0, 10);
    }

    public RecordHeader2()
    {
    }
}
