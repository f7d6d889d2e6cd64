/// <summary>
/// Two double coordinates set once by the constructor and exposed read-only.
/// </summary>
internal class Vector2D : CoordinateBase
{
    private double x;
    private double y;

    public Vector2D(double xcd, double x126)
    {
        x = xcd;
        y = x126;
    }
    public double X
    {
        get { return x; }
    }
    public double Y
    {
        get { return y; }
    }
}
