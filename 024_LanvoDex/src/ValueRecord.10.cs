/*
 * Reads and writes a record of five integers. The middle value is the only variable one, and it
 * sits among four fixed constants in the order 0, value, 64, 0, 10. Reading checks each constant
 * in turn and throws an exception at the first one that does not match. Writing emits the same
 * constants, so its output passes those checks.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal partial class ValueRecord : RecordBase2
{
    internal int Value
    {
        get { return this.value; }
        set { this.value = value; }
    }

    protected override void ReadValue(BinaryReader reader)
    {
        if (BinaryHelper.ReadInt32(reader) != 0)
        {
            throw new Exception(PdfNamedAction.Decode("<\x0096\x008f\x0016#+\x0000\x00ec=z\r\f6\r\x0085a żP_ζ鵭鵑KܿHٶ䢲虷\x001e痏\x0099簔쇐⢧촶墐\x0085½𫳾䏠潧檪\x0096 \x00c5ꄶ\x0011\x0015³", 6));
        }
        // The value is stored before the remaining constants are checked. A later mismatch throws
        // after this field has already changed.
        this.value = BinaryHelper.ReadInt32(reader);
        if (BinaryHelper.ReadInt32(reader) != 64)
        {
            throw new Exception(PdfNamedAction.Decode("<\x0096\x008f\x0016#+\x0000\x00ec=z\r\f6\r\x0085a żP_ζ鵭鵑KܿHٶ䢲虷\x001e痏\x0099簔쇐⢧촶墐\x0085½𫳾䏠潧檪\x0096 \x00c5ꄶ\x0011\x0015³", 6));
        }
        if (BinaryHelper.ReadInt32(reader) != 0)
        {
            throw new Exception(PdfNamedAction.Decode("<\x0096\x008f\x0016#+\x0000\x00ec=z\r\f6\r\x0085a żP_ζ鵭鵑KܿHٶ䢲虷\x001e痏\x0099簔쇐⢧촶墐\x0085½𫳾䏠潧檪\x0096 \x00c5ꄶ\x0011\x0015³", 6));
        }
        if (BinaryHelper.ReadInt32(reader) != 10)
        {
            throw new Exception(PdfNamedAction.Decode("<\x0096\x008f\x0016#+\x0000\x00ec=z\r\f6\r\x0085a żP_ζ鵭鵑KܿHٶ䢲虷\x001e痏\x0099簔쇐⢧촶墐\x0085½𫳾䏠潧檪\x0096 \x00c5ꄶ\x0011\x0015³", 6));
        }
    }

    protected override void WriteValue(BinaryWriter writer)
    {
        // The constants must stay in step with the checks in ReadValue, or records written here
        // will be rejected when read back.
        BinaryHelper.Write(writer, 0);
        BinaryHelper.Write(writer, this.value);
        BinaryHelper.Write(writer, 64);
        BinaryHelper.Write(writer, 0);
        BinaryHelper.Write(writer, 10);
    }
}
