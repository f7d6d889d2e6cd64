/*
 * Wraps a single double, read back by Degrees, that Sine and Cosine hand to UnitConverter;
 * CreateNormalized shifts it into a non-negative range first, and equality and hashing compare the
 * stored double exactly.
 */
using System;

internal class Angle
{
	private double degrees;

	public Angle()
	{
		degrees = 0.0;
	}

	public Angle(double value)
	{
		degrees = value;
	}

	public double Degrees()
	{
		return degrees;
	}

	public double Sine()
	{
		return UnitConverter.Sin(Degrees());
	}

	public double Cosine()
	{
		return UnitConverter.Cos(Degrees());
	}

	public static Angle CreateNormalized(double value)
	{
		Angle angle = new Angle(value);
		angle.Normalize();
		return angle;
	}

	public static Angle FromRadians(double radians)
	{
		return new Angle(UnitConverter.ConvertAngle(radians));
	}

	public bool EqualsAngle(Angle other)
	{
		if (object.ReferenceEquals(null, other))
		{
			return false;
		}
		if (object.ReferenceEquals(this, other))
		{
			return true;
		}
		return other.degrees.Equals(degrees);
	}

	public override bool Equals(object obj)
	{
		if (object.ReferenceEquals(null, obj))
		{
			return false;
		}
		if (object.ReferenceEquals(this, obj))
		{
			return true;
		}
		if (obj.GetType() != typeof(Angle))
		{
			return false;
		}
		return EqualsAngle((Angle)obj);
	}

	public override int GetHashCode()
	{
		return degrees.GetHashCode();
	}

	/// <summary>
	/// The remainder is taken only when the magnitude exceeds one full turn, so a value of exactly
	/// one turn is kept; a negative result then gains one turn, so -30 becomes one turn minus 30.
	/// </summary>
	private void Normalize()
	{
		double fullTurn = UnitConverter.ConvertAngle(360.0);
		if (Math.Abs(degrees) > fullTurn)
		{
			degrees %= fullTurn;
		}
		if (degrees < 0.0)
		{
			degrees += fullTurn;
		}
	}
}
