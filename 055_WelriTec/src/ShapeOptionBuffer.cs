/*
 * Parses and saves a 20-byte record made of two 16-bit values followed by four 4-byte border
 * entries, in the order top, left, bottom, right.
 */
using System;
using System.Runtime.InteropServices;

[CLSCompliant(false)]
[StructLayout(LayoutKind.Sequential)]
internal class ShapeOptionBuffer : RecordBase
{
    [MarshalAs(UnmanagedType.Struct)] private BorderSprm topBorder = new BorderSprm();
    [MarshalAs(UnmanagedType.Struct)] private BorderSprm leftBorder = new BorderSprm();
    [MarshalAs(UnmanagedType.Struct)] private BorderSprm bottomBorder = new BorderSprm();
    [MarshalAs(UnmanagedType.Struct)] private BorderSprm rightBorder = new BorderSprm();
    /// <summary>
    /// 2 + 2 + 4 × 4 bytes: the two ushorts plus the four border entries.
    /// </summary>
    private const int RecordLength = 20;
    private ushort flags;
    private ushort reserved;

    internal override int Length
    {
        get { return RecordLength; }
    }

    internal ushort Flags
    {
        get { return flags; }
        set { flags = value; }
    }

    internal ushort Reserved
    {
        get { return reserved; }
        set { reserved = value; }
    }

    internal BorderSprm TopBorder
    {
        get { return topBorder; }
        set { topBorder = value; }
    }

    internal BorderSprm LeftBorder
    {
        get { return leftBorder; }
        set { leftBorder = value; }
    }

    internal BorderSprm BottomBorder
    {
        get { return bottomBorder; }
        set { bottomBorder = value; }
    }

    internal BorderSprm RightBorder
    {
        get { return rightBorder; }
        set { rightBorder = value; }
    }

    internal override void Parse(byte[] data, int offset)
    {
        flags = RecordBase.ReadUInt16(data, ref offset);
        reserved = RecordBase.ReadUInt16(data, ref offset);
        // BorderSprm.Parse takes offset by value, so the code advances it 4 bytes per border
        // itself. Example: starting at 100, flags sits at 100, reserved at 102, and the borders at
        // 104, 108, 112 and 116, ending at 120.
        topBorder.Parse(data, offset);
        offset += 4;
        leftBorder.Parse(data, offset);
        offset += 4;
        bottomBorder.Parse(data, offset);
        offset += 4;
        rightBorder.Parse(data, offset);
    }

    internal override int Save(byte[] data, int offset)
    {
        RecordBase.WriteUInt16(data, ref offset, flags);
        RecordBase.WriteUInt16(data, ref offset, reserved);
        // Uses the same layout as Parse; the return value is the fixed RecordLength, not a count
        // of bytes measured while writing.
        topBorder.Save(data, offset);
        offset += 4;
        leftBorder.Save(data, offset);
        offset += 4;
        bottomBorder.Save(data, offset);
        offset += 4;
        rightBorder.Save(data, offset);
        return RecordLength;
    }
}
