/// <summary>
/// Holds the four named corner points of a shape as System.Drawing.Point values.
/// </summary>
internal class ShapeCorners
{
	internal System.Drawing.Point TopLeft;

	internal System.Drawing.Point TopRight;

	internal System.Drawing.Point BottomLeft;

	internal System.Drawing.Point BottomRight;
}
