/// <summary>
/// Returns the sum of first and second divided by divisor, e.g. (2 + 4) / 2 = 3.
/// </summary>
internal class AverageCalculator : IInterpolator
{
	public double __n5feceb66ffc86f38d952786c(double first, double second, double divisor)
	{
		return (first + second) / divisor;
	}
}
