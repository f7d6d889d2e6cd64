/// <summary>
/// Sets red, green and blue to one gray, 0.299R+0.587G+0.114B truncated to int, and keeps alpha;
/// (100,200,50) gives 153.
/// </summary>
internal class GrayscaleFilter : ColorFilter
{
	public override PixelColor Apply(PixelColor color)
	{
		double gray = 0.299 * color.GetRed() + 0.587 * color.GetGreen() + 0.114 * color.GetBlue();
		return new PixelColor(color.GetAlpha(), (int)gray, (int)gray, (int)gray);
	}

	public override FilterBase Clone()
	{
		return new GrayscaleFilter();
	}
}
