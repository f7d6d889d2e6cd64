/// <summary>
/// Replaces red, green and blue with a weighted sum, truncated and keeping alpha; pure red gives
/// 76.245, so 76.
/// </summary>
internal class GrayscaleFilter : ColorFilterBase
{
	public override ArgbColor Apply(ArgbColor color)
	{
		double gray = 0.299 * color.Red + 0.587 * color.Green + 0.114 * color.Blue;
		return new ArgbColor(color.Alpha, (int)gray, (int)gray, (int)gray);
	}

	public override ColorFilterCopy Clone()
	{
		return new GrayscaleFilter();
	}
}
