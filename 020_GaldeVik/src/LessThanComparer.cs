/// <summary>
/// IsLess is true only when left is strictly below right, so equal values give false.
/// </summary>
internal class LessThanComparer : CellMatcher
{
	public bool IsLess(int left, int right) {
		return left < right;
	}
}
