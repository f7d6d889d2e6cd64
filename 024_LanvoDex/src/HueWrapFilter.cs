/// <summary>
/// Adds 0.5 to a pixel's H and subtracts 1 when the sum exceeds 1.0, so an H of 0.7 becomes 0.2.
/// </summary>
internal class HueWrapFilter : ColorFilter
{
	public override IPixel Apply(IPixel pixel)
	{
		Deflater result = new Deflater(pixel);

		double a = result.GetH() + 0.5;

		if (a > 1.0)
		{
			a--;
		}

		result.SetH(a);

		return result.MakePixel();
	}

	public override ColorCopy Clone()
	{
		return new HueWrapFilter();
	}
}
