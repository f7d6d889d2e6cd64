/// <summary>
/// Returns the absolute value by negating negative inputs; NaN passes through unchanged.
/// </summary>
internal class AbsoluteValueFunction : MathFunction
{
	public double Evaluate(double value)
	{
		if (value < 0.0)
		{
			return -1.0 * value;
		}
		return value;
	}
}
