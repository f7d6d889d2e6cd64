/// <summary>
/// Parses and holds a text-decoration color; its CreateBlack default is one of the four items
/// BackgroundProperty3.CreateItems starts from.
/// </summary>
internal class TextDecorationColorProperty : CssPropertyValue<ColorPropertyValue> {
	internal TextDecorationColorProperty(Token token, System.Collections.Generic.IList<Token> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextDecorationColor, token, values) {
	}

	private TextDecorationColorProperty() {
	}

	/// <summary>
	/// Builds a value straight from a System.Drawing.Color, paired with Token.CreateEmpty() because
	/// no declaration token exists.
	/// </summary>
	private TextDecorationColorProperty(System.Drawing.Color color) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextDecorationColor, new ColorPropertyValue(Token.CreateEmpty(), color)) {
	}

	/// <summary>
	/// A color.
	/// </summary>
	internal override ColorPropertyValue ParseValue(System.Collections.Generic.IList<Token> tokens)
	{
		// Only the first validated value is read, and it must parse as a color through
		// SelectorParser.TryParse. On failure the exception names that token; on success the token
		// is kept alongside the parsed color.
		DeclarationValues values = new DeclarationValues(Reader(), tokens);
		values.Validate();
		ColorValue color;
		if (!new SelectorParser().TryParse(values.FirstValue, out color))
		{
			throw new UnexpectedTokenException(values.FirstValue);
		}
		return new ColorPropertyValue(values.FirstValue, color);
	}

	protected override CssPropertyValue<ColorPropertyValue> CreateInstance() {
		return new TextDecorationColorProperty();
	}

	public static TextDecorationColorProperty CreateBlack() {
		return new TextDecorationColorProperty(System.Drawing.Color.Black);
	}
}
