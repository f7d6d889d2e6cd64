using System;

internal class RectanglePacket : PacketBase
{
    internal void SetRectangle(ChangeEntry entry)
    {
        Array.Copy(BitConverter.GetBytes(
            entry.ika), 0, ftp, 0, 2);
        Array.Copy(BitConverter.GetBytes(
            entry.ikb), 0, ftp, 2, 2);
        Array.Copy(BitConverter.GetBytes(entry.ike),
            0, ftp, 4, 2);
        Array.Copy(BitConverter.GetBytes(entry.ikc), 0,
            ftp, 6, 2);
        Array.Copy(BitConverter.GetBytes(
            (ushort)entry.ikd), 0, ftp, 8, 2);
    }
    internal RectanglePacket()
    {
        ftx(4192);
        ftt((short)10);
        ftp = new byte[10];
    }
}
