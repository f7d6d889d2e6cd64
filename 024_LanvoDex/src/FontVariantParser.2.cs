/*
 * Parses the FontVariant property value into a list of sub-feature nodes. ParseVariants reads the
 * tokens through one enumerator. A leading normal or none keyword expands into one node for each
 * of six node kinds and ends parsing. Otherwise CreateVariantNode maps every token to a single
 * node chosen by its token type. CreateDefaultVariantNodes builds one default node of each kind,
 * and CreateFactory returns a new instance made by the private constructor.
 */
using System.Collections.Generic;

internal class FontVariantParser : ListPropertyHandler
{
	internal FontVariantParser(ComponentValue token, IList<ComponentValue> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariant, token, values)
	{
	}

	private FontVariantParser() : base()
	{
	}

	protected override AnimationList ParseVariants(IList<ComponentValue> values, AnimationList items)
	{
		// The enumerator is advanced once here, and its first token is reused by the two keyword
		// checks and by the do-while loop below. The loop therefore must not call MoveNext before
		// its first pass.
		IEnumerator<ComponentValue> enumerator = values.GetEnumerator();
		if (!enumerator.MoveNext())
		{
			throw new CssParseException(imw());
		}

		// When normal is the first token, all six nodes share that same token and any tokens after
		// it are never read. For example, "normal small-caps" yields six nodes that all hold
		// normal.
		if (enumerator.Current.wjr() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal)
		{
			items.Add(new LigatureNode(imw(), new ComponentValue[] { enumerator.Current }));
			items.Add(new CaseNode(imw(), new ComponentValue[] { enumerator.Current }));
			items.Add(new NumericNode(imw(), new ComponentValue[] { enumerator.Current }));
			items.Add(new FontFeatureNode(imw(), new ComponentValue[] { enumerator.Current }));
			items.Add(new FractionNode(imw(), new ComponentValue[] { enumerator.Current }));
			items.Add(new PositionAlignNode(imw(), new ComponentValue[] { enumerator.Current }));
			return items;
		}

		// When none is the first token, FontFeatureNode keeps the original none token. Each of the
		// other five nodes gets a new KeywordNormal token built from PdfNamedAction.b with
		// argument 4 and from wjs() of the none token. As with normal, later tokens are ignored.
		if (enumerator.Current.wjr() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone)
		{
			items.Add(new LigatureNode(imw(), new ComponentValue[] { new ComponentValue(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal, enumerator.Current.wjs()) }));
			items.Add(new CaseNode(imw(), new ComponentValue[] { new ComponentValue(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal, enumerator.Current.wjs()) }));
			items.Add(new NumericNode(imw(), new ComponentValue[] { new ComponentValue(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal, enumerator.Current.wjs()) }));
			items.Add(new FontFeatureNode(imw(), new ComponentValue[] { enumerator.Current }));
			items.Add(new FractionNode(imw(), new ComponentValue[] { new ComponentValue(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal, enumerator.Current.wjs()) }));
			items.Add(new PositionAlignNode(imw(), new ComponentValue[] { new ComponentValue(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal, enumerator.Current.wjs()) }));
			return items;
		}

		// The do-while handles the token already current before advancing. For "small-caps
		// slashed-zero" it adds a CaseNode and then a FractionNode: one node per token, in input
		// order, with repeated kinds not merged.
		do
		{
			items.Add(CreateVariantNode(enumerator.Current));
		}
		while (enumerator.MoveNext());

		return items;
	}

	/// <summary>
	/// Maps one token to a new node holding only that token, with the switch choosing the node
	/// kind. For example, KeywordOrdinal gives a FractionNode and KeywordUnicase gives a CaseNode.
	/// </summary>
	private AnimationItem CreateVariantNode(ComponentValue token)
	{
		LanvoDex.General.Paper.Css.Parser.TokenType type = token.wjr();
		switch (type)
		{
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSub:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSuper:
				return new PositionAlignNode(imw(), new ComponentValue[] { token });
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordStylistic:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHistoricalForms:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordStyleset:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCharacterVariant:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSwash:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOrnaments:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAnnotation:
				return new LigatureNode(imw(), new ComponentValue[] { token });
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSmallCaps:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAllSmallCaps:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordPetiteCaps:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAllPetiteCaps:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTitlingCaps:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUnicase:
				return new CaseNode(imw(), new ComponentValue[] { token });
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRuby:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordJis78:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordJis83:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordJis90:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordJis04:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSimplified:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTraditional:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFullWidth:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordProportionalWidth:
				return new NumericNode(imw(), new ComponentValue[] { token });
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCommonLigatures:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNoCommonLigatures:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDiscretionaryLigatures:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNoDiscretionaryLigatures:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHistoricalLigatures:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNoHistoricalLigatures:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordContextual:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNoContextual:
				return new FontFeatureNode(imw(), new ComponentValue[] { token });
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLiningNums:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOldstyleNums:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordProportionalNums:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTabularNums:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDiagonalFractions:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordStackedFractions:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOrdinal:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSlashedZero:
				return new FractionNode(imw(), new ComponentValue[] { token });
			// Any other token type throws at that token, including normal or none after the first
			// position. Nodes for earlier tokens have already been added to items by then.
			default:
				throw new CssParseException(token);
		}
	}

	/// <summary>
	/// Creates the same six kinds, in the same order, as the normal and none expansions in
	/// ParseVariants.
	/// </summary>
	protected override AnimationList CreateDefaultVariantNodes()
	{
		AnimationList list = new AnimationList();
		list.Add(LigatureNode.ajaf());
		list.Add(CaseNode.wkz());
		list.Add(NumericNode.abwi());
		list.Add(FontFeatureNode.ygr());
		list.Add(FractionNode.wky());
		list.Add(PositionAlignNode.kyz());
		return list;
	}

	protected override PropertyBase<AnimationValue> CreateFactory()
	{
		return new FontVariantParser();
	}
}
