/// <summary>
/// Stores two doubles fixed at construction, with no setters, and exposes them through GetX and
/// GetY.
/// </summary>
class CoordinatePair : RangeBase
{
    public CoordinatePair(double x, double y) : 
            base()
    {
        this.x = x;
        this.y = y;
    }
    
    public double GetX()
    {
        return x;
    }
    
    public double GetY()
    {
        return y;
    }

    private double x;
    private double y;
}
