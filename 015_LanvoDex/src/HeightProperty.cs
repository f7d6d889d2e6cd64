/// <summary>
/// Parses and holds a height that is either the auto keyword or a length, with a default built from
/// NullableLengthValue.Default().
/// </summary>
internal class HeightProperty : CssPropertyValue<NullableLengthValue> {
	internal HeightProperty(Token token, System.Collections.Generic.IList<Token> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Height, token, values) {
	}

	internal HeightProperty(NullableLengthValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Height, value) {
	}

	private HeightProperty() {
	}

	/// <summary>
	/// auto, or a length.
	/// </summary>
	internal override NullableLengthValue ParseValue(System.Collections.Generic.IList<Token> tokens)
	{
		// Validate runs before FirstValue is read, and only the first value decides the result.
		// The auto keyword is checked first and gives a value with no length. Otherwise the token
		// must parse as a CssLength, or an UnexpectedTokenException names it.
		DeclarationValues values = new DeclarationValues(Reader(), tokens);
		values.Validate();
		Token token = values.FirstValue;
		if (token.Kind == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
		{
			return new NullableLengthValue(token);
		}
		CssLength length;
		if (new CssValueParser().TryParse(token, out length))
		{
			return new NullableLengthValue(token, length);
		}
		throw new UnexpectedTokenException(token);
	}

	protected override CssPropertyValue<NullableLengthValue> CreateInstance() {
		return new HeightProperty();
	}

	public static HeightProperty CreateDefault() {
		return new HeightProperty(NullableLengthValue.Default());
	}
}
