/// <summary>
/// Multiplies value by numerator, then divides by denominator.
/// </summary>
internal class ProportionalScaler : IBlend
{
    public double Blend(double value, double numerator, double denominator)
    {
        return value * numerator / denominator;
    }
}
