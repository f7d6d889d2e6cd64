// Written from its caller: the chart writer (SheetXmlWriter.WriteRecordContent WriteRecordContent) clears the two plot
// area bits of the sheet-properties flags byte (ptd(byte)/ptq(), MS-XLS ShtProps fManPlotArea 8 and fAlwaysAutoPlotArea
// 16, the pair it tests as ptq() & 24) when the plot area has no size, before it writes the layout.
internal partial class SheetContext
{
    internal void ptd(bool manualPlotArea, bool alwaysAutoPlotArea)
    {
        byte value = (byte)(Flags & 0xE7);
        if (manualPlotArea)
            value |= 8;
        if (alwaysAutoPlotArea)
            value |= 16;
        Flags = value;
    }
}
