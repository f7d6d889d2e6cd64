/*
 * Filter that rebuilds each color, replacing its second component with 255 times an inherited
 * factor.
 */
using LanvoDex.General.Render.ViewLayer.Entities;

internal class FillAlphaFilter : spr⃔
{
	public override Color Filter(Color color)
	{
		return new Color(color.ᜁ(), sprợ.ᜂ(255.0 * (double)ᜂ().ᜀ()), color.ᜆ(), color.ᜄ());
	}

	protected override spr⃔ Clone()
	{
		return new FillAlphaFilter();
	}
}
