/*
 * Layout span whose only own behaviour is reporting its type as a space.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class SpaceLayoutSpan : LayoutSpanBase
{
	[System.Runtime.CompilerServices.SpecialName]
	public override BasicLayoutSpanType GetSpanType()
	{
		return BasicLayoutSpanType.Space;
	}
}
