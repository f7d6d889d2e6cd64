/*
 * Record tagged 85 whose 2-byte payload holds the given value, with zero replaced by 8.
 */
using System;

internal class WordPacket : PacketBase
{
    internal WordPacket(ushort A_0)
    {
        if (A_0 == 0)
        {
            A_0 = 8;
        }
        this.Tag(85);
        this.Size(2);
        this.data = BitConverter.GetBytes(A_0);
    }
}
