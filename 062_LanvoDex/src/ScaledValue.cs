/*
 * Stores a number multiplied by 100000 and reads it back divided by the same factor, comparing and
 * hashing by the stored raw value.
 */
using System;
internal class ScaledValue
{
	private const double ScaleFactor = 100000.0;

	private readonly double rawValue;

	public ScaledValue()
	{
	}

	public ScaledValue(double A_0)
	{
		this.rawValue = A_0;
	}

	public double RawValue()
	{
		return this.rawValue;
	}

	public double Value()
	{
		return this.rawValue / 100000.0;
	}

	/// <summary>
	/// FromValue(0.25) stores 25000, and Value() returns 0.25 again.
	/// </summary>
	public static ScaledValue FromValue(double value)
	{
		return new ScaledValue(value * 100000.0);
	}

	public bool Equals(ScaledValue other)
	{
		if (object.ReferenceEquals(this, other))
		{
			return true;
		}
		if (object.ReferenceEquals(null, other))
		{
			return false;
		}
		// double.Equals treats NaN as equal to NaN, which matches GetHashCode.
		return other.rawValue.Equals(this.rawValue);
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
		// Requires an exact type match, so a subclass instance never equals a ScaledValue here.
		if (obj.GetType() != typeof(ScaledValue))
		{
			return false;
		}
		return this.Equals((ScaledValue)obj);
	}

	public override int GetHashCode()
	{
		return this.rawValue.GetHashCode();
	}
}
