/// <summary>
/// Replaces each pixel's blue with the parameter value scaled by 255 and clamped to a byte, keeping
/// red, green and alpha unchanged.
/// </summary>
internal class BlueLevelFilter : PixelFilter
{
	public override Pixel Apply(Pixel pixel)
	{
		return new Pixel(pixel.Red(), pixel.Green(), ColorMath.ClampToByte(255.0 * GetParameter().GetValue()), pixel.Alpha());
	}

	protected override PixelFilter Clone()
	{
		return new BlueLevelFilter();
	}

	public BlueLevelFilter()
	{
	}
}
