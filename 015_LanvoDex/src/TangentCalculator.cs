/*
 * Multiplies a value by the tangent of an angle first converted by UnitConverter.ahnr.
 */
using System;

internal class TangentCalculator : BinaryFunction
{
    public double __n5feceb66ffc86f38d952786c(double value, double angle)
    {
        angle = UnitConverter.ahnr(angle);
        return value * Math.Tan(angle);
    }
}
