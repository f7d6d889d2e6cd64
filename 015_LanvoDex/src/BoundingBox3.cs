/// <summary>
/// Mutable rectangle that holds left, bottom, right and top edges as doubles; the parameterless
/// constructor sets all four to zero.
/// </summary>
internal class BoundingBox3
{
    public double Left;
    public double Bottom;
    public double Right;
    public double Top;
    public BoundingBox3()
    {
        Left = 0.0;
        Bottom = 0.0;
        Right = 0.0;
        Top = 0.0;
    }
    public BoundingBox3(double left, double bottom, double right, double top)
    {
        Left = left;
        Bottom = bottom;
        Right = right;
        Top = top;
    }
}
