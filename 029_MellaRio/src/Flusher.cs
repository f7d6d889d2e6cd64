// Written from its caller (SpreadsheetRecordWriter.WriteChartDetails, a data format's pie explosion): the chart
// PIEFORMAT record (0x100B), the slice distance from the centre in % of the radius (ZoomState level), which the chart reader
// reads back into ViewState2.GetZoom() (Resources1436.bin.cs, record 4107).
using System;

internal class Flusher : PacketBase
{
    internal Flusher()
    {
        Tag(4107);
        Size(2);
        data = new byte[2];
    }

    internal void Load(ZoomState zoom)
    {
        Array.Copy(BitConverter.GetBytes((ushort)zoom.GetLevel()), 0, data, 0, 2);
    }
}
