// Written from its callers: the borders the cell painter drew for a cell (spr_.7 sets width and flag per side; the background fill and the cell bounds of the next cell and the cell below read them, WT45 S21).
internal partial class CellLayout
{
	private float drawnLeftBorderWidth;

	private bool hasDrawnLeftBorder;

	private float drawnTopBorderWidth;

	private bool hasDrawnTopBorder;

	private float drawnRightBorderWidth;

	private bool hasDrawnRightBorder;

	private float drawnBottomBorderWidth;

	private bool hasDrawnBottomBorder;

	internal void SetLeftBorderWidth(float value)
	{
		drawnLeftBorderWidth = value;
	}

	internal void SetHasLeftBorder(bool value)
	{
		hasDrawnLeftBorder = value;
	}

	internal void SetTopBorderWidth(float value)
	{
		drawnTopBorderWidth = value;
	}

	internal void SetHasTopBorder(bool value)
	{
		hasDrawnTopBorder = value;
	}

	internal void SetRightBorderWidth(float value)
	{
		drawnRightBorderWidth = value;
	}

	internal void SetHasRightBorder(bool value)
	{
		hasDrawnRightBorder = value;
	}

	internal void SetBottomBorderWidth(float value)
	{
		drawnBottomBorderWidth = value;
	}

	internal void SetHasBottomBorder(bool value)
	{
		hasDrawnBottomBorder = value;
	}

	internal bool HasRightBorder()
	{
		return hasDrawnRightBorder;
	}

	internal float GetRightBorderWidth()
	{
		return drawnRightBorderWidth;
	}

	internal bool HasBottomBorder()
	{
		return hasDrawnBottomBorder;
	}

	internal float GetBottomBorderWidth()
	{
		return drawnBottomBorderWidth;
	}
}
