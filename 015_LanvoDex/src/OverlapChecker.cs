/*
 * Decides whether two layout elements may be merged by combining two pairwise comparisons with a
 * lookup over their combined bounds.
 */
using System.Drawing;

internal class OverlapChecker
{
	public OverlapChecker()
	{
	}

	internal static bool CanMerge(LayoutElement first, LayoutElement second, ElementBucket bucket)
	{
		bool result = FloatComparer.ajjl(first, second);
		result &= FloatComparer.ajjh(first, second);
		if (result)
		{
			// The lookup runs only if both comparisons passed, and a fully processed result blocks
			// the merge.
			PageElementList found = bucket.jyy(RectangleF.Union(first.Bounds(), second.Bounds()));
			result &= !found.IsFullyProcessed();
		}
		return result;
	}
}
