/// <summary>
/// Expands a line-stacking shorthand into per-value longhand declarations. Each recognized keyword
/// immediately becomes its own strategy, ruby or shifts declaration, appended to the caller's list
/// in input order. GetDefaultValues gives one default for each of those three longhands.
/// </summary>
internal class LineStackingProperty : CssShorthandProperty {
	internal LineStackingProperty(CssValue keyword, System.Collections.Generic.IList<CssValue> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.LineStacking, keyword, values) {
	}

	private LineStackingProperty() {
	}

	/// <summary>
	/// Each value is wrapped in a one-element array. As a result, two values from the same group,
	/// such as inline-line-height followed by max-height, produce two separate
	/// LineStackingStrategyProperty declarations rather than one.
	/// </summary>
	protected override DeclarationList ParseLineStacking(System.Collections.Generic.IList<CssValue> values, DeclarationList declarations) {
		// Empty input throws. Non-empty input whose tokens are all unrecognized returns the list
		// unchanged, since the switch has no default case.
		if (values.Count == 0) {
			throw new CssParseException(this.ivh());
		}
		foreach (CssValue value in values) {
			LanvoDex.General.Paper.Css.Parser.TokenType tokenType = value.xvw();
			switch (tokenType) {
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInlineLineHeight:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBlockLineHeight:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMaxHeight:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordGridHeight:
				declarations.Add(new LineStackingStrategyProperty(this.ivh(), new CssValue[]{
					value
				}));
				break;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordExcludeRuby:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordIncludeRuby:
				declarations.Add(new RubyItem(this.ivh(), new CssValue[]{
					value
				}));
				break;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordConsiderShifts:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDisregardShifts:
				declarations.Add(new ConsiderShiftsItem(this.ivh(), new CssValue[]{
					value
				}));
				break;
			}
		}
		return declarations;
	}

	protected override DeclarationList GetDefaultValues() {
		DeclarationList defaults = new DeclarationList();
		defaults.Add(LineStackingStrategyProperty.CreateInlineLineHeight());
		defaults.Add(RubyItem.ajyw());
		defaults.Add(ConsiderShiftsItem.alvl());
		return defaults;
	}

	protected override CssProperty<IPropertyValue> CreateDefault() {
		return new LineStackingProperty();
	}
}
