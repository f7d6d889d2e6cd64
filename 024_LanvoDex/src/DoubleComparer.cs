/// <summary>
/// Returns the larger double; ties and any NaN comparison return the second.
/// </summary>
internal class DoubleComparer : IScaleCalculator
{
    public double __n5feceb66ffc86f38d952786c(double first, double second)
    {
        if (!(first > second))
        {
            return second;
        }
        return first;
    }
}
