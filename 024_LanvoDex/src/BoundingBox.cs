/// <summary>
/// Holds a rectangle as four public edge coordinates; the parameterless constructor sets every edge
/// to zero.
/// </summary>
class BoundingBox
{
    public double Left;
    public double Bottom;
    public double Right;
    public double Top;

    public BoundingBox()
    {
        Left = 0;
        Bottom = 0;
        Right = 0;
        Top = 0;
    }

    /// <summary>
    /// Takes edges in left, bottom, right, top order and stores them without checking their order.
    /// </summary>
    public BoundingBox(double left, double bottom, double right, double top)
    {
        Left = left;
        Bottom = bottom;
        Right = right;
        Top = top;
    }
}
