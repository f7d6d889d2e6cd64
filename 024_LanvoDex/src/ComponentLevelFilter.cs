/*
 * Rebuilds the color, replacing its third constructor argument with 255 times the base filter's
 * value.
 */
using LanvoDex.General.Paper.Font.Adv_Utility;

internal class ComponentLevelFilter : ColorFilter
{
	public override ColorValue Apply(ColorValue A_0)
	{
		return new ColorValue(A_0.ᜁ(), A_0.ᜃ(), sprᾣ.ᜂ(255.0 * base.ᜂ().ᜀ()), A_0.ᜄ());
	}

	protected override ColorFilter Clone()
	{
		return new ComponentLevelFilter();
	}
}
