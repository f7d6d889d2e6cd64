internal class AlphaAdjuster : ImageFilter
{
	public override ColorSample Transform(ColorSample A_0)
	{
		// Alpha becomes the factor scaled to 0–255; e.g. 0.5 gives 127.5 before conversion.
		return new ColorSample(A_0.ᜁ(), A_0.ᜃ(), sprẌ.ᜂ(255.0 * ᜂ().ᜀ()), A_0.ᜄ());
	}

	protected override ImageFilter CreateFilter()
	{
		return new AlphaAdjuster();
	}
}
