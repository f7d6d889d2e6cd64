/// <summary>
/// Expands a shorthand declaration into longhand declarations by sorting its values by token type.
/// Color-like tokens, line keywords, style keywords and the objects/spaces/ink/edges keywords each
/// go into their own list. Each non-empty list becomes one declaration appended to the caller's
/// list. GetDefaultValues supplies one default for each of the same four longhands in the same
/// order, and CreateDefault returns a bare instance for the base class.
/// </summary>
internal class BackgroundProperty : CssShorthandProperty {
	internal BackgroundProperty(CssValue keyword, System.Collections.Generic.IList<CssValue> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Background, keyword, values) {
	}

	private BackgroundProperty() {
	}

	/// <summary>
	/// Values keep their input order within each bucket, and repeats of a kind stay together. For
	/// example, [red, underline, dotted, blue] yields one TextDecorationColorProperty with [red,
	/// blue], one BackgroundLayer with [underline] and one TextDecorationItem with [dotted], and no
	/// BackgroundPosition. Declarations are added to the list passed in, and that same list is
	/// returned.
	/// </summary>
	protected override DeclarationList ParseBackground(System.Collections.Generic.IList<CssValue> values, DeclarationList declarations) {
		// An empty value list is rejected, and the exception carries the value from ivh() rather
		// than any single offending value.
		if (values.Count == 0) {
			throw new CssParseException(this.ivh());
		}
		System.Collections.Generic.IList<CssValue> colors = new System.Collections.Generic.List<CssValue>();
		System.Collections.Generic.IList<CssValue> lines = new System.Collections.Generic.List<CssValue>();
		System.Collections.Generic.IList<CssValue> styles = new System.Collections.Generic.List<CssValue>();
		System.Collections.Generic.IList<CssValue> skips = new System.Collections.Generic.List<CssValue>();
		for (int index = 0; index < values.Count; index++) {
			CssValue value = values[index];
			LanvoDex.General.Paper.Css.Parser.TokenType tokenType = value.xvw();
			switch (tokenType)
			{
			case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
			case LanvoDex.General.Paper.Css.Parser.TokenType.Hexcolor:
			case LanvoDex.General.Paper.Css.Parser.TokenType.Color:
				colors.Add(value);
				break;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUnderline:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOverline:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLineThrough:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBlink:
				lines.Add(value);
				break;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDotted:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDashed:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSolid:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDouble:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordWavy:
				styles.Add(value);
				break;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordObjects:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSpaces:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInk:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEdges:
				skips.Add(value);
				break;
			// Any other token type aborts the whole parse at the first unmatched value, before any
			// declaration has been added to the caller's list.
			default:
				throw new CssParseException(value);
			}
		}
		if (colors.Count != 0) {
			declarations.Add(new TextDecorationColorProperty(this.ivh(), colors));
		}
		if (lines.Count != 0) {
			declarations.Add(new BackgroundLayer(this.ivh(), lines));
		}
		if (styles.Count != 0) {
			declarations.Add(new TextDecorationItem(this.ivh(), styles));
		}
		if (skips.Count != 0) {
			declarations.Add(new BackgroundPosition(this.ivh(), skips));
		}
		return declarations;
	}

	protected override DeclarationList GetDefaultValues() {
		DeclarationList defaults = new DeclarationList();
		defaults.Add(TextDecorationColorProperty.CreateDefaultColor());
		defaults.Add(BackgroundLayer.alvc());
		defaults.Add(TextDecorationItem.ajys());
		defaults.Add(BackgroundPosition.alvb());
		return defaults;
	}

	protected override CssProperty<IPropertyValue> CreateDefault() {
		return new BackgroundProperty();
	}
}
