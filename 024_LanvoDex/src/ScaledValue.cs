/*
 * Holds a raw double scaled by 1e5, where FromValue multiplies by the factor and Value divides it
 * back out. Equality and hashing use only the raw double. Equals(object) also needs the exact
 * ScaledValue type.
 */
using System;

internal class ScaledValue
{
    private const double EMU = 1.0e5;
    private readonly double value;

    /// <summary>
    /// Leaves the raw value at zero.
    /// </summary>
    public ScaledValue()
    {
    }

    public ScaledValue(Double emu)
    {
        value = emu;
    }

    public double RawValue
    {
        get { return value; }
    }

    public double Value
    {
        get { return value / EMU; }
    }

    /// <summary>
    /// For example, FromValue(2.5) stores 250000 and Value returns 2.5.
    /// </summary>
    public static ScaledValue FromValue(double point)
    {
        return new ScaledValue(point * EMU);
    }

    public bool Equals(ScaledValue a)
    {
        if (ReferenceEquals(null, a))
        {
            return false;
        }
        return ReferenceEquals(this, a) || a.value.Equals(value);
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
        return obj.GetType() == typeof(ScaledValue)
            && Equals((ScaledValue)obj);
    }

    public override int GetHashCode()
    {
        return value.GetHashCode();
    }
}
