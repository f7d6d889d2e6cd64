/// <summary>
/// Splits a text-decoration shorthand by sorting its tokens into color, line, style and skip
/// groups. Each non-empty group then becomes one sub-property built from all of that group's
/// tokens. CreateDefaultSubProperties gives one default per sub-property type, with black as the
/// color.
/// </summary>
internal class TextDecorationShorthand : PropertyBuilderBase {
	internal TextDecorationShorthand(CssTerm term, System.Collections.Generic.IList<CssTerm> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Background, term, values) {
	}

	private TextDecorationShorthand() {
	}

	/// <summary>
	/// Throws on an empty list and also on the first token whose type fits no group, so a single
	/// stray token rejects the whole shorthand.
	/// </summary>
	protected override PropertyList ParseShorthand(System.Collections.Generic.IList<CssTerm> tokens, PropertyList list) {
		if (tokens.Count == 0) {
			throw new CssParseException(imf());
		}
		// Each bucket keeps its tokens in their original relative order.
		System.Collections.Generic.IList<CssTerm> lstColor = new System.Collections.Generic.List<CssTerm>();
		System.Collections.Generic.IList<CssTerm> lstLine = new System.Collections.Generic.List<CssTerm>();
		System.Collections.Generic.IList<CssTerm> lstStyle = new System.Collections.Generic.List<CssTerm>();
		System.Collections.Generic.IList<CssTerm> lstSkip = new System.Collections.Generic.List<CssTerm>();
		for (int i = 0; i < tokens.Count; i++) {
			CssTerm t = tokens[i];
			LanvoDex.General.Paper.Css.Parser.TokenType type = t.whw();
			switch (type) {
				case LanvoDex.General.Paper.Css.Parser.TokenType.Color:
				// Ident tokens count as color terms, so an identifier that is not one of the
				// keyword token types lands in lstColor.
				case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
				case LanvoDex.General.Paper.Css.Parser.TokenType.Hexcolor:
					lstColor.Add(t);
					break;
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUnderline:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOverline:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLineThrough:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBlink:
					lstLine.Add(t);
					break;
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDotted:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDashed:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSolid:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDouble:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordWavy:
					lstStyle.Add(t);
					break;
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordObjects:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSpaces:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInk:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEdges:
					lstSkip.Add(t);
					break;
				default:
					throw new CssParseException(t);
			}
		}
		// Empty groups add nothing, so tokens KeywordUnderline then Color yield only a color entry
		// followed by a line entry. Properties are appended in the order color, line, lstStyle,
		// lstSkip, whatever order the tokens came in.
		if (lstColor.Count != 0) {
			list.Add(new TextDecorationColorProperty(imf(), lstColor));
		}
		if (lstLine.Count != 0) {
			list.Add(new TextDecorationLineItem(imf(), lstLine));
		}
		if (lstStyle.Count != 0) {
			list.Add(new TextDecorationSkipItem(imf(), lstStyle));
		}
		if (lstSkip.Count != 0) {
			list.Add(new TextDecorationStyleItem(imf(), lstSkip));
		}
		return list;
	}

	/// <summary>
	/// Defaults use the same sub-property types in the same order that ParseShorthand appends them.
	/// </summary>
	protected override PropertyList CreateDefaultSubProperties() {
		PropertyList list = new PropertyList();
		list.Add(TextDecorationColorProperty.CreateBlackColor());
		list.Add(TextDecorationLineItem.aixw());
		list.Add(TextDecorationSkipItem.ahgo());
		list.Add(TextDecorationStyleItem.aixv());
		return list;
	}

	protected override ValuePropertyBase<PropertyBuilderItem> CreateInstance() {
		return new TextDecorationShorthand();
	}
}
