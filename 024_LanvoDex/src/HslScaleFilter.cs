/*
 * Converts the color to HslColor, multiplies its ᜀ() component by the amount, and rebuilds the
 * color keeping A_0.ᜁ().
 */
using LanvoDex.General.Paper.Word.Convert;

internal class HslScaleFilter : AmountFilter
{
	public override sprḈ Apply(sprḈ A_0)
	{
		HslColor hslColor = new HslColor(A_0);
		hslColor.ᜁ(hslColor.ᜀ() * (float)ᜂ().ᜀ());
		return new sprḈ(A_0.ᜁ(), hslColor.ᜁ());
	}

	protected override AmountFilter Create()
	{
		return new HslScaleFilter();
	}
}
