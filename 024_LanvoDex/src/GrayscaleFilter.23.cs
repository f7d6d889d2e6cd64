/// <summary>
/// Sets red, green and blue all to the weighted sum 0.299R + 0.587G + 0.114B, truncated toward
/// zero, and keeps alpha.
/// </summary>
internal class GrayscaleFilter : PixelFilter
{
	public override ArgbColor Apply(ArgbColor A_0)
	{
		double num = 0.299 * A_0.GetRed() + 0.587 * A_0.GetGreen() + 0.114 * A_0.GetBlue();
		return new ArgbColor(A_0.GetAlpha(), (int)num, (int)num, (int)num);
	}

	public override PixelOperation Create()
	{
		return new GrayscaleFilter();
	}
}
