using System;

internal class DataWriter : PacketBase
{
    /// <summary>
    /// 构造函数
    /// </summary>
    internal DataWriter()
    {
        ftx((short)0x0895);
    }

    internal void WriteFormat(RangeSelection selection, CellRange5 range)
    {
        byte sourceKind = default(byte);
        ftt(38);
        ftp = new byte[fts()];
        ftp[0] = 0x95;
        ftp[1] = 0x08;
        if (selection.IsLocked())
        {
           ftp[12] |= 0x01;
        }
        if (selection.Caption != null && selection.Caption != "")
        {
            ftp[12] |= 0x04;
        }
        if (selection.IsDirty())
        {
            ftp[12] |= 0x02;
        }
        if (selection.RawSource() is ElementNode)
            sourceKind = 2;
        ftp[12] |= (byte)(sourceKind << 3);
        Array.Copy(BitConverter.GetBytes(range.afra), 0, ftp, 14, 4);
        Array.Copy(BitConverter.GetBytes(range.lastColumn), 0, ftp, 18, 4);
        Array.Copy(BitConverter.GetBytes(range.afrc), 0, ftp, 22, 4);
        Array.Copy(BitConverter.GetBytes(range.afrd), 0, ftp, 26, 4);
        Array.Copy(BitConverter.GetBytes(selection.Entries().Count), 0, ftp, 30, 4);
    }
}
