/// <summary>
/// Adds ColorMath.ᜂ(255 × ᜂ().ᜀ()) to the fourth component and copies the other three unchanged.
/// </summary>
internal class AlphaEffect : AdjusterBase
{
	public override sprẢ Apply(sprẢ color)
	{
		return new sprẢ(color.ᜁ(), color.ᜃ(), color.ᜆ(), color.ᜄ() + ColorMath.ᜂ(255.0 * ᜂ().ᜀ()));
	}

	protected override AdjusterBase CreateInstance()
	{
		return new AlphaEffect();
	}
}
