using System;

internal class ImageDataPacket : PacketBase
{
    internal ImageDataPacket()
    {
        ftx(1212);
    }
    internal void SetImageData(ArrayFormula formula)
    {
        byte[] data = formula.awmu();
        ftt((short)(data.Length + 8));
        ftp = new byte[fts()];
        CellRange5 range = formula.awms();
        Array.Copy(BitConverter.GetBytes(
            (ushort)range.afra), 0, ftp, 0, 2);
        Array.Copy(BitConverter.GetBytes(
            (ushort)range.lastColumn), 0, ftp, 2, 2);
        ftp[4] = (byte)range.afrc;
        ftp[5] = (byte)range.afrd;
        ftp[7] = (byte)((range.lastColumn - range.afra + 1) *
            (range.afrd - range.afrc  + 1));
        Array.Copy(data, 0, ftp, 8, data.Length);
    }
}
