/// <summary>
/// For each point, returns the minuend axis value minus the subtrahend axis value, so 7 and 3 give
/// 4. Describe joins both axes.
/// </summary>
internal class DifferenceSeriesValue : ChartValueAxisBase
{
    public DifferenceSeriesValue(AxisModel minuend, AxisModel subtrahend)
        : base(minuend, subtrahend)
    {
    }

    protected internal override double GetDifference(ChartPoint point)
    {
        return Minuend.GetValue(point) - Subtrahend.GetValue(point);
    }

    public override string Describe()
    {
        return string.Concat(Minuend, "", Subtrahend);
    }
}
