/*
 * Takes the angle of (x, y) from Math.Atan2, in radians from -π to π, and converts it through
 * AngleUtil.ToDegrees.
 */
using System;

internal class AngleCalculator : Calculator
{
    public double Calculate(double x, double y)
    {
        double radians = Math.Atan2(y, x);
        return AngleUtil.ToDegrees(radians);
    }
}
