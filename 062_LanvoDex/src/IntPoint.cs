/*
 * An integer point that converts to and from System.Drawing points.
 */
#region Using directives

using System.Drawing;

#endregion

internal struct IntPoint
{
	public int X;
	public int Y;

	public IntPoint(int x, int y)
	{
		X = x;
		Y = y;
	}

	/// <summary>
	/// X takes the low 16 bits unsigned and Y the high bits signed, so 0x00030002 gives (2, 3).
	/// </summary>
	public IntPoint(int packed)
	{
		X = packed & 65535;
		Y = packed >> 16;
	}

	public static Point ToPoint(IntPoint point)
	{
		return new Point(point.X, point.Y);
	}

	public static PointF ToPointF(IntPoint point)
	{
		return new PointF(point.X, point.Y);
	}

	public static IntPoint FromPoint(Point point)
	{
		return new IntPoint(point.X, point.Y);
	}
}
