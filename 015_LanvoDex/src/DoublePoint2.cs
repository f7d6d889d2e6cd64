/*
 * Mutable point with double coordinates, compared by exact X and Y values; the shared Minimum
 * instance holds double.MinValue in both coordinates.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering;

internal class DoublePoint2
{
	private double x;

	private double y;

	public static DoublePoint2 Minimum;

	public double X
	{
		get
		{
			return x;
		}
		set
		{
			x = value;
		}
	}

	public double Y
	{
		get
		{
			return y;
		}
		set
		{
			y = value;
		}
	}

	public DoublePoint2(double xValue, double yValue)
	{
		X = xValue;
		Y = yValue;
	}

	public override bool Equals(object obj)
	{
		DoublePoint2 other = obj as DoublePoint2;
		if (other == null)
		{
			// Any non-point, including null, falls back to object reference equality and so
			// compares false.
			return base.Equals(obj);
		}
		if (other.X != X)
		{
			return false;
		}
		return other.Y == Y;
	}

	public override int GetHashCode()
	{
		// Equal coordinates format to the same "X|Y" text, so equal points hash alike.
		return string.Format("{0}|{1}", X, Y).GetHashCode();
	}

	static DoublePoint2()
	{
		Minimum = new DoublePoint2(double.MinValue, double.MinValue);
	}
}
