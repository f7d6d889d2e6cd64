/// <summary>
/// Chainable effect that keeps alpha and replaces each RGB channel with 255 minus it, so red 200
/// becomes 55.
/// </summary>
internal class InvertEffect : EffectBase, IChainable
{
	public override ColorValue Apply(ColorValue color)
	{
		return new ColorValue(color.Alpha(), 255 - color.Red(), 255 - color.Green(), 255 - color.Blue());
	}

	public override IChainable CreateInstance()
	{
		return new InvertEffect();
	}

	public InvertEffect()
	{
	}
}
