/// <summary>
/// Returns (first + second) / divisor; for example (2, 4, 3) gives 2.
/// </summary>
internal class SumRatioOperation : IBlend
{
    public double Blend(double first, double second, double divisor)
    {
        return ((first + second) / divisor);
    }
}
