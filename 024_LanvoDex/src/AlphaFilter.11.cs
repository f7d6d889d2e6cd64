/*
 * Returns a color built from the input color and byte.MaxValue times the amount value, converted
 * by MathHelper.ᜂ.
 */
using LanvoDex.General.Paper.Word.Convert;

internal class AlphaFilter : AmountFilter
{
	public override sprḈ Apply(sprḈ A_0)
	{
		return new sprḈ(MathHelper.ᜂ((double)byte.MaxValue * ᜂ().ᜀ()), A_0);
	}

	protected override AmountFilter Create()
	{
		return new AlphaFilter();
	}
}
