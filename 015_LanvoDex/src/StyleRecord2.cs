/*
 * Reads and writes a style record of three shorts followed by a fourth short that packs flags. On
 * read, only the bits under mask 240 become Flags and bit 8 becomes IsFlagged, so the other bits
 * are dropped; e.g. 0x00F9 gives Flags 240 and IsFlagged true. On write the fields go out in the
 * same order, with IsFlagged ORed back into Flags.
 */
using System;
using System.IO;

internal class StyleRecord2 : RecordBase
{
    private short firstValue;
    private short middleValue;
    private short secondValue;
    private bool isFlagged;
    private byte flags;

    internal StyleRecord2()
    {
    }
    /// <summary>
    /// The parameter order is first, middle, second, matching the read and write order.
    /// </summary>
    internal StyleRecord2(short first, short middle, short second, bool flagged)
    {
        firstValue = first; secondValue = second; middleValue = middle; isFlagged = flagged;
    }
    internal short SecondValue
    {
        get { return secondValue; }
        set { secondValue = value; }
    }
    internal bool IsFlagged
    {
        get { return isFlagged; }
        set { isFlagged = value; }
    }
    internal short MiddleValue
    {
        get { return middleValue; }
        set { middleValue = value; }
    }
    internal short FirstValue
    {
        get { return firstValue; }
        set { firstValue = value; }
    }
    public byte Flags
    {
        get { return flags; }
        set { flags = value; }
    }
    protected override void ReadFields(System.IO.BinaryReader reader)
    {
        FirstValue = BinaryHelper.hme(reader);
        MiddleValue = BinaryHelper.hme(reader);
        SecondValue = BinaryHelper.hme(reader);
        short a = BinaryHelper.hme(reader);
        Flags = (byte)(a & 240);
        IsFlagged = (a & 8) == 8;
    }
    protected override void WriteFields(System.IO.BinaryWriter writer)
    {
        System.IO.BinaryWriter b = writer;
        BinaryHelper.hme(b, FirstValue);
        BinaryHelper.hme(b, MiddleValue);
        BinaryHelper.hme(b, SecondValue);
        // Any low bits set through the Flags setter are written too, but on read they are masked
        // away again.
        BinaryHelper.hme(b, (short)(byte)(Flags | (IsFlagged ? 8 : 0)));
    }
}
