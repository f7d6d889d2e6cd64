/*
 * Builds a 24-byte record of type 2192 from a cursor. It holds two fixed leading bytes and zeros
 * through byte 11, then the owner, index and position at four bytes each.
 */
using System;

internal class ServerInfoPacket : PacketBase
{
    internal ServerInfoPacket(ItemCursor cursor)
    {
        this.SetRecordType((short)2192);
        this.SetLength((short)24);
        this.data = new byte[this.GetLength()];
        byte[] bytes = new byte[] { 144, 8 };
        System.Array.Copy(bytes, this.data, 2);
        // The owner is stored as the value returned by ByteCodec.Encode.
        bytes = BitConverter.GetBytes(ByteCodec.Encode(cursor.Owner()));
        System.Array.Copy(bytes, 0, this.data, 12, 4);
        bytes = BitConverter.GetBytes(cursor.Index());
        System.Array.Copy(bytes, 0, this.data, 16, 4);
        bytes = BitConverter.GetBytes(cursor.Position);
        System.Array.Copy(bytes, 0, this.data, 20, 4);
        return;
    }
}
