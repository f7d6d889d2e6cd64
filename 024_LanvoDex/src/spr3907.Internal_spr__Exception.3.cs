/*
 * Reports the Space span type, so the basic layout code classifies this span as a space.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

internal class SpaceSpan : LayoutSpan
{
	[SpecialName]
	public override BasicLayoutSpanType SpanType()
	{
		return BasicLayoutSpanType.Space;
	}
}
