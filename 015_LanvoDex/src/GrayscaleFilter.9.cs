/// <summary>
/// Turns a color gray by setting red, green and blue to one weighted sum, keeping alpha unchanged.
/// </summary>
internal class GrayscaleFilter : ColorFilter
{
	public override ArgbColor Apply(ArgbColor color)
	{
		double num = 0.299 * color.GetRed() + 0.587 * color.GetGreen() + 0.114 * color.GetBlue();
		// The cast drops the fraction, so 127.9 gives 127.
		return new ArgbColor(color.GetAlpha(), (int)num, (int)num, (int)num);
	}

	/// <summary>
	/// Create copy of object.
	/// </summary>
	public override Duplicable Copy()
	{
		return new GrayscaleFilter();
	}

	public GrayscaleFilter()
	{
	}
}
