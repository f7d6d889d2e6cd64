/*
 * Layout span whose only override reports its type as Space; everything else comes from
 * LayoutSpan.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Decorate;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class SpaceSpan : LayoutSpan
{
	[SpecialName]
	public override BasicLayoutSpanType SpanType()
	{
		return BasicLayoutSpanType.Space;
	}
}
