/*
 * A layout span that always reports its type as Space.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class SpaceSpanProvider : LayoutSpan
{
	public override BasicLayoutSpanType __n5feceb66ffc86f38d952786c()
	{
		return BasicLayoutSpanType.Space;
	}
}
