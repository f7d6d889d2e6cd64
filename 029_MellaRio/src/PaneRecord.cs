using System;

// The chart PIE record (0x1019: angle of the first slice, doughnut hole %, flags), which the chart writer writes for the pie
// and doughnut groups; named PieFormatRecord, as the name PaneRecord belongs to the global record of MellaRio.Wpf.11.2.cs.
internal class PieFormatRecord : PacketBase
{
    internal PieFormatRecord(ChartOptions options)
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
