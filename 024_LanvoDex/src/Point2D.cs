#pragma warning disable


/// <summary>
/// Represents a point given by two coordinates.
/// </summary>
internal class Point2D : Measurement
{
    private double _x;
    private double _y;

    /// <summary>
    /// Initializes a new instance of the <see cref="Point2D"/> class.
    /// </summary>
    public Point2D(double x, double y)
    {
        this._x = x;
        this._y = y;
    }

    /// <summary>
    /// Gets the first coordinate of the point.
    /// </summary>
    public double X
    {
        get { return this._x; }
    }

    /// <summary>
    /// Gets the second coordinate of the point.
    /// </summary>
    public double Y
    {
        get { return this._y; }
    }
}
