/// <summary>
/// Sets each color channel to the luma-weighted sum 0.299 red + 0.587 green + 0.114 blue, truncated
/// to an int, and keeps alpha; Clone returns a fresh filter.
/// </summary>
internal class GrayscaleFilter : ColorFilterBase
{
	public override Color ToGrayscale(Color A_0)
	{
		double a = 0.299 * A_0.GetRed() + 0.587 * A_0.GetGreen() + 0.114 * A_0.GetBlue();
		return new Color(A_0.GetAlpha(), (int)a, (int)a, (int)a);
	}

	public override OperationBase Clone()
	{
		return new GrayscaleFilter();
	}
}
