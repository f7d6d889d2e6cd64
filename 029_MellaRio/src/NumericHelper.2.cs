using System;

internal class NumericHelper
{
    public static double Truncate(double value)
    {
        return Math.Truncate(value);
    }
}
