/*
 * A layout run whose GetOffset always reports the Space span type.
 */
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class SpaceLayoutSpan : LayoutRun
{
	public override BasicLayoutSpanType GetOffset()
	{
		return BasicLayoutSpanType.Space;
	}
}
