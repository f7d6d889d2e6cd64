/*
 * Tests whether the grid value at (x, y) is strictly below limit.
 */
using System.Runtime.CompilerServices;

internal class ThresholdComparer : EdgeProber
{
	public bool IsBelowLimit(int x, int y, int limit, PixelGrid grid)
	{
		return grid.GetValue(x, y) < limit;
	}
}
