/// <summary>
/// Returns value plus offset minus baseline. For example, 5, 3 and 2 give 6.
/// </summary>
internal class OffsetCombiner : IBlend
{
    public double Blend(double value, double offset, double baseline)
    {
        return value + offset - baseline;
    }
}
