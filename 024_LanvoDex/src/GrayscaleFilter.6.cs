/// <summary>
/// Maps each color to gray using a weighted channel sum, keeping its alpha.
/// </summary>
internal class GrayscaleFilter : NormalizerBase
{
	public override ArgbColor Apply(ArgbColor color)
	{
		double gray = 0.299 * color.GetRed() + 0.587 * color.GetGreen() + 0.114 * color.GetBlue();
		// The cast truncates, so a gray of 127.9 becomes 127.
		return new ArgbColor(color.GetAlpha(), (int)gray, (int)gray, (int)gray);
	}

	public override FilterBase Clone()
	{
		return new GrayscaleFilter();
	}
}
