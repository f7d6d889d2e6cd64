/// <summary>
/// Splits a line-stacking shorthand into keyword sub-properties, one per recognised token, sorted
/// into three families (spr6051, spr4911, spr3746). CreateDefaultSubProperties supplies one default
/// for each family.
/// </summary>
internal class LineStackingShorthand : PropertyBuilderBase {
	internal LineStackingShorthand(CssTerm term, System.Collections.Generic.IList<CssTerm> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.LineStacking, term, values) {
	}

	private LineStackingShorthand() {
	}

	/// <summary>
	/// An empty token list throws. Each matching token is added on its own, so KeywordIncludeRuby
	/// followed by KeywordMaxHeight yields an spr4911 entry and then an spr6051 entry. A repeated
	/// keyword yields two entries of the same kind, and any token type outside the eight listed
	/// cases is skipped without error.
	/// </summary>
	protected override PropertyList ParseShorthand(System.Collections.Generic.IList<CssTerm> tokens, PropertyList list) {
		if (tokens.Count == 0) {
			throw new CssParseException(imf());
		}
		foreach (CssTerm token in tokens) {
			LanvoDex.General.Paper.Css.Parser.TokenType type = token.whw();
			switch (type) {
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInlineLineHeight:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBlockLineHeight:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMaxHeight:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordGridHeight:
					list.Add(new spr6051(imf(), new CssTerm[] { token }));
					break;
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordExcludeRuby:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordIncludeRuby:
					list.Add(new spr4911(imf(), new CssTerm[] { token }));
					break;
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordConsiderShifts:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDisregardShifts:
					list.Add(new spr3746(imf(), new CssTerm[] { token }));
					break;
			}
		}
		return list;
	}

	/// <summary>
	/// Defaults come in the fixed order spr6051, spr4911, spr3746, one entry each.
	/// </summary>
	protected override PropertyList CreateDefaultSubProperties() {
		PropertyList list = new PropertyList();
		list.Add(spr6051.wjb());
		list.Add(spr4911.ahgs());
		list.Add(spr3746.aiyf());
		return list;
	}

	protected override ValuePropertyBase<PropertyBuilderItem> CreateInstance() {
		return new LineStackingShorthand();
	}
}
