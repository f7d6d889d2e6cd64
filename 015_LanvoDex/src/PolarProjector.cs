/*
 * Scales radius by the cosine of the direction of (x, y); at (0, 0) Atan2 gives 0, so radius
 * returns unchanged.
 */
using System;
using System.Drawing.Drawing2D;

internal class PolarProjector : IBlend
{
    public double  Blend(double  radius, double  x, double  y)
    {
        return radius * Math.Cos(Math.Atan2(y, x));
    }
}
