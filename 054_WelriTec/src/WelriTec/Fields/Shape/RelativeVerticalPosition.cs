namespace WelriTec.Fields.Shape
{
	/// <summary>
	/// What the vertical position of a floating shape is measured from (the numbering of VerticalOrigin).
	/// </summary>
	public enum RelativeVerticalPosition
	{
		Margin = 0,
		Page = 1,
		Paragraph = 2,
		Line = 3,
		TopMargin = 4,
		BottomMargin = 5,
		InsideMargin = 6,
		OutsideMargin = 7
	}
}
