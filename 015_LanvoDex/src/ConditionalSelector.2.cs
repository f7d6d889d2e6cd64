/// <summary>
/// Returns whenPositive only when condition is above zero; zero, negative or NaN condition returns
/// otherwise.
/// </summary>
internal class ConditionalSelector : IInterpolator
{
	public ConditionalSelector()
	{
	}

	public double __n5feceb66ffc86f38d952786c(double condition, double whenPositive, double otherwise)
	{
		if (!(condition > 0d))
		{
			return otherwise;
		}
		return whenPositive;
	}
}
