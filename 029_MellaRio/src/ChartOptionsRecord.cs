// Written from its caller (SpreadsheetRecordWriter.WriteOptions, the radar chart groups): the chart RADAR record
// (0x103E), the reverse of SpreadsheetRecordReader.ProcessTwoFlagRecord ProcessTwoFlagsRecord (bit 1 Shadow, bit 2 Reversed), laid out as its
// sibling FormatRecord6 (RADARAREA) and FlagsRecord2.2.
internal class ChartOptionsRecord : PacketBase
{
    internal ChartOptionsRecord(ChartOptions options)
    {
        Tag(4158);
        Size(4);
        data = new byte[4];
        if (options.Shadow())
        {
            data[0] = 1;
        }
        if (options.Reversed())
        {
            data[0] |= 2;
        }
        data[2] = 18;
    }
}
