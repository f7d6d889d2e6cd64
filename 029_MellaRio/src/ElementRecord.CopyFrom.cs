// Type names the callers use for classes held under another name.

// The copy under the name most of its callers use (ChartElementFormat, ChartItem, ControlHost, ViewState2, ShapeFormat.2,
// SessionContext, CellFormat.2); ElementRecord.cs declares it as SetCellType(ElementRecord).
internal partial class ElementRecord
{
	internal void CopyFrom(ElementRecord source)
	{
		SetCellType(source);
	}
}
