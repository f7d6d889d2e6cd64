/*
 * Holds a two-byte payload for tag 0x16, which WriteWord overwrites with the given value.
 */
using System;

internal class IndexRecord2 : PacketBase
{
    internal IndexRecord2()
    {
        base.Tag(0x16);
        base.Size(2);
        base.data = new byte[2];
    }

    internal void WriteWord(ushort value)
    {
        Array.Copy(BitConverter.GetBytes(value), 0, base.data, 0, 2);
    }
}
