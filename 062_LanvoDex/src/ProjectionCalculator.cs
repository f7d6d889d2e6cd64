/*
 * Scales one value by the cosine of an angle.
 */
using System;

internal class ProjectionCalculator : IBlend
{
    public double Blend(double A_0, double A_1, double A_2)
    {
        // For example, 10, 3, 4 gives 10 × 0.6 = 6.
        return A_0 * Math.Cos(Math.Atan2(A_2, A_1));
    }
}
