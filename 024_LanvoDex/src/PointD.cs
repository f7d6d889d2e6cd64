/*
 * Represents a mutable double point that compares by value, with a hash derived from the same X
 * and Y that Equals checks. MinValue is one shared point at double.MinValue on both axes, built by
 * the static constructor.
 */
using System;

internal class PointD
{
	private double x;

	private double y;

	public static PointD MinValue;

	public double GetX()
	{
		return x;
	}

	public void SetX(double value)
	{
		x = value;
	}

	public double GetY()
	{
		return y;
	}

	public void SetY(double value)
	{
		y = value;
	}

	public PointD(double x, double y)
	{
		SetX(x);
		SetY(y);
	}

	public override bool Equals(object obj)
	{
		PointD other = obj as PointD;
		// A null or non-PointD argument goes to object.Equals, which returns false here since the
		// references differ.
		if (other == null)
		{
			return base.Equals(obj);
		}
		// Double comparison means a NaN coordinate makes a point unequal even to itself.
		if (other.GetX() != GetX())
		{
			return false;
		}
		return other.GetY() == GetY();
	}

	public int GetHashCode8()
	{
		int num = 7;
		return string.Format("" + num, GetX(), GetY()).GetHashCode();
	}

	public override int GetHashCode()
	{
		return GetHashCode8();
	}

	static PointD()
	{
		MinValue = new PointD(double.MinValue, double.MinValue);
	}
}
