/*
 * Builds a 2-byte record with tag 0x0099 holding value * 256 + offset, rounded.
 */
using System;
using System.Text;

internal class SlotSummary : PacketBase
{ 
    #region 构造函数

    internal SlotSummary(double value, int offset)
    {
        Tag(0x0099);
        Size(2);
        
        #region 初始化字段
        
        data = new byte[2];
        
        // A zero or negative value leaves both bytes zero; value 1.25 with offset 0 gives
        // floor(320.5) = 320.
        if (value > 0.0)
        {
            ushort encoded = (ushort)Math.Floor(value * 256 + offset + 0.5);
            Array.Copy(BitConverter.GetBytes(encoded), data, 2);
        }

        #endregion
    }

    #endregion
}
