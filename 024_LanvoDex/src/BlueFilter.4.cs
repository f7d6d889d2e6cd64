/*
 * Keeps the input color's first three components and replaces the fourth with byte.MaxValue times
 * the amount.
 */
using LanvoDex.General.Paper.Word.Convert;

internal class BlueFilter : AmountFilter
{
	public override sprḈ Apply(sprḈ A_0)
	{
		return new sprḈ(A_0.ᜁ(), A_0.ᜃ(), A_0.ᜆ(), MathHelper.ᜂ((double)byte.MaxValue * ᜂ().ᜀ()));
	}

	protected override AmountFilter Create()
	{
		return new BlueFilter();
	}
}
