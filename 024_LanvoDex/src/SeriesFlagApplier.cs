/// <summary>
/// Ignores properties and calls ᜀ(true) on the given series.
/// </summary>
internal class SeriesFlagApplier : rg
{
	public void Apply(sprᨨ properties, spr᧓ series)
	{
		series.ᜀ(true);
	}
}
