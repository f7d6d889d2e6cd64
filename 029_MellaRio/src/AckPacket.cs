using System;
using System.Text;

internal class AckPacket : PacketBase
{
    internal AckPacket(UInt16 value)
    {
        // Payload is exactly one 16-bit value.
        base.ftx(0x01bb);
        base.ftt(2);
        base.ftp = new byte[base.fts()];
        Array.Copy(BitConverter.GetBytes(value), 0, base.ftp, 0, 2);
    }
}
