/// <summary>
/// Combines three numbers as first plus second minus third, so 5, 3 and 2 give 6.
/// </summary>
internal class OffsetCalculator : IBlend
{
    public double Blend(double first, double second, double third)
    {
        return first + second - third;
    }
}
