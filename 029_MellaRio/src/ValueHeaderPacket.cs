/*
 * Builds record 0x862 in two sizes: 20 bytes, or 40 for an Extended color. The size is also stored
 * in byte 12 and the color index in bytes 16–19.
 */
using System;

internal class ValueHeaderPacket : PacketBase
{
    public ValueHeaderPacket(Int32 colorIndex, ColorFormat color)
    {
        this.SetCode((Int16)0x862);
        if (color.ColorType() != ColorKind.Extended)
        {
            this.SetLength(20);
            this.Data = new Byte[20];
            this.Data[12] = 20;
        }
        else
        {
            this.SetLength(40);
            this.Data = new Byte[40];
            this.Data[12] = 40;
            this.Data[20] = (Byte)colorIndex;
        }

        this.Data[0] = 0x62;
        this.Data[1] = 8;
        Array.Copy(BitConverter.GetBytes(colorIndex), 0, this.Data, 16, 4);

        // Only the Extended form also carries the index in byte 20 and the color, which
        // CellRecord6 writes from byte 24.
        if (color.ColorType() == ColorKind.Extended)
        {
            CellRecord6.WriteColor(color, this.Data, 24);
        }
    }
}
