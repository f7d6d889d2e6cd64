/*
 * Tests whether a pixel is below a threshold; non-positive thresholds default to 128.
 */
using System.Drawing;

internal class ThresholdChecker : object
{
	internal static bool IsBelow(Point point, sprᤠ image, int threshold)
	{
		if (threshold <= 0)
		{
			threshold = 128;
		}
		return image.ᜀ(point.X, point.Y) < threshold;
	}
}
