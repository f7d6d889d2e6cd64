/*
 * Expands the font-variant shorthand into its six longhands: alternates, caps, east-asian,
 * ligatures, numeric and position. A single "normal" or "none" keyword sets all six at once. Any
 * other input is read token by token, and CreateSubValue sends each keyword to the longhand it
 * belongs to. Empty input and unknown keywords raise CssParseException. GetInitialProperties lists
 * the same six longhands with their defaults, in the same order the keyword cases use.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Collections.Generic;

internal class FontVariantShorthand : CssPropertyBase
{
	internal FontVariantShorthand(CssToken token, IList<CssToken> tokens)
		: base(PropertyType.FontVariant, token, tokens)
	{ }

	private FontVariantShorthand()
	{ }

	protected override AnimationValueList ExpandList(IList<CssToken> tokens, AnimationValueList values)
	{
		// An enumerator is used so the first token can be examined on its own and then reused as
		// the start of the do/while loop below.
		IEnumerator<CssToken> enumerator = tokens.GetEnumerator();
		if (!enumerator.MoveNext())
		{
			// With no tokens there is no offending token to report, so the shorthand's own token
			// is named in the error.
			throw new CssParseException(Token);
		}

		// A leading "normal" or "none" must stand alone.
		if ((enumerator.Current.Type == TokenType.KeywordNormal || enumerator.Current.Type == TokenType.KeywordNone) && tokens.Count > 1)
		{
			// The error names the second token, the first one that is not allowed. For example,
			// "none small-caps" fails on "small-caps".
			throw new CssParseException(tokens[1]);
		}

		// "normal" sets all six longhands to normal.
		if (enumerator.Current.Type == TokenType.KeywordNormal)
		{
			values.Add(new FontVariantAlternates(Token, new CssToken[] { enumerator.Current }));
			values.Add(new FontVariantCaps(Token, new CssToken[] { enumerator.Current }));
			values.Add(new FontVariantEastAsian(Token, new CssToken[] { enumerator.Current }));
			values.Add(new FontVariantLigatures(Token, new CssToken[] { enumerator.Current }));
			values.Add(new FontVariantNumeric(Token, new CssToken[] { enumerator.Current }));
			values.Add(new FontVariantPosition(Token, new CssToken[] { enumerator.Current }));
		}
		else if (enumerator.Current.Type == TokenType.KeywordNone)
		{
			// For "none", only ligatures keeps the original token. The other five longhands get a
			// fresh "normal" token at the same index, so error positions still point into the
			// source.
			values.Add(new FontVariantAlternates(Token, new CssToken[] { new CssToken("normal", TokenType.KeywordNormal, enumerator.Current.Index) }));
			values.Add(new FontVariantCaps(Token, new CssToken[] { new CssToken("normal", TokenType.KeywordNormal, enumerator.Current.Index) }));
			values.Add(new FontVariantEastAsian(Token, new CssToken[] { new CssToken("normal", TokenType.KeywordNormal, enumerator.Current.Index) }));
			values.Add(new FontVariantLigatures(Token, new CssToken[] { enumerator.Current }));
			values.Add(new FontVariantNumeric(Token, new CssToken[] { new CssToken("normal", TokenType.KeywordNormal, enumerator.Current.Index) }));
			values.Add(new FontVariantPosition(Token, new CssToken[] { new CssToken("normal", TokenType.KeywordNormal, enumerator.Current.Index) }));
		}
		else
		{
			// The first token is already current, so a do/while is needed to handle it before
			// MoveNext moves on. Each token becomes one longhand entry, and nothing here merges or
			// rejects repeats. "small-caps unicase" therefore adds two FontVariantCaps entries.
			do
			{
				values.Add(CreateSubValue(enumerator.Current));
			}
			while (enumerator.MoveNext());
		}
		return values;
	}

	/// <summary>
	/// Maps one keyword to the longhand it belongs to, passing the keyword token through unchanged.
	/// "normal" and "none" are not listed, so after the first position they fall to the default and
	/// throw. For example, "small-caps normal" fails on "normal".
	/// </summary>
	private AnimationValue CreateSubValue(CssToken value)
	{
		switch (value.Type)
		{
			case TokenType.KeywordSmallCaps:
			case TokenType.KeywordAllSmallCaps:
			case TokenType.KeywordPetiteCaps:
			case TokenType.KeywordAllPetiteCaps:
			case TokenType.KeywordTitlingCaps:
			case TokenType.KeywordUnicase:
				return new FontVariantCaps(Token, new CssToken[] { value });
			case TokenType.KeywordCommonLigatures:
			case TokenType.KeywordNoCommonLigatures:
			case TokenType.KeywordDiscretionaryLigatures:
			case TokenType.KeywordNoDiscretionaryLigatures:
			case TokenType.KeywordHistoricalLigatures:
			case TokenType.KeywordNoHistoricalLigatures:
			case TokenType.KeywordContextual:
			case TokenType.KeywordNoContextual:
				return new FontVariantLigatures(Token, new CssToken[] { value });
			case TokenType.KeywordLiningNums:
			case TokenType.KeywordOldstyleNums:
			case TokenType.KeywordProportionalNums:
			case TokenType.KeywordTabularNums:
			case TokenType.KeywordDiagonalFractions:
			case TokenType.KeywordStackedFractions:
			case TokenType.KeywordOrdinal:
			case TokenType.KeywordSlashedZero:
				return new FontVariantNumeric(Token, new CssToken[] { value });
			case TokenType.KeywordJis78:
			case TokenType.KeywordJis83:
			case TokenType.KeywordJis90:
			case TokenType.KeywordJis04:
			case TokenType.KeywordSimplified:
			case TokenType.KeywordTraditional:
			case TokenType.KeywordFullWidth:
			case TokenType.KeywordProportionalWidth:
			case TokenType.KeywordRuby:
				return new FontVariantEastAsian(Token, new CssToken[] { value });
			case TokenType.KeywordStylistic:
			case TokenType.KeywordHistoricalForms:
			case TokenType.KeywordStyleset:
			case TokenType.KeywordCharacterVariant:
			case TokenType.KeywordSwash:
			case TokenType.KeywordOrnaments:
			case TokenType.KeywordAnnotation:
				return new FontVariantAlternates(Token, new CssToken[] { value });
			case TokenType.KeywordSuper:
			case TokenType.KeywordSub:
				return new FontVariantPosition(Token, new CssToken[] { value });
			// An unknown keyword fails with the offending token itself, not the shorthand's token.
			default:
				throw new CssParseException(value);
		}
	}

	protected override AnimationValueList GetInitialProperties()
	{
		AnimationValueList values = new AnimationValueList();
		values.Add(FontVariantAlternates.CreateDefault());
		values.Add(FontVariantCaps.CreateDefault());
		values.Add(FontVariantEastAsian.CreateDefault());
		values.Add(FontVariantLigatures.CreateDefault());
		values.Add(FontVariantNumeric.CreateDefault());
		values.Add(FontVariantPosition.CreateDefault());
		return values;
	}

	protected override PropertyBase<CssValue> CreateInstance()
	{
		return new FontVariantShorthand();
	}
}
