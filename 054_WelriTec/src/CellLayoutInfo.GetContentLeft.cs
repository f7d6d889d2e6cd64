// Written from its callers: the content origin (left, top) of a table cell's layout data, which the picture, text and border layouters read.
internal partial class CellLayoutInfo
{
	private float contentLeft;

	private float contentTop;

	/// <summary>
	/// The left edge of the cell's content (cell left plus margin and padding, as the cell layouters
	/// FloatingTableLayout.10 and TableLayoutEngine.ComputeTableWidth set it).
	/// </summary>
	internal float GetContentLeft()
	{
		return contentLeft;
	}

	/// <summary>
	/// The top edge of the cell's content; LayoutBlock.MoveChildren moves it to the block top on every pass.
	/// </summary>
	internal float GetContentTop()
	{
		return contentTop;
	}

	internal void SetContentTop(float value)
	{
		contentTop = value;
	}
}
