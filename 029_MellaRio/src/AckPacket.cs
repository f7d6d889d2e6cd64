/*
 * Builds a two-byte packet with tag 0x01bb that holds one 16-bit value in BitConverter byte order.
 */
using System;
using System.Text;

internal class AckPacket : PacketBase
{
    internal AckPacket(UInt16 value)
    {
        base.Tag(0x01bb);
        base.Size(2);
        base.data = new byte[base.Size()];
        Array.Copy(BitConverter.GetBytes(value), 0, base.data, 0, 2);
    }
}
