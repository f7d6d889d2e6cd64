/// <summary>
/// Builds a colour from the original, with alpha raised by 255 times Amount rounded; Amount 0.2
/// adds 51.
/// </summary>
internal class LightenEffect : Effect
{
	public override Color2 Apply(Color2 color)
	{
		return new Color2(color.Alpha() + AngleMath.Round(255.0 * Amount().Value()), color);
	}

	protected override Effect Clone()
	{
		return new LightenEffect();
	}
}
