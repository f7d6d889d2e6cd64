/// <summary>
/// Returns the larger operand; a tie or any NaN returns the second.
/// </summary>
internal class MaximumOperator : IBinaryOperation
{
	public double Apply(double A_0, double A_1)
	{
		if (!(A_0 > A_1))
		{
			return A_1;
		}
		return A_0;
	}
}
