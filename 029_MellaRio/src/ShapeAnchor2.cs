/// <summary>
/// Holds four corner points; the empty constructor leaves each at Point.Empty.
/// </summary>
internal class ShapeAnchor2
{
	internal System.Drawing.Point TopLeft;
	internal System.Drawing.Point TopRight;
	internal System.Drawing.Point BottomLeft;
	internal System.Drawing.Point BottomRight;
	public ShapeAnchor2()
	{
	}
}
