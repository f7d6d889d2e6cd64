/*
 * Stores a rectangle by its four edges and derives width, height, location and size from them. It
 * converts to and from System.Drawing rectangles. For example, Left 10 and Right 50 give Width 40.
 * Reversed edges give negative sizes.
 */
using System.Drawing;
using LanvoDex.Actions;
#pragma warning disable
internal struct EmfGeometry
{
	public int Left, Top, Right, Bottom;
	public EmfGeometry(int left, int top, int right, int bottom)
	{
		Left = left;
		Top = top;
		Right = right;
		Bottom = bottom;
	}
	public int Width()
	{
		return Right - Left;
	}
	public int Height()
	{
		return Bottom - Top;
	}
	public Point Location()
	{
		return new Point(Left, Top);
	}
	public System.Drawing.Size Size()
	{
		return new System.Drawing.Size(Width(), Height());
	}
	public override string ToString()
	{
		var key = 0;
		// Formats Location and Size as the two arguments of the format string that
		// PdfNamedAction.b returns.
		return string.Format(PdfNamedAction.b("", key), Location(), Size());
	}
	public static Rectangle ToRectangle(EmfGeometry geometry) => Rectangle.FromLTRB(geometry.Left, geometry.Top, geometry.Right, geometry.Bottom);
	public static RectangleF ToRectangleF(EmfGeometry geometry) => RectangleF.FromLTRB(geometry.Left, geometry.Top, geometry.Right, geometry.Bottom);
	public static System.Drawing.Size SizeOf(EmfGeometry geometry) => new System.Drawing.Size(geometry.Right - geometry.Left, geometry.Bottom - geometry.Top);
	/// <summary>
	/// Rectangle.Right and Bottom are X plus Width and Y plus Height, so converting with
	/// ToRectangle and back keeps all four edges.
	/// </summary>
	public static EmfGeometry FromRectangle(Rectangle rectangle) => new EmfGeometry { Left = rectangle.Left, Right = rectangle.Right, Top = rectangle.Top, Bottom = rectangle.Bottom };
}
