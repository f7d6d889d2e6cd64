/// <summary>
/// Returns positiveResult only when value is strictly above zero; zero, negatives and NaN give
/// otherResult.
/// </summary>
internal class ValueSelector : IInterpolator
{
    public double __n5feceb66ffc86f38d952786c(double value, double positiveResult, double otherResult)
    {
        if (!(value > 0.0))
        {
            return otherResult;
        }
        return positiveResult;
    }
}
