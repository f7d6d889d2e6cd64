internal partial class TextFormatter
{
	private ColorPalette palette;

	private FormatContext context = new FormatContext();

	public TextFormatter(BorderStyle2 borderStyle, string fontName, int fontSize, System.Drawing.FontStyle fontStyle)
	{
		palette = new ColorPalette(borderStyle);
		SetFont(fontName, fontSize, fontStyle);
	}

	/// <summary>
	/// Replaces auee with a new selection and passes it to the context, so later builds use this
	/// font.
	/// </summary>
	public void SetFont(string fontName, int fontSize, System.Drawing.FontStyle fontStyle)
	{
		auee = new FontSelection(fontName, fontSize, fontStyle, false);
		context.alww(auee);
	}

	/// <summary>
	/// The palette picks a formatter for the format string and flag, which renders value with the
	/// shared context.
	/// </summary>
	public MarkedTextBuffer BuildFormula(object value, string format, bool flag)
	{
		return palette.mlk(format, flag).__n5feceb66ffc86f38d952786c(context, value);
	}

	/// <summary>
	/// Changes auee in place rather than replacing it, so the new font and scale stay on that
	/// object after this call.
	/// </summary>
	public MarkedTextBuffer BuildFormulaWithFont(object value, string format, string fontName, int fontSize, System.Drawing.FontStyle fontStyle, double scale, bool flag)
	{
		auee.SetFontParameters(fontName, fontSize, fontStyle);
		auee.SetScale(scale);
		return palette.mlk(format, flag).__n5feceb66ffc86f38d952786c(context, value);
	}
}
