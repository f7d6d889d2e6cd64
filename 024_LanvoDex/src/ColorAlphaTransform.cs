/// <summary>
/// Builds a color from the input with its alpha set to Parameter.Value times 255, rounded.
/// </summary>
internal class ColorAlphaTransform : ColorFilter
{
	public override ArgbColor Apply(ArgbColor color)
	{
		return new ArgbColor(ColorMath.Round(255d * Parameter.Value), color);
	}

	protected override ColorFilter Clone()
	{
		return new ColorAlphaTransform();
	}
}
