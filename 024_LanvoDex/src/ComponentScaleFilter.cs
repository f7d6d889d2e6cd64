/*
 * Rebuilds the color, multiplying its second constructor argument by the base filter's value.
 */
using LanvoDex.General.Paper.Font.Adv_Utility;

internal class ComponentScaleFilter : ColorFilter
{
	public override ColorValue Apply(ColorValue A_0)
	{
		return new ColorValue(A_0.ᜁ(), sprᾣ.ᜂ(A_0.ᜃ() * base.ᜂ().ᜀ()), A_0.ᜆ(), A_0.ᜄ());
	}

	protected override ColorFilter Clone()
	{
		return new ComponentScaleFilter();
	}
}
