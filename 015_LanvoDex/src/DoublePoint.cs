/// <summary>
/// Holds an x,y pair of doubles that no method changes after construction.
/// </summary>
class DoublePoint : sprᩖ
{
    private double x = 0d;
    private double y = 0d;
    public DoublePoint(double x, double y)
    {
        this.x = x;
        this.y = y;
    }
    public double X()
    {
        return x;
    }
    public double Y()
    {
        return y;
    }
}
