/// <summary>
/// Turns colours into their grayscale equivalent.
/// </summary>
internal class GrayscaleFilter : Filter
{
	public override Argb ToGrayscale(Argb A_0)
	{
		// Weights sum to one; the cast truncates, so pure red 255 becomes 76.
		double a = 0.299 * (double)A_0.GetRed() + 0.587 * (double)A_0.GetGreen() + 0.114 * (double)A_0.GetBlue();
		return new Argb(A_0.GetAlpha(), (int)a, (int)a, (int)a);
	}

	public override RenderContext CreateFilter()
	{
		return new GrayscaleFilter();
	}
}
