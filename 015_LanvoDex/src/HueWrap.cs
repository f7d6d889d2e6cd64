/// <summary>
/// Shifts hue by half a turn in HSL, wrapping past 1, e.g. hue 0.7 becomes 0.2.
/// </summary>
internal class HueWrap : RenderStepBase, ColorModifier
{
	public HueWrap()
	{
	}

	public override ArgbColor Modify(ArgbColor color)
	{
		HslColor hsl = new HslColor(color);

		double hue = hsl.Hue + 0.5;

		if (hue > 1)
		{
			hue--;
		}

		hsl.Hue = hue;

		return hsl.ToRgb();
	}

	public override ColorModifier Clone()
	{
		return new HueWrap();
	}
}
