/// <summary>
/// Copies a color, replacing its third component with 255 times the factor ᜂ().ᜀ(), passed through
/// MathUtil.ᜂ.
/// </summary>
internal class OpacityTransform : sprᶎ
{
	public override sprᶔ ApplyOpacity(sprᶔ color)
	{
		return new sprᶔ(color.ᜁ(), color.ᜃ(), MathUtil.ᜂ(255.0 * ᜂ().ᜀ()), color.ᜄ());
	}

	protected override sprᶎ CreateInstance()
	{
		return new OpacityTransform();
	}

	public OpacityTransform()
	{
	}
}
