/*
 * Blends three values into the Euclidean length of (x, y, z); for example, 3, 4, 0 gives 5.
 */
using System;

internal class EuclideanBlend : IBlend
{
    public double Blend(double x, double y, double z)
    {
        return Math.Sqrt(x * x + y * y + z * z);
    }
}
