namespace Spire.Layouting
{
	/// <summary>
	/// What the automatic table layout bases the column widths on.
	/// </summary>
	internal enum AdjustType
	{
		AdjustBasedOnCellWidth = 0,
		AdjustBasedOnTextWidth = 1,
		AdjustBasedOnMaxCellWidth = 2,
		AdjustBasedOnEmptyCol = 3
	}
}
