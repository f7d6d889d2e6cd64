internal class OffsetValueCalculator : sprỚ
{
	public OffsetValueCalculator(double spacing)
	{
		this.spacing = spacing;
	}

	public double Compute(TextTokenBase token)
	{
		string s = token.ToString();
		ScaledFont font = token.Context.ᜀ().ᜃ();
		double num = (double)font.TextWidth(s);
		num += this.spacing * (double)CodePointEnumerator.CountCodePoints(s);
		return num;
	}

	double sprỚ.ᜀ(TextTokenBase token)
	{
		return this.Compute(token);
	}

	public double GetOffset(TextTokenBase token)
	{
		return this.spacing;
	}

	private readonly double spacing;
}
