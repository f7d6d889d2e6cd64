/// <summary>
/// Rebuilds a color from its first three components, replacing the fourth with rg.ᜂ applied to 255
/// times an inherited value.
/// </summary>
internal class sprᰬ : sprṸ
{
	public override sprṼ ᜀ(sprṼ color)
	{
		return new sprṼ(color.ᜁ(), color.ᜃ(), color.ᜆ(), rg.ᜂ(255d * ᜂ().ᜀ()));
	}

	protected override sprṸ ᜀ()
	{
		return new sprᰬ();
	}
}
