/*
 * Encodes the span from first to last as the 12-byte body of record 0x7D. It holds the bounds, a
 * width, a format index and two flag bytes, and bytes 10–11 stay zero.
 */
using System;

internal class RangeEncodedPacket : PacketBase
{
    internal RangeEncodedPacket()
    {
        this.SetCode((Int16)0x7D);
        this.SetLength(12);
    }


    internal void WriteRange(CellEntry entry, Int32 index, Int32 offset, Int32 first, Int32 last)
    {
        this.Data = new Byte[this.GetLength()];
        Array.Copy(BitConverter.GetBytes(first), 0, this.Data, 0, 2);
        Array.Copy(BitConverter.GetBytes(last), 0, this.Data, 2, 2);

        ushort num;
        double d = entry.GetWidth();
        if (d > 0xff)
            d = 0xff;
        // Width is clamped to 255 first. For example, 8.43 with offset 0 gives 2158.08 + 0.5,
        // truncated to 2158. Below 1 the offset joins the scale, so 0.5 with offset 5 gives 0.5 ×
        // 261 + 0.5 = 131.
        if (d >= 1)
            num = (UInt16)(d * 256 + offset + 0.5);
        else
            num = (UInt16)(d * (256 + offset) + 0.5);

        Array.Copy(BitConverter.GetBytes(num), 0, this.Data, 4, 2);
        // A format index of -1 falls back to 0xF.
        Int32 dwColor = 0xf;
        if (entry.GetFormatIndex() != -1)
            dwColor = entry.GetFormatIndex();
        Array.Copy(BitConverter.GetBytes(dwColor), 0, this.Data, 6, 2);

        // Byte 8 always has 2 set, plus 1 if hidden and 4 if best fit.
        Byte bt = 2;
        if (entry.IsHidden())
            bt |= 1 << 0;

        if (entry.IsBestFit())
            bt |= 1 << 2;

        this.Data[8] = bt;

        // Byte 9 is the outline level, with 0x10 added when collapsed.
        bt = entry.GetOutlineLevel();

        if (entry.IsCollapsed())
            bt |= 1 << 4;

        this.Data[9] = bt;
    }

}
