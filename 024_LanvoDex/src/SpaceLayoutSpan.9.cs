/*
 * A span that holds no data of its own and always reports its span type as Space.
 */
using System.Runtime.CompilerServices;

internal class SpaceLayoutSpan : LayoutSpanBase
{
	[SpecialName]
	public override LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType GetSpanType()
	{
		return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Space;
	}

	public SpaceLayoutSpan()
	{
	}
}
