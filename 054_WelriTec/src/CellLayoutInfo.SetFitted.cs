// Written from its callers (TableLayoutEngine.LayoutRowCells marks a cell taller than the space left as not fitted; twins
// TableCellLayout.3, 055 TableLayouter): the cell's fitted flag (TableLayouter.6 of another rendering reads it as
// IsFitted; nothing built reads it yet).
internal partial class CellLayoutInfo
{
	private bool isFitted;

	internal void SetFitted(bool value)
	{
		isFitted = value;
	}
}
