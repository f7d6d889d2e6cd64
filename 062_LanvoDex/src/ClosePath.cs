// The close item of an outline path: the start point of the subpath it closes, as OutlinePathBuilder.ExtractLastPoint
// (015 PathBuilder.cs) makes it from the last move (PointD) and appends it to the segment list. Its path writers read the
// point back as a LineSegment4(x, y): ContentWriter (015 Logger.cs) by First()/Second(), PathDrawer by StartPoint()/EndPoint().
internal class ClosePath : Coordinate2
{
    private double x;
    private double y;

    public ClosePath(double x, double y)
    {
        this.x = x;
        this.y = y;
    }

    public double First()
    {
        return x;
    }

    public double Second()
    {
        return y;
    }

    public double StartPoint()
    {
        return First();
    }

    public double EndPoint()
    {
        return Second();
    }
}
