/*
 * Holds a number as a double multiplied by 100000. For example, FromDouble(1.5) stores 150000,
 * Value() returns 1.5, and RawValue() returns the stored 150000.
 */
using System;


internal class FixedDecimal
{
    private const double ScaleFactor = 100000d;
    private readonly double rawValue;
    public FixedDecimal() {
    }

	public FixedDecimal(double rawValue)
	{
		this.rawValue = rawValue;
    }
	
    public double RawValue()
    {
		return this.rawValue;
    }

    public double Value()
    {
        return this.rawValue / 100000d;
    }

	public static FixedDecimal FromDouble(double value)
	{
        return new FixedDecimal(value * 100000d);
    }

	public bool Equals(FixedDecimal other)
	{
        if (object.ReferenceEquals(null, other)) {
            return false;
        }
        if (object.ReferenceEquals(this, other))
        {
            return true;
        }
        // Equality and the hash code both use the raw double, so two instances are equal exactly
        // when their stored figures are equal.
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
        // Because the type must match exactly, an instance of any subclass is never equal to a
        // FixedDecimal.
        if (obj.GetType() != typeof(FixedDecimal))
        {
            return false;
        }
        return this.Equals((FixedDecimal)obj);
    }

    public override int GetHashCode() {
        return this.rawValue.GetHashCode();
    }
}
