/// <summary>
/// Returns a copy of the color whose second argument, color.ᜃ(), is multiplied by this.ᜂ().ᜀ() and
/// then passed through MathUtil.ᜂ.
/// </summary>
internal class AlphaModulateEffect : ColorTransform
{
	public override ConvertedNode Transform(ConvertedNode color)
	{
		return new ConvertedNode(color.ᜁ(), MathUtil.ᜂ(color.ᜃ() * this.ᜂ().ᜀ()), color.ᜇ(), color.ᜄ());
	}

	protected override ColorTransform Clone()
	{
		return new AlphaModulateEffect();
	}
}
