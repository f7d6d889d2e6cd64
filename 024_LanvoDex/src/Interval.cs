/// <summary>
/// A closed range of doubles. The bounds are kept as given and not ordered or checked.
/// </summary>
internal class Interval : Shape
{
    private double lower;

    private double upper;

    public Interval(double lower, double upper)

    {
        this.lower = lower;
        this.upper = upper;
    }

    public double LowerBound()
    {
        return lower;
    }

    public double UpperBound()
    {
        return upper;
    }
}
