/// <summary>
/// Returns the smaller double, or second when they are equal or either is NaN.
/// </summary>
internal class MinimumOperation : ScalarOperation
{
    public double Min(double first, double second)
    {
        return (first < second) ? first : second;
    }

}
