/*
 * Rounds toward zero, so -2.7 gives -2 and 2.7 gives 2.
 */
using System;

internal partial class NumericHelper
{
    public static double Truncate(double value)
    {
        return Math.Truncate(value);
    }
}
