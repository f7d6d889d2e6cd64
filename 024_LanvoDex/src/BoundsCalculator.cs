/// <summary>
/// Clamps value into [min, max]; e.g. Clamp(0, 7, 5) returns 5.
/// </summary>
internal class BoundsCalculator : Calculator
{
	public double Clamp(double min, double value, double max)
	{
		if (value < min)
		{
			return min;
		}
		if (value > max)
		{
			return max;
		}
		return value;
	}
}
