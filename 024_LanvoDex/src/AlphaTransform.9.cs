/// <summary>
/// Returns the color with alpha, red and green unchanged and blue increased by 255 times the
/// factor, rounded.
/// </summary>
internal class AlphaTransform : ColorTransform
{
	public override Argb Apply(Argb color)
	{
		return new Argb(color.Alpha, color.Red, color.Green, color.Blue + MathHelper.RoundToInt(255.0 * GetFactor().GetValue()));
	}

	protected override ColorTransform Clone()
	{
		return new AlphaTransform();
	}
}
