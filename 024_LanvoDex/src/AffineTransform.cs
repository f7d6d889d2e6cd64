/*
 * Stores one double and returns it unchanged as Degrees, while Radians and Gradians pass it
 * through UnitConverter. FromDegrees wraps the value with Normalize, but FromRadians only converts
 * it. Equality compares the stored double exactly.
 */
using System;

internal class AffineTransform
{
	private double value;

	public AffineTransform()
	{
		value = 0.0;
	}

	public AffineTransform(double initialValue)
	{
		value = initialValue;
	}

	public double Degrees
	{
		get
		{
			return value;
		}
	}

	public double Radians
	{
		get
		{
			return UnitConverter.SixtyThousandthsToDegrees(Degrees);
		}
	}

	public double Gradians
	{
		get
		{
			return UnitConverter.AngleUnitsToDegrees(Degrees);
		}
	}

	public static AffineTransform FromDegrees(double angle)
	{
		AffineTransform transform = new AffineTransform(angle);
		transform.Normalize();
		return transform;
	}

	public static AffineTransform FromRadians(double angle)
	{
		return new AffineTransform(UnitConverter.DegreesToAngleUnits(angle));
	}

	public bool IsEqualTo(AffineTransform other)
	{
		if (ReferenceEquals(null, other))
		{
			return false;
		}
		if (ReferenceEquals(this, other))
		{
			return true;
		}
		return other.value.Equals(value);
	}

	public override bool Equals(object obj)
	{
		if (ReferenceEquals(null, obj))
		{
			return false;
		}
		if (ReferenceEquals(this, obj))
		{
			return true;
		}
		// The type must match exactly, so an instance of a derived type never equals an
		// AffineTransform.
		if (obj.GetType() != typeof(AffineTransform))
		{
			return false;
		}
		return IsEqualTo((AffineTransform)obj);
	}

	public override int GetHashCode()
	{
		return value.GetHashCode();
	}

	private void Normalize()
	{
		double fullTurn = UnitConverter.DegreesToAngleUnits(360.0);
		// With F = DegreesToAngleUnits(360), -1.5F becomes -0.5F after %, then 0.5F after adding
		// F. A value of exactly F stays F, because only larger magnitudes are reduced.
		if (Math.Abs(value) > fullTurn)
		{
			value %= fullTurn;
		}
		while (value < 0.0)
		{
			value += fullTurn;
		}
	}
}
