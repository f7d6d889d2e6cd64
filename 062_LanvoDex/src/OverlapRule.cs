/*
 * Treats two elements as overlapping only when their unit sizes are similar, they overlap
 * horizontally, and their combined bounds hold no formatted elements.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

internal class OverlapRule
{
	internal static bool Overlaps(LayoutElement A_0, LayoutElement A_1, ElementIndex A_2)
	{
		bool q = LayoutGeometry.HasSimilarUnitSize(A_0, A_1);
		q &= LayoutGeometry.HasHorizontalOverlap(A_0, A_1);
		if (q)
		{
			q &= !A_2.GetElementsIn(RectangleF.Union(A_0.Bounds(), A_1.Bounds())).HasFormattedElements();
		}
		return q;
	}
}
