internal class OffsetCombiner : IBlend
{
    public double Combine(double value, double offset, double baseline)
    {
        return value + offset - baseline;
    }
}
