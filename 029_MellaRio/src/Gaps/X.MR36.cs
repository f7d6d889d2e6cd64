// Type names the callers use for classes held under another name (session 21, MR36).
// CellValue4 = ElementRecord: the chart line record (ECMA-376 a:ln, MS-XLS LineFormat: colour, transparency, width, dash,
// visible/automatic), made per element with (chart, owner) and copied from a twin; the CellFormat.2/ShapeFormat.2/
// SessionContext/SheetXmlWriter2.x files render it over SheetModel, ElementRecord over SheetContext (the same chart class).
global using CellValue4 = global::ElementRecord;

// The copy under the name most of its callers use (ChartElementFormat, ChartItem, ControlHost, ViewState2, ShapeFormat.2,
// SessionContext, CellFormat.2); ElementRecord.cs declares it as SetCellType(ElementRecord).
internal partial class ElementRecord
{
	internal void CopyFrom(ElementRecord source)
	{
		SetCellType(source);
	}
}
