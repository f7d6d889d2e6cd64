/// <summary>
/// Converts a color to HSL form, adds 0.5 to one value with wraparound, and converts back.
/// </summary>
internal class RoundingProcessor : ColorFilter
{
	public override Argb ᜀ(Argb A_0)
	{
		HslColor hsl = new HslColor(A_0);
		double hue = hsl.ᜂ() + 0.5;
		// 0.7 + 0.5 = 1.2 wraps to 0.2; exactly 1.0 is kept.
		if (hue > 1.0)
		{
			hue -= 1.0;
		}
		hsl.ᜂ(hue);
		return hsl.ᜁ();
	}

	public override IFilter ᜃ()
	{
		return new RoundingProcessor();
	}
}
