/*
 * A layout span whose only behavior is reporting its span type as Space.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class SpaceSpan : LayoutSpan
{
	[System.Runtime.CompilerServices.SpecialName]
	public override BasicLayoutSpanType GetSpanType()
	{
		return BasicLayoutSpanType.Space;
	}

	public SpaceSpan()
	{
	}
}
