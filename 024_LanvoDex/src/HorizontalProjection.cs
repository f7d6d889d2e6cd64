/*
 * Projects a length onto the x axis along direction (x, y).
 */
using System;

internal class HorizontalProjection : IProjection
{
    public double Project(double length, double x, double y)
    {
        return length * Math.Cos(Math.Atan2(y, x));
    }
}
