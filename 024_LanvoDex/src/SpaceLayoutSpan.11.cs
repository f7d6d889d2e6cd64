/*
 * A layout span whose only behaviour is reporting the Space span type.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;


internal class SpaceLayoutSpan : LayoutSpanBase
{
	public override BasicLayoutSpanType GetSpanType()
	{
		return BasicLayoutSpanType.Space;
	}
}
