/*
 * Wraps a single double as an angle. FromDegrees stores and normalizes it, FromRadians converts
 * through UnitConverter without normalizing, and Radians and Sine convert the stored value on
 * every read. Equality and hashing use only the stored double.
 */
using System;

internal class Angle
{
	private double angle;

	public Angle()
	{
		angle = 0.0;
	}

	public Angle(double angle)
	{
		this.angle = angle;
	}

	public double Degrees
	{
		get { return angle; }
	}

	public double Radians
	{
		get { return UnitConverter.DegreesFromAngleUnits(Degrees); }
	}

	public double Sine
	{
		get { return UnitConverter.AngleUnitsToDegreesExact(Degrees); }
	}

	public static Angle FromDegrees(double degrees)
	{
		Angle result = new Angle(degrees);
		result.Normalize();
		return result;
	}

	public static Angle FromRadians(double radians)
	{
		return new Angle(UnitConverter.DegreesToAngleUnitsExact(radians));
	}

	public bool Equals(Angle other)
	{
		if (object.ReferenceEquals(null, other))
		{
			return false;
		}
		if (object.ReferenceEquals(this, other))
		{
			return true;
		}
		return other.angle.Equals(angle);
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
		// The exact type check means an instance of a derived class never equals an Angle.
		if (obj.GetType() != typeof(Angle))
		{
			return false;
		}
		return Equals((Angle)obj);
	}

	public override int GetHashCode()
	{
		return angle.GetHashCode();
	}

	/// <summary>
	/// Brings the value into the range from zero up to one full turn F; exactly F stays unchanged,
	/// and minus 1.5F becomes minus 0.5F after the remainder, then 0.5F after one addition.
	/// </summary>
	private void Normalize()
	{
		double fullTurn = UnitConverter.DegreesToAngleUnitsExact(360.0);
		if (Math.Abs(angle) > fullTurn)
		{
			angle %= fullTurn;
		}
		while (angle < 0.0)
		{
			angle += fullTurn;
		}
	}
}
