/// <summary>
/// Rotates a color's hue by half a turn on a 0–1 hue scale, keeping whatever else ColorComponents
/// preserves.
/// </summary>
internal class RoundingTransform : BaseTransform
{
	public override ArgbColor Apply(ArgbColor color)
	{
		ColorComponents components = new ColorComponents(color);
		double num = components.Hue();
		num += 0.5;
		// Wraps around the hue circle: 0.7 becomes 1.2, then 0.2.
		if (num > 1.0)
		{
			num -= 1.0;
		}
		components.SetHue(num);
		return components.ToColor();
	}

	public override ColorFilter Clone()
	{
		return new RoundingTransform();
	}

	public RoundingTransform()
	{
	}
}
