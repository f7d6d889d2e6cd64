/*
 * Filter that rebuilds each color, replacing its last component with 255 times an inherited
 * factor.
 */
using LanvoDex.General.Render.ViewLayer.Entities;

internal class LastChannelFilter : spr⃔
{
	public override Color Filter(Color color)
	{
		return new Color(color.ᜁ(), color.ᜃ(), color.ᜆ(), sprợ.ᜂ(255.0 * (double)ᜂ().ᜀ()));
	}

	protected override spr⃔ Clone()
	{
		return new LastChannelFilter();
	}
}
