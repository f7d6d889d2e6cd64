/// <summary>
/// Returns the color with 255 × ᜂ().ᜀ(), passed through AngleMath.ᜂ, added to its last component.
/// </summary>
internal class AlphaScale : bv
{
	public override sprẮ Apply(sprẮ color)
	{
		return new sprẮ(color.ᜁ(), color.ᜃ(), color.ᜆ(), color.ᜄ() + AngleMath.ᜂ(255.0 * ᜂ().ᜀ()));
	}

	protected override bv Clone()
	{
		return new AlphaScale();
	}
}
