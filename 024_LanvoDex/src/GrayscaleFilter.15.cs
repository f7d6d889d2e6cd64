/// <summary>
/// Converts a color to gray using the Rec. 601 luma weights, keeping its alpha.
/// </summary>
internal class GrayscaleFilter : ImageEffect
{
	public override ArgbColor Apply(ArgbColor A_0)
	{
		double num = 0.299 * A_0.GetRed() + 0.587 * A_0.GetGreen() + 0.114 * A_0.GetBlue();
		// The casts truncate, so pure red gives a luma of 76.245, which becomes 76 in each
		// channel.
		return new ArgbColor(A_0.GetAlpha(), (int)num, (int)num, (int)num);
	}

	public override Effect Clone()
	{
		return new GrayscaleFilter();
	}
}
