/*
 * A layout span whose only behavior is reporting its type as BasicLayoutSpanType.Space.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
#pragma warning disable 1591

internal class SpaceLayoutSpan : LayoutSpanBase
{
	[SpecialName]
	public override BasicLayoutSpanType GetSpanType()
	{
		return BasicLayoutSpanType.Space;
	}
}
