/*
 * Mutable value pair of single-precision X and Y coordinates.
 */
using System.Drawing.Imaging;

internal struct FloatPoint
{
    public float X;
    public float Y;

    public FloatPoint(float x, float y)
    {
        this.X = x;
        this.Y = y;
    }
}
