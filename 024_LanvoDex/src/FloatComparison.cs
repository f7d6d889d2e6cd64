/// <summary>
/// Returns true when the first value equals the second or lies strictly closer to it than the
/// third.
/// </summary>
internal class FloatComparison
{
	public static bool ᜀ(double A_0, double A_1, double A_2)
	{
		if (A_0 == A_1)
		{
			return true;
		}
		if (A_0 < A_1 && A_0 > A_1 - A_2)
		{
			return true;
		}
		if (A_0 > A_1)
		{
			return A_0 < A_1 + A_2;
		}
		return false;
	}
}
