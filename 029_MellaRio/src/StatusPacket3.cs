using System;

internal class StatusPacket3 : PacketBase
{
    internal StatusPacket3()
    {
        Tag(4135);
        Size(6);
        data = new byte[6];
    }

    /// <summary>
    /// Sets byte 0 to 4, the value at offset 2 to 1, and the value at offset 4 to 0xFFFF.
    /// </summary>
    internal void Reset()
    {
        data[0] = 4;
        data[2] = 1;
        data[4] = byte.MaxValue;
        data[5] = byte.MaxValue;
    }

    internal void SetFlag(byte A_0)
    {
        data[0] = A_0;
    }

    internal void SetFlags(byte A_0, int A_1, int A_2)
    {
        data[0] = A_0;
        // Both values are truncated to 16 bits and written in machine byte order.
        Array.Copy(BitConverter.GetBytes((ushort)A_1), 0, data, 2, 2);
        Array.Copy(BitConverter.GetBytes((ushort)A_2), 0, data, 4, 2);
    }
}
