// Written from its callers (session 29, MR219): the chart the chart-part halves of SheetXmlWriter2 (.2-.6, .9, _4) write
// (series list Cells, chart groups Styles, axes, plot area). The A code named it workbook, the name of SheetXmlWriter2.cs's
// own Workbook2 field (the custom-properties writer); the chart is SheetModel (Worksheet2.2.cs). The constructor that set it
// stands in no file (the B rendering's is SheetXmlWriter2.11, out).
internal partial class SheetXmlWriter2
{
	private SheetModel chart;
}
