// Written from its callers (EmptyMarker name tables, ShapeObject2/ShapeBase percent sizes, ShapeAttributes defaults 1988/1989) and MS-ODRAW sizerelh/sizerelv: what a shape's percent width and height are taken of.
namespace WelriTec.Fields.Shape
{
	/// <summary>
	/// What the percent width of a shape is measured against (MS-ODRAW sizerelh; the default is Page).
	/// </summary>
	public enum RelativeWidth
	{
		Margin = 0,
		Page = 1,
		LeftMargin = 2,
		RightMargin = 3,
		InsideMargin = 4,
		OutsideMargin = 5
	}

	/// <summary>
	/// What the percent height of a shape is measured against (MS-ODRAW sizerelv; the default is Page).
	/// </summary>
	public enum RelativeHeight
	{
		Margin = 0,
		Page = 1,
		TopMargin = 2,
		BottomMargin = 3,
		InsideMargin = 4,
		OutsideMargin = 5
	}
}
