/*
 * Holds a rectangle as a position and size in doubles, with fields laid out sequentially in
 * declaration order; the shared Empty value sits at the origin with zero width and height.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
internal struct Bounds2
{
    public static Bounds2 Empty;
    public double X;
    public double Y;
    public double Width;
    public double Height;
    /// <summary>
    /// Point form: the width and height start at zero.
    /// </summary>
    public Bounds2(double x, double y)
    {
        this.X = x;
        this.Y = y;
        this.Height = 0.0;
        this.Width = 0.0;
    }

    public Bounds2(double x, double y, double width, double height)
    {
        this.X = x;
        this.Y = y;
        this.Height = height;
        this.Width = width;
    }

    static Bounds2()
    {
        Empty = new Bounds2(0.0, 0.0);
    }
}
