/*
 * Basic layout span that only reports its type as Space.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class SpaceLayoutSpan : sprᴑ
{
	public override BasicLayoutSpanType SpanType
	{
		get
		{
			return BasicLayoutSpanType.Space;
		}
	}
}
