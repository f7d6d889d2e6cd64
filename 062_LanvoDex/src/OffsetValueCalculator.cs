/// <summary>
/// Measures a token's width as TextWidth of its text in the owner's ScaledFont plus spacing once
/// per code point (width 20, 4 code points, spacing 1.5 gives 26); height is just spacing.
/// </summary>
internal class OffsetValueCalculator : IMeasurable
{
	public OffsetValueCalculator(double spacing)
	{
		this.spacing = spacing;
	}

	public double Compute(TextTokenBase token)
	{
		string s = token.ToString();
		ScaledFont font = token.Owner.Data().Alignment();
		double num = (double)font.TextWidth(s);
		num += this.spacing * CodePointEnumerator.CountCodePoints(s);
		return num;
	}

	double IMeasurable.MeasureWidth(TextTokenBase token)
	{
		return this.Compute(token);
	}

	public double MeasureHeight(TextTokenBase token)
	{
		return this.spacing;
	}

	private readonly double spacing;
}
