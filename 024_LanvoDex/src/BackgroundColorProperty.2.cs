/// <summary>
/// Parses the BackgroundColor property into a BorderColorValue, the same value type used for border
/// colours. Parse reads one token through TokenReader and converts it with ValueParser, throwing
/// ParseException2 when conversion fails. CreateTransparent pairs System.Drawing.Color.Transparent
/// with the token from CssToken.zcy().
/// </summary>
internal class BackgroundColorProperty : PropertyBase<BorderColorValue> {
	internal BackgroundColorProperty(CssToken nameToken, System.Collections.Generic.IList<CssToken> valueTokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundColor, nameToken, valueTokens) {
	}

	private BackgroundColorProperty() {
	}

	/// <summary>
	/// Private, so outside code gets a colour-built instance only through CreateTransparent.
	/// </summary>
	private BackgroundColorProperty(System.Drawing.Color color) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundColor, new BorderColorValue(CssToken.zcy(), color)) {
	}

	internal override BorderColorValue Parse(System.Collections.Generic.IList<CssToken> tokens) {
		TokenReader reader = new TokenReader(jrx(), tokens);
		reader.adwt();
		CssToken token = reader.adwr();
		ParsedValue value;
		if (!new ValueParser().__n5feceb66ffc86f38d952786c(token, out value)) {
			throw new ParseException2(token);
		}

		jry(reader.adws());
		return new BorderColorValue(token, value);
	}

	protected override PropertyBase<BorderColorValue> CreateInstance() {
		return new BackgroundColorProperty();
	}

	public static BackgroundColorProperty CreateTransparent() {
		return new BackgroundColorProperty(System.Drawing.Color.Transparent);
	}

}
