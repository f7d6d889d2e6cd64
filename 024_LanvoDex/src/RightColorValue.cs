/// <summary>
/// Parses the BorderRightColor property into a BorderColorValue. Parse reads one token through a
/// DeclarationValues reader and converts it with ValueParser, throwing ParseException2 with that
/// token when conversion fails. Instances can also be made from a System.Drawing.Color or a
/// ParsedValue, each paired with the token from CssToken.zcy().
/// </summary>
internal class RightColorValue : PropertyBase<BorderColorValue> {
	internal RightColorValue(CssToken nameToken, System.Collections.Generic.IList<CssToken> valueTokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderRightColor, nameToken, valueTokens) {
	}

	internal RightColorValue(System.Drawing.Color color) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderRightColor, new BorderColorValue(CssToken.zcy(), color)) {
	}

	internal RightColorValue(ParsedValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderRightColor, new BorderColorValue(CssToken.zcy(), value)) {
	}

	private RightColorValue() {
	}

	internal override BorderColorValue Parse(System.Collections.Generic.IList<CssToken> tokens) {
		DeclarationValues reader = new DeclarationValues(jrx(), tokens);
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
		return new RightColorValue();
	}

	internal static RightColorValue CreateDefault() {
		// The default wraps a ParsedValue made by its parameterless constructor.
		return new RightColorValue(new ParsedValue());
	}

}
