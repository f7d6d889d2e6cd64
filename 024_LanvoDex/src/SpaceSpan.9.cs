/*
 * Marks a layout element whose span type is always Space and adds nothing else.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class SpaceSpan : LayoutElement
{
	[SpecialName]
	public override BasicLayoutSpanType SpanType()
	{
		return BasicLayoutSpanType.Space;
	}
}
