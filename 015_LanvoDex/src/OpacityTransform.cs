/// <summary>
/// Adds 255 times ᜂ().ᜀ(), rounded, to the color's ᜄ() component, keeping the other three.
/// </summary>
internal class OpacityTransform : TransformBase
{
	public override Color2 ApplyOpacity(Color2 color)
	{
		return new Color2(color.ᜁ(), color.ᜃ(), color.ᜆ(), color.ᜄ() + MathHelper.RoundToInt(255.0 * ᜂ().ᜀ()));
	}

	protected override TransformBase Clone()
	{
		return new OpacityTransform();
	}
}
