/*
 * A layout span that always reports its span type as Space.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

class SpaceLayoutSpan : LayoutSpan
{
	[SpecialName]
	public override BasicLayoutSpanType SpanType()
	{
		return BasicLayoutSpanType.Space;
	}
}
