/*
 * Scales a value by the cosine of an angle converted by UnitConverter.
 */
using System;

internal class CosineScaler : MathBase
{
    public double Apply(double value, double angle)
    {
        angle = UnitConverter.DegreesFromAngleUnits(angle);
        return value * Math.Cos(angle);
    }
}
