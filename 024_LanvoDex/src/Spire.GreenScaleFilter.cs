/// <summary>
/// Multiplies each pixel's green by the parameter value and clamps the product to a byte, leaving
/// red, blue and alpha as they were.
/// </summary>
internal class GreenScaleFilter : PixelFilter
{
	public override Pixel Apply(Pixel pixel)
	{
		return new Pixel(pixel.Red(), ColorMath.ClampToByte(pixel.Green() * GetParameter().GetValue()), pixel.Blue(), pixel.Alpha());
	}

	protected override PixelFilter Clone()
	{
		return new GreenScaleFilter();
	}

	public GreenScaleFilter()
	{
	}
}
