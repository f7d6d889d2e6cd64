/*
 * Derives from the base span layout and overrides GetSpanType to return the Space type.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class SpaceSpanLayout : SpanLayoutBase
{
	[System.Runtime.CompilerServices.SpecialName]
	public override BasicLayoutSpanType GetSpanType()
	{
		return BasicLayoutSpanType.Space;
	}
}
