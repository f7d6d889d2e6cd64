// Written from its callers (TableLayoutEngine.ComputeTableWidth LayoutRowCells sets the cell's content left: cell left plus margin and padding):
// the setter beside GetContentLeft.
internal partial class CellLayoutInfo
{
	internal void SetContentLeft(float value)
	{
		contentLeft = value;
	}
}
