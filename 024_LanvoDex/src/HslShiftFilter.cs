/*
 * Converts the color to HslColor, adds the amount to its ᜃ() component, and rebuilds the color
 * keeping A_0.ᜁ().
 */
using LanvoDex.General.Paper.Word.Convert;

internal class HslShiftFilter : AmountFilter
{
	public override sprḈ Apply(sprḈ A_0)
	{
		HslColor hslColor = new HslColor(A_0);
		hslColor.ᜀ(hslColor.ᜃ() + (float)ᜂ().ᜀ());
		return new sprḈ(A_0.ᜁ(), hslColor.ᜁ());
	}

	protected override AmountFilter Create()
	{
		return new HslShiftFilter();
	}
}
