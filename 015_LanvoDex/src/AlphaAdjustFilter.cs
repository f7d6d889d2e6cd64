/// <summary>
/// Copies the first three components of the color unchanged and adds 255 times the effect's value,
/// passed through AngleMath.ᜂ, to the fourth component.
/// </summary>
internal class AlphaAdjustFilter : Effect
{
	public override Argb Transform(Argb color)
	{
		return new Argb(color.ᜁ(), color.ᜃ(), color.ᜆ(), color.ᜄ() + AngleMath.ᜂ(255.0 * ᜂ().ᜀ()));
	}

	protected override Effect CloneEffect()
	{
		return new AlphaAdjustFilter();
	}
}
