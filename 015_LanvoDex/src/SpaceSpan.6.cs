/*
 * Reports BasicLayoutSpanType.Space as this span's type through ᜁ().
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class SpaceSpan : cd
{
	public override BasicLayoutSpanType ᜁ()
	{
		return BasicLayoutSpanType.Space;
	}
}
