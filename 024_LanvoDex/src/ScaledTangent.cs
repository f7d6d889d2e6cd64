/*
 * Multiplies a length by the tangent of an angle converted from sixty-thousandths units.
 */
using System;

internal class ScaledTangent : IBinaryOperator
{
    public double __n5feceb66ffc86f38d952786c(double length, double angle)
    {
        angle = UnitConverter.SixtyThousandthsToDegrees(angle);

        return length * Math.Tan(angle);
    }
}
