/// <summary>
/// Multiplies the HSL lightness by GetThickness().afcg(), passes the product to afuw, then rebuilds
/// the color keeping the original alpha.
/// </summary>
internal class ScaleFilter3 : ThickPathBase
{
	public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor color)
	{
		HslColor hsl = new HslColor(color);
		hsl.afuw(hsl.Lightness * GetThickness().afcg());
		return new ArgbColor(color.Alpha, hsl.ToRgb());
	}

	protected override ThickPathBase CreateInstance()
	{
		return new ScaleFilter3();
	}
}
