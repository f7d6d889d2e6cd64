/*
 * A 16-bit point converted to and from System.Drawing points.
 */
#region Using directives

using System.Drawing;

#endregion

internal partial struct ShortPoint
{
	public short X;
	public short Y;

	public ShortPoint(short x, short y)
	{
		X = x;
		Y = y;
	}

	public static Point ToPoint(ShortPoint point)
	{
		return new Point(point.X, point.Y);
	}

	public static PointF ToPointF(ShortPoint point)
	{
		return new PointF(point.X, point.Y);
	}

	/// <summary>
	/// In an unchecked context the cast keeps only the low 16 bits, so 40000 becomes -25536.
	/// </summary>
	public static ShortPoint FromPoint(Point point)
	{
		return new ShortPoint((short)point.X, (short)point.Y);
	}

	/// <summary>
	/// The float-to-short cast truncates toward zero, so 2.7 gives 2 and -2.7 gives -2.
	/// </summary>
	public static ShortPoint FromPointF(PointF point)
	{
		return new ShortPoint((short)point.X, (short)point.Y);
	}
}
