/*
 * Blend returns the Euclidean length of (x, y, z), e.g. (1, 2, 2) gives 3.
 */
using System;
using System.Drawing.Imaging;

internal class VectorMath : IBlend 
{
    #region Methods...


    public double Blend(double x, double y, double z) 
    {
        return (System.Math.Sqrt((x * x) + (y * y) + (z * z)));
    }
    #endregion
}
