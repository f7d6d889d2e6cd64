/*
 * Multiplies value by the tangent of angle, and Math.Tan treats the result of MathHelper.ahrd as
 * radians.
 */
using System;

internal class SlantMath : spr5155
{
    public double __n5feceb66ffc86f38d952786c(double value, double angle)
    {
        angle = MathHelper.ahrd(angle);
        return value * Math.Tan(angle);
    }
}
