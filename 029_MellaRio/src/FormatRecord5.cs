/*
 * Builds a fixed 16-byte payload for tag 0x88b from a worksheet's settings.
 */
using System;

internal class FormatRecord5 : PacketBase
{
    internal FormatRecord5()
    {
        base.Tag(0x88b);
    }

    internal void BuildFormatRecord(Worksheet2 sheet)
    {
        base.Size(0x10);
        base.data = new byte[base.Size()];
        // Bytes 0–1 repeat the tag 0x088b in little-endian order.
        base.data[0] = 0x8b;
        base.data[1] = 8;
        // Offset 12 takes the third Margins2 value, or 100 when Margins2 returns null.
        if (sheet.Margins2() != null)
        {
            Array.Copy(BitConverter.GetBytes((ushort) sheet.Margins2()[2]), 0, base.data, 12, 2);
        }
        else
        {
            base.data[12] = 100;
        }
        // Byte 14 starts at 0x40, then bit 0 marks a VeryHidden TextDirection and bit 1 a
        // row-selectable sheet.
        base.data[14] = 0x40;
        if (sheet.TextDirection() == SheetState.VeryHidden)
        {
            base.data[14] |= 1;
        }
        if (sheet.IsRowSelectable())
        {
            base.data[14] |= 2;
        }
    }
}
