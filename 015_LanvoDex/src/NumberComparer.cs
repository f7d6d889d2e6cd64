/// <summary>
/// Treats two doubles as close when they are exactly equal or differ by strictly less than the
/// tolerance; NaN is never close.
/// </summary>
internal class NumberComparer
{
	public static bool AreClose(double value, double other, double tolerance)
	{
		if (value == other)
		{
			return true;
		}
		if (value < other && value > other - tolerance)
		{
			return true;
		}
		if (value > other)
		{
			return value < other + tolerance;
		}
		return false;
	}
}
