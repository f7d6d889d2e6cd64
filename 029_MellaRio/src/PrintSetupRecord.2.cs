using System;

internal class PrintSetupRecord : PacketBase
{
    #region 构造函数
    
    internal PrintSetupRecord()
    {
        ftx((short)0x1027);
        ftt(6);
        ftp = new byte[6];
    }

    #endregion

    internal void SetDefaultFlags()
    {
        ftp[0] = 0x04;
        ftp[2] = 0x01;
        ftp[4] = 0xFF;
        ftp[5] = 0xFF;
    }

    internal void SetFirstByte(byte value)
    {
        ftp[0] = value;
    }

    internal void SetDimensions(byte kind, int width, int height)
    {
        ftp[0] = kind;
        Array.Copy(BitConverter.GetBytes((ushort)width), 0, ftp, 2, 2);
        Array.Copy(BitConverter.GetBytes((ushort)height), 0, ftp, 4, 2);
    }
}
