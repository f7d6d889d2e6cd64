using System;

internal class PortPacket : PacketBase
{
    internal PortPacket()
    {
        Tag(4130);
    }

    /// <summary>
    /// Ten-byte body; byte 8 is fixed at 15.
    /// </summary>
    internal void SetDefaults()
    {
        Size(10);
        data = new byte[10];
        data[8] = 15;
    }

    internal void SetPort(int A_0)
    {
        // SetDefaults must run first, or data is null.
        Array.Copy(BitConverter.GetBytes((ushort)A_0), 0, data, 6, 2);
    }
}
