/*
 * Defines a layout span that reports BasicLayoutSpanType.Space as its type.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class SpaceSpan : SpanBase
{
	public override BasicLayoutSpanType SpanType()
	{
		return BasicLayoutSpanType.Space;
	}
}
