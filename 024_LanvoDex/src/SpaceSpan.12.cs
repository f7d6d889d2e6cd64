/*
 * Layout span whose only behavior is reporting BasicLayoutSpanType.Space as its type.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class SpaceSpan : LayoutSpanBase
{
	[System.Runtime.CompilerServices.SpecialName]
	public override BasicLayoutSpanType GetSpanType()
	{
		return BasicLayoutSpanType.Space;
	}
}
