/// <summary>
/// Adds Parameter.Value times 255, rounded, to the red channel only, leaving alpha, green and blue
/// as they were.
/// </summary>
internal class ColorBrightenTransform : ColorFilter
{
	public override ArgbColor Apply(ArgbColor color)
	{
		return new ArgbColor(color.A, color.R + ColorMath.Round(255d * Parameter.Value), color.G, color.B);
	}

	protected override ColorFilter Clone()
	{
		return new ColorBrightenTransform();
	}
}
