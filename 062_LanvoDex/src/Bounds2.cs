// No base sprỆ: an interface held nowhere, which no built file names; Bounds2 is the stem (min, max) pair DrawingContext.AddText reads.
internal class Bounds2
{
    private double min;

    private double max;

    public Bounds2(double min, double max)
    {
        this.min = min;
        this.max = max;
    }

    public double GetMin()
    {
        return min;
    }

    public double GetMax()
    {
        return max;
    }
}
