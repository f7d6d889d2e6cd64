/// <summary>
/// Returns the smaller operand; if the two are equal or either one is NaN, right is returned.
/// </summary>
internal class MinOperation : IBinaryOperation
{
	public double Apply(double left, double right)
	{
		if (!(left < right))
		{
			return right;
		}
		return left;
	}
}
