/*
 * Expands a font-variant shorthand into six longhand parts: alternates, caps, the group built as
 * RubyValue, ligatures, numeric and sub/super. The keywords normal and none fill all six parts at
 * once. Any other token is routed by CreateLonghandValue to exactly one part. CreateDefaultItems
 * supplies the same six parts from static defaults, and CreateFactory returns a blank instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontVariantProperty : ShorthandProperty
{
	internal FontVariantProperty(CssValue3 source, IList<CssValue3> values)
		: base(PropertyType.FontVariant, source, values)
	{
	}

	private FontVariantProperty()
	{
	}

	/// <summary>
	/// Drives the enumerator by hand so the first token can be inspected and then reused as the
	/// first pass of the do-while loop below. An empty list throws, with the result of ivg() as the
	/// reported value.
	/// </summary>
	protected override PropertyList ExpandTokens(IList<CssValue3> values, PropertyList items)
	{
		IEnumerator<CssValue3> enumerator = values.GetEnumerator();
		if (!enumerator.MoveNext())
		{
			throw new CssParseException(ivg());
		}

		CssValue3 containerValue = enumerator.Current;
		TokenType tokenType = containerValue.xog();
		// Normal is a whole-value keyword: all six parts get that same token, and any later tokens
		// are ignored because the method returns here.
		if (tokenType == TokenType.KeywordNormal)
		{
			items.Add(new AlternatesValue(ivg(), new CssValue3[1] { containerValue }));
			items.Add(new FontVariantCapsProperty(ivg(), new CssValue3[1] { containerValue }));
			items.Add(new RubyValue(ivg(), new CssValue3[1] { containerValue }));
			items.Add(new LigatureValue(ivg(), new CssValue3[1] { containerValue }));
			items.Add(new FontVariantNumericProperty(ivg(), new CssValue3[1] { containerValue }));
			items.Add(new SubSuperValue(ivg(), new CssValue3[1] { containerValue }));
			return items;
		}

		// None sets only the ligatures to the original token. The other five parts each get a new
		// KeywordNormal token, made from the same PdfNamedAction.b call and carrying
		// containerValue.xoh(). Later tokens are ignored here too.
		if (tokenType == TokenType.KeywordNone)
		{
			items.Add(new AlternatesValue(ivg(), new CssValue3[1]
			{
				new CssValue3(LanvoDex.Actions.PdfNamedAction.b("", 18), TokenType.KeywordNormal, containerValue.xoh())
			}));
			items.Add(new FontVariantCapsProperty(ivg(), new CssValue3[1]
			{
				new CssValue3(LanvoDex.Actions.PdfNamedAction.b("", 18), TokenType.KeywordNormal, containerValue.xoh())
			}));
			items.Add(new RubyValue(ivg(), new CssValue3[1]
			{
				new CssValue3(LanvoDex.Actions.PdfNamedAction.b("", 18), TokenType.KeywordNormal, containerValue.xoh())
			}));
			items.Add(new LigatureValue(ivg(), new CssValue3[1] { containerValue }));
			items.Add(new FontVariantNumericProperty(ivg(), new CssValue3[1]
			{
				new CssValue3(LanvoDex.Actions.PdfNamedAction.b("", 18), TokenType.KeywordNormal, containerValue.xoh())
			}));
			items.Add(new SubSuperValue(ivg(), new CssValue3[1]
			{
				new CssValue3(LanvoDex.Actions.PdfNamedAction.b("", 18), TokenType.KeywordNormal, containerValue.xoh())
			}));
			return items;
		}

		// The first token is still Current, so it is converted before MoveNext is called again.
		// Example: KeywordSmallCaps then KeywordSlashedZero yields a FontVariantCapsProperty
		// followed by a FontVariantNumericProperty. Only the parts that have tokens are added, and
		// repeats of one part are not merged.
		do
		{
			items.Add(CreateLonghandValue(enumerator.Current));
		}
		while (enumerator.MoveNext());

		return items;
	}

	/// <summary>
	/// Maps one keyword token to the single part it belongs to. Any token outside these groups
	/// throws CssParseException with that token, including KeywordNormal or KeywordNone after the
	/// first position. Items added before the failure stay in the list.
	/// </summary>
	private Declaration CreateLonghandValue(CssValue3 value)
	{
		switch (value.xog())
		{
		case TokenType.KeywordStylistic:
		case TokenType.KeywordHistoricalForms:
		case TokenType.KeywordStyleset:
		case TokenType.KeywordCharacterVariant:
		case TokenType.KeywordSwash:
		case TokenType.KeywordOrnaments:
		case TokenType.KeywordAnnotation:
			return new AlternatesValue(ivg(), new CssValue3[1] { value });
		case TokenType.KeywordSmallCaps:
		case TokenType.KeywordAllSmallCaps:
		case TokenType.KeywordPetiteCaps:
		case TokenType.KeywordAllPetiteCaps:
		case TokenType.KeywordTitlingCaps:
		case TokenType.KeywordUnicase:
			return new FontVariantCapsProperty(ivg(), new CssValue3[1] { value });
		// The JIS, simplified/traditional, width and ruby keywords all go to RubyValue.
		case TokenType.KeywordJis78:
		case TokenType.KeywordJis83:
		case TokenType.KeywordJis90:
		case TokenType.KeywordJis04:
		case TokenType.KeywordSimplified:
		case TokenType.KeywordTraditional:
		case TokenType.KeywordFullWidth:
		case TokenType.KeywordProportionalWidth:
		case TokenType.KeywordRuby:
			return new RubyValue(ivg(), new CssValue3[1] { value });
		case TokenType.KeywordCommonLigatures:
		case TokenType.KeywordNoCommonLigatures:
		case TokenType.KeywordDiscretionaryLigatures:
		case TokenType.KeywordNoDiscretionaryLigatures:
		case TokenType.KeywordHistoricalLigatures:
		case TokenType.KeywordNoHistoricalLigatures:
		case TokenType.KeywordContextual:
		case TokenType.KeywordNoContextual:
			return new LigatureValue(ivg(), new CssValue3[1] { value });
		case TokenType.KeywordLiningNums:
		case TokenType.KeywordOldstyleNums:
		case TokenType.KeywordProportionalNums:
		case TokenType.KeywordTabularNums:
		case TokenType.KeywordDiagonalFractions:
		case TokenType.KeywordStackedFractions:
		case TokenType.KeywordOrdinal:
		case TokenType.KeywordSlashedZero:
			return new FontVariantNumericProperty(ivg(), new CssValue3[1] { value });
		// KeywordSub and KeywordSuper are the only tokens accepted for the sub/super part.
		case TokenType.KeywordSub:
		case TokenType.KeywordSuper:
			return new SubSuperValue(ivg(), new CssValue3[1] { value });
		default:
			throw new CssParseException(value);
		}
	}

	/// <summary>
	/// The same six parts in the same order as the normal branch, each taken from its type's static
	/// default.
	/// </summary>
	protected override PropertyList CreateDefaultItems()
	{
		PropertyList items = new PropertyList();
		items.Add(AlternatesValue.aleu());
		items.Add(FontVariantCapsProperty.CreateNormal());
		items.Add(RubyValue.adnv());
		items.Add(LigatureValue.zrw());
		items.Add(FontVariantNumericProperty.CreateNormal());
		items.Add(SubSuperValue.lia());
		return items;
	}

	/// <summary>
	/// Returns a new instance with no source or values, built through the private constructor.
	/// </summary>
	protected override PropertyBase<FontValueType> CreateFactory()
	{
		return new FontVariantProperty();
	}
}
