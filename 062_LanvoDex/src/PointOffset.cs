/// <summary>
/// An immutable pair of X and Y offsets fixed at construction. DrawingContext.AddPoint turns one
/// into a Vector2 in the glyph's contours.
/// </summary>
internal class PointOffset : Coordinate2
{
    private double offsetX;
    private double offsetY;

    public PointOffset(double offsetX, double offsetY)
    {
        this.offsetX = offsetX;
        this.offsetY = offsetY;
    }

    public double OffsetX
    {
        get
        {
            return offsetX;
        }
    }

    public double OffsetY
    {
        get
        {
            return offsetY;
        }
    }
}
