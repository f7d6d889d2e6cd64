/*
 * Builds a fixed 38-byte record with tag 0x0895 from a selection and a range. It packs the
 * selection's state into flag byte 12 and writes the range values and entry count after it.
 */
using System;

internal class DataWriter : PacketBase
{
    /// <summary>
    /// 构造函数
    /// </summary>
    internal DataWriter()
    {
        Tag((short)0x0895);
    }

    internal void WriteFormat(RangeSelection selection, CellRange5 range)
    {
        byte sourceKind = default(byte);
        Size(38);
        data = new byte[Size()];
        // The first two bytes repeat the tag 0x0895 in low-byte-first order.
        data[0] = 0x95;
        data[1] = 0x08;
        if (selection.IsLocked())
        {
           data[12] |= 0x01;
        }
        if (selection.Caption != null && selection.Caption != "")
        {
            data[12] |= 0x04;
        }
        if (selection.IsDirty())
        {
            data[12] |= 0x02;
        }
        if (selection.RawSource() is ElementNode)
            sourceKind = 2;
        // Bit 0 is locked, bit 1 dirty, bit 2 a non-empty caption, and bits 3 up the source kind
        // (2 for an ElementNode, else 0); locked plus an ElementNode gives 0x11.
        data[12] |= (byte)(sourceKind << 3);
        // Four bytes of each value are written in BitConverter order at offsets 14, 18, 22, 26 and
        // 30.
        Array.Copy(BitConverter.GetBytes(range.afra), 0, data, 14, 4);
        Array.Copy(BitConverter.GetBytes(range.lastColumn), 0, data, 18, 4);
        Array.Copy(BitConverter.GetBytes(range.afrc), 0, data, 22, 4);
        Array.Copy(BitConverter.GetBytes(range.afrd), 0, data, 26, 4);
        Array.Copy(BitConverter.GetBytes(selection.Entries().Count), 0, data, 30, 4);
    }
}
