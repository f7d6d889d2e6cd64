/*
 * Lays out content for a requested size by building a TextLayoutEngine from lae() and lac and
 * returning its kyk result.
 */
using System.Runtime.CompilerServices;

internal class LayoutStrategy : ChildLayoutBase
{
	public LayoutStrategy(LayoutContext A_0, LayoutOptions A_1)
		: base(A_0, A_1)
	{
	}

	protected override LayoutResult CreateLayoutForSize(System.Drawing.SizeF A_0, LayoutParameters A_1)
	{
		LayoutEngine spr = new TextLayoutEngine(lae(), lac);
		return spr.kyk(A_0, A_1.andb());
	}
}
