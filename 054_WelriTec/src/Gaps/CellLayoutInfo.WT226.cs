// Written from its callers (TableLayoutEngine.10.2 LayoutRowCells sets the cell's content left: cell left plus margin and padding)
// for WT226 (session 28): the setter beside GetContentLeft (Gaps/CellLayoutInfo.WT40.cs).
internal partial class CellLayoutInfo
{
	internal void SetContentLeft(float value)
	{
		contentLeft = value;
	}
}
