/// <summary>
/// Measures text for spacing using a factor. ScaledTextWidth returns the font width times the
/// factor. The interface method returns the extra width per code point, width × (factor − 1) /
/// count, so 100 × 0.2 / 5 = 4, and zero for empty text.
/// </summary>
internal class LengthScaler : sprỚ
{
	private readonly double factor;

	public LengthScaler(double factor)
	{
		this.factor = factor;
	}

	public double ScaledTextWidth(TextTokenBase token)
	{
		string text = token.ToString();
		ScaledFont font = token.Context.GetItems.Palette;
		double width = font.TextWidth(text);
		width *= factor;
		return width;
	}

	double sprỚ.ᜀ(TextTokenBase token)
	{
		return MeasureChecked(token);
	}

	public double MeasureChecked(TextTokenBase token)
	{
		string text = token.ToString();
		if (!sprᾘ.IsNotNullOrEmpty(text))
		{
			return 0.0;
		}
		ScaledFont font = token.Context.GetItems.Palette;
		double width = font.TextWidth(text);
		int count = CodePointEnumerator.CountCodePoints(text);
		return width * (factor - 1.0) / count;
	}
}
