/// <summary>
/// Parses the FontWeight property into a FontWeightValue from one token. Parse first tries the
/// token as a FontWeight keyword through StructValueReader. If that fails, the token must be a
/// Number whose text parses as an int and is one of the nine multiples of 100 from 100 to 900;
/// otherwise ParseException2 is thrown.
/// </summary>
internal class FontWeightProperty : PropertyBase<FontWeightValue> {
	internal FontWeightProperty(CssToken nameToken, System.Collections.Generic.IList<CssToken> valueTokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontWeight, nameToken, valueTokens) {
	}

	internal FontWeightProperty(FontWeightValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontWeight, value) {
	}

	private FontWeightProperty() {
	}

	internal override FontWeightValue Parse(System.Collections.Generic.IList<CssToken> tokens) {
		TokenReader reader = new TokenReader(jrx(), tokens);
		reader.adwt();

		LanvoDex.General.Paper.Css.Model.FontWeight keyword;
		if (new StructValueReader<LanvoDex.General.Paper.Css.Model.FontWeight>().__n5feceb66ffc86f38d952786c(reader.adwr(), out keyword)) {
			jry(reader.adws());
			return new FontWeightValue(reader.adwr(), keyword);
		}

		// Example: text "450" clears this test and int.TryParse but matches no case in the switch
		// below and throws, while text "1.5" fails int.TryParse.
		if (reader.adwr().zcw() != LanvoDex.General.Paper.Css.Parser.TokenType.Number) {
			throw new ParseException2(reader.adwr());
		}

		int weight;
		if (!int.TryParse(reader.adwr().zct(), out weight)) {
			throw new ParseException2(reader.adwr());
		}

		jry(reader.adws());
		switch (weight) {
			case 100:
			case 200:
			case 300:
			case 400:
			case 500:
			case 600:
			case 700:
			case 800:
			case 900:
				return new FontWeightValue(reader.adwr(), weight);
		}

		throw new ParseException2(reader.adwr());
	}

	protected override PropertyBase<FontWeightValue> CreateInstance() {
		return new FontWeightProperty();
	}

	public static FontWeightProperty CreateDefault() {
		return new FontWeightProperty(FontWeightValue.aduq());
	}

}
