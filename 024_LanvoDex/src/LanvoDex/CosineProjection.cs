/*
 * Scales a length by the cosine of the angle that point (x, y) makes with the x-axis.
 */
using System;
namespace LanvoDex
{
    class CosineProjection : sprᤍ
    {
        public double ᜀ(double length, double x, double y)
        {
            return length * Math.Cos(Math.Atan2(y, x));
        }
    }
}
