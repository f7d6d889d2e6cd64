/*
 * Multiplies the first argument by the sine of the second, after converting the second with
 * Units.DegreesFromAngleUnits.
 */
using System;

internal class ScaledSineFunction : IBinaryOperation
{
    public double Apply(double A, double A_1)
    {
        A_1 = Units.DegreesFromAngleUnits(A_1);
        return A * Math.Sin(A_1);
    }
}
