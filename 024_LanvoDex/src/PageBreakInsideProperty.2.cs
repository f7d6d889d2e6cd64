/// <summary>
/// Parses the PageBreakInside property into a CssPropertyValue wrapping a PageBreak. Parse accepts
/// only a token of type KeywordAuto or KeywordAvoid, then maps it to a PageBreak member through
/// StructValueReader, and it throws ParseException2 if either step fails. CreateAuto builds an
/// instance holding PageBreak.Auto without tokens.
/// </summary>
internal class PageBreakInsideProperty : CssProperty<LanvoDex.General.Paper.Css.Model.PageBreak> {
	internal PageBreakInsideProperty(CssToken nameToken, System.Collections.Generic.IList<CssToken> valueTokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.PageBreakInside, nameToken, valueTokens) {
	}

	internal PageBreakInsideProperty(LanvoDex.General.Paper.Css.Model.PageBreak value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.PageBreakInside, value) {
	}

	private PageBreakInsideProperty() {
	}

	internal override CssPropertyValue<LanvoDex.General.Paper.Css.Model.PageBreak> Parse(System.Collections.Generic.IList<CssToken> tokens) {
		TokenReader reader = new TokenReader(jrx(), tokens);
		reader.adwt();
		jry(reader.adws());
		LanvoDex.General.Paper.Css.Parser.TokenType type = reader.adwr().zcw();
		// Any other token type throws here before StructValueReader sees it, so within this method
		// only these two keyword types can ever produce a value.
		if (type != LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto && type != LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAvoid) {
			throw new ParseException2(reader.adwr());
		}

		LanvoDex.General.Paper.Css.Model.PageBreak value;
		if (!new StructValueReader<LanvoDex.General.Paper.Css.Model.PageBreak>().__n5feceb66ffc86f38d952786c(reader.adwr(), out value)) {
			throw new ParseException2(reader.adwr());
		}

		return new CssPropertyValue<LanvoDex.General.Paper.Css.Model.PageBreak>(reader.adwr(), value);
	}

	protected override PropertyBase<CssPropertyValue<LanvoDex.General.Paper.Css.Model.PageBreak>> CreateInstance() {
		return new PageBreakInsideProperty();
	}

	public static PageBreakInsideProperty CreateAuto() {
		return new PageBreakInsideProperty(LanvoDex.General.Paper.Css.Model.PageBreak.Auto);
	}

}
