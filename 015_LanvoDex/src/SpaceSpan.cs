/*
 * A layout span container whose Offset always reports the Space span type.
 */
using System.Runtime.CompilerServices;

internal class SpaceSpan : LayoutSpanContainer {
	[SpecialName]
	public override LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType Offset()
	{
		return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Space;
	}

	public SpaceSpan()
	{
	}
}
