/*
 * Builds an 8-byte payload for a packet tagged 4102, with each setter writing fixed byte offsets
 * into the same buffer. Several setters share bytes 4 and 5, so the order of calls decides the
 * final contents.
 */
using System;

internal class DataFormatPacket : PacketBase
{
    internal DataFormatPacket()
    {
        this.Tag(((short)(4102)));
        this.Size(8);
        // The payload starts zeroed, so any byte no setter touches is sent as 0.
        this.data = new byte[8];
    }

    internal void SetStateTwo()
    {
        this.data[4] = 2;
    }

    internal void SetValues(int first, int second)
    {
        this.data[0] = 255;
        this.data[1] = 255;
        // The cast keeps only the low 16 bits, so 70000 becomes 4464, and the byte order follows
        // the platform endianness that BitConverter uses.
        System.Array.Copy(System.BitConverter.GetBytes(((ushort)(first))), 0, this.data, 2, 2);
        // Bytes 4-5 overlap SetStateTwo, SetValue and SetCommand, so whichever of them runs last
        // wins.
        System.Array.Copy(System.BitConverter.GetBytes(((ushort)(second))), 0, this.data, 4, 2);
    }

    internal void SetValue(int value)
    {
        this.data[0] = 255;
        this.data[1] = 255;
        System.Array.Copy(System.BitConverter.GetBytes(((ushort)(value))), 0, this.data, 2, 2);
        this.data[4] = 1;
    }

    internal void SetEnabledFlag(bool enabled)
    {
        if (enabled)
        {
            // Only sets bit 0; passing false never clears a bit that was set earlier.
            this.data[6] = ((byte)((this.data[6] | 1)));
        }
    }

    internal void SetCommand(CellChar command)
    {
        switch (command)
        {
            case CellChar.Pink:
            case CellChar.Red:
            case CellChar.Green:
            case CellChar.Yellow:
            case CellChar.Gray16Percent:
            case CellChar.Gray12Point5Percent:
            case CellChar.Gray10Percent:
            case CellChar.Gray8Percent:
            case CellChar.Orange:
            case CellChar.Blue:
            case CellChar.Violet:
            case CellChar.Sky:
            case CellChar.DarkOrange:
            case CellChar.DarkRed:
            case CellChar.DarkGreen:
            case CellChar.EnumGreenDarkParent:
            case CellChar.DarkBlue:
            case CellChar.DarkViolet:
            case CellChar.DarkSky:
            case CellChar.Accent1:
            case CellChar.Accent2:
            case CellChar.Accent3:
            case CellChar.Accent4:
                // The listed colour values are rejected before any byte is written, so the buffer
                // is left unchanged.
                throw new System.Exception(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18));
        }
        this.data[4] = 253;
        this.data[5] = 255;
    }
}
