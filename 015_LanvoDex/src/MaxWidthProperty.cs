/// <summary>
/// Parses and holds max-width as either the none keyword or a length, defaulting to
/// OptionalValue.Unset.
/// </summary>
internal class MaxWidthProperty : CssPropertyValue<OptionalValue> {
	internal MaxWidthProperty(Token token, System.Collections.Generic.IList<Token> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.MaxWidth, token, values) {
	}

	internal MaxWidthProperty(OptionalValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.MaxWidth, value) {
	}

	private MaxWidthProperty() {
	}

	/// <summary>
	/// none, or a length.
	/// </summary>
	internal override OptionalValue ParseValue(System.Collections.Generic.IList<Token> tokens)
	{
		// After validation only the first value counts. The none keyword yields an OptionalValue
		// holding just its token. Otherwise the token must parse as a CssLength, giving a value
		// with both token and length; anything else throws with that token.
		DeclarationValues values = new DeclarationValues(Reader(), tokens);
		values.Validate();
		Token token = values.FirstValue;
		if (token.Kind == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone)
		{
			return new OptionalValue(token);
		}
		CssLength length;
		if (new CssValueParser().TryParse(token, out length))
		{
			return new OptionalValue(token, length);
		}
		throw new UnexpectedTokenException(token);
	}

	protected override CssPropertyValue<OptionalValue> CreateInstance() {
		return new MaxWidthProperty();
	}

	public static MaxWidthProperty CreateDefault() {
		return new MaxWidthProperty(OptionalValue.Unset);
	}
}
