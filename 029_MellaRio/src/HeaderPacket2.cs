// Written from its caller (SpreadsheetRecordWriter.WriteOptions, the bubble and scatter chart groups): the chart
// SCATTER record (0x101B), the reverse of SpreadsheetRecordReader.ProcessTwoFlagRecord ProcessFormatRecord: bubble size % at 0, size kind at 2
// (1 area, 2 width), flags at 4 (1 bubbles, 2 SizeWithWindow, 4 Reversed). The bubble groups are Kind12 and Kind13 (the
// chart kinds run in name order: area 0-5, bar 6-11, bubble 12-13, ..., radar 57-59, scatter 60-64).
using System;

internal class HeaderPacket2 : PacketBase
{
    internal HeaderPacket2(Session session, ChartOptions options)
    {
        Tag(4123);
        kind = session;
        Size(6);
        data = new byte[6];
        data[0] = 100;
        data[2] = 1;
        if (options.Kind() != FunctionId.Kind12 && options.Kind() != FunctionId.Kind13)
        {
            return;
        }
        Array.Copy(BitConverter.GetBytes((ushort)options.ScalePercent()), 0, data, 0, 2);
        if (options.LineFormat() == GradientDirection.SizeByWidth)
        {
            data[2] = 2;
        }
        data[4] = 1;
        if (options.SizeWithWindow())
        {
            data[4] |= 2;
        }
        if (options.Reversed())
        {
            data[4] |= 4;
        }
    }
}
