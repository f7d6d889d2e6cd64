internal class RoundingTransformer : PathTransformBase
{
	public override ArgbColor GetBrush(ArgbColor color)
	{
		HslColor hsl = new HslColor(color);
		// Hue is in the range 0 to 1, so adding 0.5 and wrapping above 1 rotates it to the
		// opposite hue.
		double hue = hsl.Hue() + 0.5;
		if (hue > 1.0)
		{
			hue -= 1.0;
		}
		hsl.Hue(hue);
		return hsl.ToRgb();
	}

	public override ColorTransform Clone()
	{
		return new RoundingTransformer();
	}

	public RoundingTransformer()
	{
	}
}
