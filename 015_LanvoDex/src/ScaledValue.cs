/*
 * Holds a number stored multiplied by 100000; Raw gives the stored figure and Value gives the real
 * one. FromValue(0.5) stores 50000.
 */
using System;

internal class ScaledValue
{
    private const double Factor = 100000d;
    private readonly double mA;

    public ScaledValue()
    {
    }

    public ScaledValue(double A_0)
    {
        mA = A_0;
    }

    public double Raw
    {
        get { return mA; }
    }

    public double Value
    {
        get { return mA / 100000.0; }
    }

    public static ScaledValue FromValue(double A_0)
    {
        return new ScaledValue(A_0 * 100000.0);
    }

    public bool Equals(ScaledValue A_0)
    {
        if (ReferenceEquals(null, A_0))
            return false;
        if (ReferenceEquals(this, A_0))
            return true;
        // The comparison uses the stored double's Equals, so NaN counts as equal to NaN here.
        return A_0.mA.Equals(mA);
    }

    public override bool Equals(object A_0)
    {
        if (ReferenceEquals(null, A_0))
            return false;
        if (ReferenceEquals(this, A_0))
            return true;
        // This exact type test means an instance of a derived type is never equal to a ScaledValue
        // through this override.
        if (A_0.GetType() != typeof(ScaledValue))
            return false;
        return Equals((ScaledValue) A_0);
    }

    public override int GetHashCode()
    {
        return mA.GetHashCode();
    }
}
