/*
 * Holds an X and Y float pair, stored in declaration order.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
internal struct FloatPoint
{
    public float X;
    public float Y;

    public FloatPoint(float x, float y)
    {
        X = x;
        Y = y;
    }
}
