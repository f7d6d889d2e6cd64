/// <summary>
/// Reads line-stacking keywords and turns each one into its own strategy, ruby or shift
/// sub-property, in input order. CreateItems gives the three defaults, starting with the
/// inline-line-height strategy.
/// </summary>
internal class LineStackingProperty : MultiValueProperty {
	internal LineStackingProperty(Token token, System.Collections.Generic.IList<Token> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.LineStacking, token, values) {
	}

	private LineStackingProperty() {
	}

	protected override ComponentList ParseValues(System.Collections.Generic.IList<Token> tokens, ComponentList result) {
		// An empty list throws with the reader position, as there is no token to report.
		if (tokens.Count == 0) {
			throw new UnexpectedTokenException(Reader());
		}
		// Each matching keyword becomes a sub-property wrapping a one-token array, so two strategy
		// keywords give two separate strategy entries. A token of any other kind falls through the
		// switch and adds nothing: an exclude-ruby keyword followed by an identifier gives just
		// the ruby entry.
		foreach (Token token in tokens) {
			switch (token.Kind) {
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInlineLineHeight:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBlockLineHeight:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMaxHeight:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordGridHeight:
				result.Add(new LineStackingStrategyProperty(Reader(), new Token[] {
					token
				}));
				break;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordExcludeRuby:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordIncludeRuby:
				result.Add(new LineStackingRubyProperty(Reader(), new Token[] {
					token
				}));
				break;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordConsiderShifts:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDisregardShifts:
				result.Add(new LineStackingShiftProperty(Reader(), new Token[] {
					token
				}));
				break;
			}
		}
		return result;
	}

	protected override ComponentList CreateItems() {
		ComponentList a = new ComponentList();
		a.Add(LineStackingStrategyProperty.CreateInlineLineHeight());
		a.Add(LineStackingRubyProperty.CreateDefault);
		a.Add(LineStackingShiftProperty.CreateDefault());
		return a;
	}

	protected override CssPropertyValue<ValueListFormatter> CreateInstance() {
		return new LineStackingProperty();
	}
}
