/*
 * A fixed-point number stored as a raw double equal to the real value times 100000. FromValue
 * scales up, Value scales down, and equality and hashing compare only the raw double.
 */
using System;

internal class FixedDecimal
{
	public FixedDecimal()
	{
	}

	public FixedDecimal(double rawValue)
	{
		this.rawValue = rawValue;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double RawValue()
	{
		return rawValue;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double Value()
	{
		return rawValue / Scale;
	}

	public static FixedDecimal FromValue(double value)
	{
		// Example: FromValue(1.5) stores 150000, and Value() returns 1.5.
		return new FixedDecimal(value * Scale);
	}

	public bool Equals(FixedDecimal other)
	{
		if (ReferenceEquals(null, other))
		{
			return false;
		}
		if (ReferenceEquals(this, other))
		{
			return true;
		}
		return other.rawValue.Equals(rawValue);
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
		// An exact type match is required, so an instance of a subclass never equals a
		// FixedDecimal.
		if (obj.GetType() != typeof(FixedDecimal))
		{
			return false;
		}
		return Equals((FixedDecimal)obj);
	}

	public override int GetHashCode()
	{
		return rawValue.GetHashCode();
	}

	private const double Scale = 100000.0;

	private readonly double rawValue;
}
