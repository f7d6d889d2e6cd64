/*
 * Marks a basic layout span as a space; only the span type is overridden here.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class SpaceLayoutSpan : SpanLayoutBase
{
	public override BasicLayoutSpanType SpanType
	{
		get
		{
			return BasicLayoutSpanType.Space;
		}
	}
}
