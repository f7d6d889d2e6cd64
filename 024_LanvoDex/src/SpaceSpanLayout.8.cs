/*
 * Layout span subclass that overrides only SpanType, always reporting the Space span type.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;


internal class SpaceSpanLayout : LayoutSpanBase
{
	public override BasicLayoutSpanType SpanType()
	{
			return BasicLayoutSpanType.Space;
	}
}
