/*
 * Stores a number as a raw double that is the real value multiplied by 100000. Value divides the
 * raw value by that factor and FromValue multiplies by it, so FromValue(1.5).RawValue is 150000
 * and its Value is 1.5 again. Equality and hashing use only the raw double.
 */
using System;

internal class FixedPointValue
{
    private const double Scale = 100000d;

    private readonly double rawValue;

    /// <summary>
    /// The parameterless constructor leaves rawValue at 0, so Value is 0.
    /// </summary>
    public FixedPointValue()
    {
    }

    public FixedPointValue(double emu)
    {
        this.rawValue = emu;
    }

    public double RawValue
    {
        get
        {
            return this.rawValue;
        }
    }

    public double Value
    {
        get
        {
            return this.rawValue/100000d;
        }
    }

    public static FixedPointValue FromValue(double dbPoints)
    {
        return new FixedPointValue(dbPoints*100000d);
    }

    /// <summary>
    /// Compares the raw doubles with double.Equals, so two NaN raw values count as equal, unlike
    /// the == operator on doubles.
    /// </summary>
    public bool Equals(FixedPointValue other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (ReferenceEquals(null, other))
            return false;
        return other.rawValue.Equals(this.rawValue);
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        if (ReferenceEquals(null, obj))
            return false;
        // The exact type check means an instance of a derived type never equals a FixedPointValue.
        if (obj.GetType() != typeof (FixedPointValue))
            return false;
        return this.Equals((FixedPointValue) obj);
    }

    public override int GetHashCode()
    {
        return this.rawValue.GetHashCode();
    }
}
