/*
 * Record tagged 4157 whose 2-byte payload holds the low 16 bits of the given value.
 */
using System;

internal partial class ValuePacket : PacketBase
{
    public ValuePacket(int A_0)
    {
        Tag(4157);
        Size(2);
        data = new byte[2];
        Array.Copy(BitConverter.GetBytes((ushort) A_0), 0, data, 0, 2);
    }
}
