/// <summary>
/// Adds the first two values and divides the sum by the third, e.g. (4 + 6) / 2 = 5.
/// </summary>
class AverageOperator : IBlend
{
    public double Blend(double first, double second, double divisor)
    {
        return (first + second) / divisor;
    }
}
