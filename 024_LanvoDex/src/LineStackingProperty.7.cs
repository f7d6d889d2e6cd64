/// <summary>
/// Parses the line-stacking shorthand by turning each recognised keyword term into its own
/// single-term value. Strategy keywords become LineStackingStrategyProperty, shift keywords become
/// ShiftsValue, and ruby keywords become RubyValue. DefaultValues supplies one default of each, in
/// strategy, ruby, shifts order.
/// </summary>
internal class LineStackingProperty : ShorthandProperty
{
	internal LineStackingProperty(CssTerm nameTerm, global::System.Collections.Generic.IList<CssTerm> terms)
		: base(global::LanvoDex.General.Paper.Css.Model.PropertyType.LineStacking, nameTerm, terms)
	{
	}

	private LineStackingProperty()
	{
	}

	protected override AnimationItemList ParseTokens(global::System.Collections.Generic.IList<CssTerm> terms, AnimationItemList values)
	{
		// An empty list throws with the name term, while a non-empty list always returns values.
		if (terms.Count != 0)
		{
			global::System.Collections.Generic.IEnumerator<CssTerm> enumerator = terms.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					CssTerm current = enumerator.Current;
					global::LanvoDex.General.Paper.Css.Parser.TokenType tokenType = current.GetTokenType();
					// Values follow input order, one per term, so "include-ruby grid-height" adds
					// RubyValue then LineStackingStrategyProperty. A repeated keyword adds two
					// entries. With no default case, an unrecognised token type is skipped
					// silently rather than raising.
					switch (tokenType)
					{
					case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBlockLineHeight:
					case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInlineLineHeight:
					case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMaxHeight:
					case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordGridHeight:
						values.Add(new LineStackingStrategyProperty(NameTerm(), new CssTerm[] { current }));
						break;
					case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDisregardShifts:
					case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordConsiderShifts:
						values.Add(new ShiftsValue(NameTerm(), new CssTerm[] { current }));
						break;
					case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordExcludeRuby:
					case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordIncludeRuby:
						values.Add(new RubyValue(NameTerm(), new CssTerm[] { current }));
						break;
					}
				}
			}
			finally
			{
				// The finally block releases the enumerator even when a value constructor throws
				// partway through the terms.
				if (enumerator != null)
				{
					enumerator.Dispose();
				}
			}
			return values;
		}
		throw new CssParseException(NameTerm());
	}

	protected override AnimationItemList DefaultValues()
	{
		AnimationItemList list = new AnimationItemList();
		list.Add(LineStackingStrategyProperty.Default());
		list.Add(RubyValue.CreateDefault());
		list.Add(ShiftsValue.CreateDefault());
		return list;
	}

	protected override CssProperty<PropertyValue> CreateInstance()
	{
		return new LineStackingProperty();
	}
}
