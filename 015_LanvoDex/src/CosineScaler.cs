using System;

internal class CosineScaler : MathBase
{
    public double Compute(double value, double angle)
    {
        angle = UnitConverter.DegreesFromAngleUnits(angle);
        return value * Math.Cos(angle);
    }
}
