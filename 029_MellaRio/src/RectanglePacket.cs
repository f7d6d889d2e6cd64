/*
 * Packet tagged 4192 with a fixed 10-byte payload. SetRectangle writes five 2-byte values from a
 * change entry in machine byte order.
 */
using System;

internal class RectanglePacket : PacketBase
{
    /// <summary>
    /// Needs the 10-byte array the constructor allocates.
    /// </summary>
    internal void SetRectangle(ChangeEntry entry)
    {
        Array.Copy(BitConverter.GetBytes(
            entry.ika), 0, data, 0, 2);
        Array.Copy(BitConverter.GetBytes(
            entry.ikb), 0, data, 2, 2);
        Array.Copy(BitConverter.GetBytes(entry.ike),
            0, data, 4, 2);
        Array.Copy(BitConverter.GetBytes(entry.ikc), 0,
            data, 6, 2);
        Array.Copy(BitConverter.GetBytes(
            (ushort)entry.ikd), 0, data, 8, 2);
    }
    internal RectanglePacket()
    {
        Tag(4192);
        Size((short)10);
        data = new byte[10];
    }
}
