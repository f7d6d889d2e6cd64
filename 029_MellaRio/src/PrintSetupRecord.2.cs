/*
 * Builds a 6-byte record with tag 0x1027 whose setters overwrite individual bytes of the zeroed
 * buffer.
 */
using System;

internal class PrintSetupRecord : PacketBase
{
    #region 构造函数
    
    internal PrintSetupRecord()
    {
        Tag((short)0x1027);
        Size(6);
        data = new byte[6];
    }

    #endregion

    internal void SetDefaultFlags()
    {
        data[0] = 0x04;
        data[2] = 0x01;
        data[4] = 0xFF;
        data[5] = 0xFF;
    }

    internal void SetFirstByte(byte value)
    {
        data[0] = value;
    }

    internal void SetDimensions(byte kind, int width, int height)
    {
        data[0] = kind;
        // Width and height are cut to 16 bits, so 70000 is stored as 4464.
        Array.Copy(BitConverter.GetBytes((ushort)width), 0, data, 2, 2);
        Array.Copy(BitConverter.GetBytes((ushort)height), 0, data, 4, 2);
    }
}
