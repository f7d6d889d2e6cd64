/// <summary>
/// Produces each color's negative by subtracting red, green and blue from 255, keeping alpha.
/// </summary>
internal class InvertFilter : ColorFilter
{
	public override Color Transform(Color A_0)
	{
		// For example, red 200 becomes 55.
		return new Color(A_0.GetAlpha(), 255 - A_0.GetRed(), 255 - A_0.GetGreen(), 255 - A_0.GetBlue());
	}

	public override Effect Clone()
	{
		return new InvertFilter();
	}
}
