/// <summary>
/// Splits a declaration's tokens into four groups by token kind: colors (identifiers, hex and color
/// tokens), line keywords, style keywords and skip keywords. Each group that has tokens becomes one
/// text-decoration sub-property. CreateItems supplies the four default sub-properties in the same
/// color, line, style, skip order that ParseValues uses.
/// </summary>
internal class BackgroundProperty3 : MultiValueProperty {
	internal BackgroundProperty3(Token token, System.Collections.Generic.IList<Token> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Background, token, values) {
	}

	private BackgroundProperty3() {
	}

	protected override ComponentList ParseValues(System.Collections.Generic.IList<Token> tokens, ComponentList result) {
		// An empty declaration is rejected with the position from Reader(), since there is no
		// token to report.
		if (tokens.Count == 0) {
			throw new UnexpectedTokenException(Reader());
		}
		System.Collections.Generic.IList<Token> colors = new System.Collections.Generic.List<Token>();
		System.Collections.Generic.IList<Token> lines = new System.Collections.Generic.List<Token>();
		System.Collections.Generic.IList<Token> styles = new System.Collections.Generic.List<Token>();
		System.Collections.Generic.IList<Token> skips = new System.Collections.Generic.List<Token>();
		// Tokens may come in any order, and each lands in its group, so a color followed by a line
		// keyword gives the same result as the reverse. Any kind outside the four groups throws on
		// that token.
		for (int i = 0; i < tokens.Count; i++) {
			Token token = tokens[i];
			switch (token.Kind) {
			case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
			case LanvoDex.General.Paper.Css.Parser.TokenType.Hexcolor:
			case LanvoDex.General.Paper.Css.Parser.TokenType.Color:
				colors.Add(token);
				break;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUnderline:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOverline:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLineThrough:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBlink:
				lines.Add(token);
				break;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDotted:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDashed:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSolid:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDouble:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordWavy:
				styles.Add(token);
				break;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordObjects:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSpaces:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInk:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEdges:
				skips.Add(token);
				break;
			default:
				throw new UnexpectedTokenException(token);
			}
		}
		// Output order is fixed here, not by input order. Several tokens of one group share one
		// sub-property: an underline and an overline keyword yield a single line property holding
		// both tokens. A group with no tokens adds nothing.
		if (colors.Count != 0) {
			result.Add(new TextDecorationColorProperty(Reader(), colors));
		}
		if (lines.Count != 0) {
			result.Add(new TextDecorationLineProperty(Reader(), lines));
		}
		if (styles.Count != 0) {
			result.Add(new TextDecorationStyleProperty(Reader(), styles));
		}
		if (skips.Count != 0) {
			result.Add(new TextDecorationSkipProperty(Reader(), skips));
		}
		return result;
	}

	protected override ComponentList CreateItems() {
		ComponentList a = new ComponentList();
		a.Add(TextDecorationColorProperty.CreateBlack());
		a.Add(TextDecorationLineProperty.CreateDefault());
		a.Add(TextDecorationStyleProperty.CreateDefault);
		a.Add(TextDecorationSkipProperty.CreateDefault());
		return a;
	}

	protected override CssPropertyValue<ValueListFormatter> CreateInstance() {
		return new BackgroundProperty3();
	}
}
