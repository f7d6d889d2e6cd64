namespace WelriTec.Fields.Shape
{
	/// <summary>
	/// What the horizontal position of a floating shape is measured from (the numbering of HorizontalOrigin).
	/// </summary>
	public enum RelativeHorizontalPosition
	{
		Margin = 0,
		Page = 1,
		Column = 2,
		Character = 3,
		LeftMargin = 4,
		RightMargin = 5,
		InsideMargin = 6,
		OutsideMargin = 7
	}
}
