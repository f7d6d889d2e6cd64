internal class Bounds2 : sprỆ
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
