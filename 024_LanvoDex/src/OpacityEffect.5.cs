/// <summary>
/// Returns a copy of the color whose third argument is replaced by 255 times this.ᜂ().ᜀ(), passed
/// through MathUtil.ᜂ.
/// </summary>
internal class OpacityEffect : ColorTransform
{
	public override ConvertedNode Transform(ConvertedNode color)
	{
		return new ConvertedNode(color.ᜁ(), color.ᜃ(), MathUtil.ᜂ(255.0 * this.ᜂ().ᜀ()), color.ᜄ());
	}

	protected override ColorTransform Clone()
	{
		return new OpacityEffect();
	}
}
