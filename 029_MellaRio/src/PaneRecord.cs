using System;

internal class PaneRecord : PacketBase
{
    internal PaneRecord(ChartOptions options)
    {
        base.Tag(0x1019);
        base.Size(6);
        base.data = new byte[6];
        Array.Copy(BitConverter.GetBytes((ushort) options.Rotation()), 0, base.data, 0, 2);
        Array.Copy(BitConverter.GetBytes((ushort) options.DepthPercent()), 0, base.data, 2, 2);
        base.data[4] = 2;
        if (options.Reversed())
        {
            base.data[4] = (byte)(base.data[4] | 1);
        }
        if (!options.ShowLabels())
        {
            base.data[4] = (byte)(base.data[4] & 0xfd);
        }
    }
}
