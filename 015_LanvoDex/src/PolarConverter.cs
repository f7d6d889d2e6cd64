using System;

/// <summary>
///     Projects a length onto the vertical axis along the direction of a vector.
/// </summary>
internal class PolarConverter : IBlend
{
    public double Blend(double length, double x, double y)
    {
        return length * Math.Sin(Math.Atan2(y, x));
    }

    public PolarConverter()
    {
    }
}
