/*
 * A layout span that only reports its kind as a space.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class SpaceSpan : sprṔ
{
	public override BasicLayoutSpanType SpanType
	{
		get
		{
			return BasicLayoutSpanType.Space;
		}
	}
}
