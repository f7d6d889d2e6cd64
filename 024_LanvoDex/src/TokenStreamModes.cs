/*
 * Switches a TokenStream between lexing modes by replacing the set of token patterns it matches
 * and toggling strict matching. ReadRules installs a fixed token set for each Use value.
 * ResolveCachedRules builds a value token set per property type once and reuses it from a static
 * cache. ExpectTokens replaces the current patterns while AppendTokens extends them, so
 * ReadMarginBoxes only adds to whatever mode was set before it.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal static class TokenStreamModes
{
	/// <summary>
	/// Selects which token set ReadRules installs; each value maps to one case.
	/// </summary>
	internal enum Use
	{
		Rules,
		Properties,
		AttributeSelector,
		PageRules,
		MediaRules,
		KeyframesRules,
		CounterStyleRule
	}
	/// <summary>
	/// Filled lazily by ResolveCachedRules and shared by all callers for the life of the process,
	/// with one pattern list per PropertyType.
	/// </summary>
	private static Dictionary<PropertyType, IList<TokenPattern>> propertyPatterns;
	/// <summary>
	/// Returns the same stream it receives, reconfigured. A Use value with no matching case leaves
	/// the stream's patterns and strict flag untouched.
	/// </summary>
	public static TokenStream ReadRules(TokenStream stream, Use use)
	{
		switch (use)
		{
		// Keyframe selectors such as from, to and percentages like 50%, up to the opening brace.
		case TokenStreamModes.Use.KeyframesRules:
			stream.SetStrictMatching(true);
			TokenStreamModes.ExpectTokens(stream, new TokenType[]
			{
				TokenType.Ident,
				TokenType.LeftCurlyBracket,
				TokenType.KeywordFrom,
				TokenType.KeywordTo,
				TokenType.ValuePercent,
				TokenType.Comment,
				TokenType.S
			});
			break;
		// Declaration names inside a block: Colon separates a name from its value, Semicolon ends
		// a declaration and the closing brace ends the block.
		case TokenStreamModes.Use.Properties:
			stream.SetStrictMatching(true);
			TokenStreamModes.ExpectTokens(stream, new TokenType[]
			{
				TokenType.Ident,
				TokenType.RigthCurlyBracket,
				TokenType.Comma,
				TokenType.Colon,
				TokenType.Semicolon,
				TokenType.Comment,
				TokenType.S
			});
			break;
		case TokenStreamModes.Use.AttributeSelector:
			TokenStreamModes.ConfigureAttributeSelector(stream);
			break;
		case TokenStreamModes.Use.PageRules:
			stream.SetStrictMatching(true);
			TokenStreamModes.ExpectTokens(stream, new TokenType[]
			{
				TokenType.Page,
				TokenType.PageRuleFirst,
				TokenType.PageRuleLeft,
				TokenType.PageRuleRight,
				TokenType.LeftCurlyBracket,
				TokenType.S
			});
			break;
		// Media queries: media type keywords, And/Not/Only, and bracketed features with lengths,
		// resolutions, aspect ratios or plain numbers, up to the opening brace.
		case TokenStreamModes.Use.MediaRules:
			stream.SetStrictMatching(true);
			TokenStreamModes.ExpectTokens(stream, new TokenType[]
			{
				TokenType.Media,
				TokenType.Colon,
				TokenType.KeywordAll,
				TokenType.KeywordBraille,
				TokenType.KeywordEmbossed,
				TokenType.KeywordHandheld,
				TokenType.KeywordPrint,
				TokenType.KeywordProjection,
				TokenType.KeywordScreen,
				TokenType.KeywordSpeech,
				TokenType.KeywordTty,
				TokenType.KeywordTv,
				TokenType.Comma,
				TokenType.LeftCurlyBracket,
				TokenType.And,
				TokenType.Not,
				TokenType.Only,
				TokenType.LeftRoundBracket,
				TokenType.RigthRoundBracket,
				TokenType.Ident,
				TokenType.ValueEms,
				TokenType.ValueExs,
				TokenType.ValuePx,
				TokenType.ValueCm,
				TokenType.ValueMm,
				TokenType.ValueIn,
				TokenType.ValuePt,
				TokenType.ValuePc,
				TokenType.ValueDpi,
				TokenType.ValueDpcm,
				TokenType.AspectRatio,
				TokenType.Number,
				TokenType.S
			});
			break;
		// Top-level mode for selectors and the starts of at-rules; the only case here that ends
		// with strict matching off.
		case TokenStreamModes.Use.Rules:
			TokenStreamModes.ConfigureRules(stream);
			break;
		case TokenStreamModes.Use.CounterStyleRule:
			stream.SetStrictMatching(true);
			TokenStreamModes.ExpectTokens(stream, new TokenType[]
			{
				TokenType.Ident,
				TokenType.String,
				TokenType.Number,
				TokenType.LeftCurlyBracket,
				TokenType.RigthCurlyBracket,
				TokenType.Comment,
				TokenType.Colon,
				TokenType.Semicolon,
				TokenType.Comma,
				TokenType.S
			});
			break;
		}
		return stream;
	}
	public static TokenStream ResolveCachedRules(TokenStream stream, CssPropertyInfo property)
	{
		// Built only the first time a PropertyType is seen, so a later property with the same type
		// reuses the first list even if its ValueTokens differ.
		if (!TokenStreamModes.propertyPatterns.ContainsKey(property.PropertyType()))
		{
			IList<TokenPattern> list = new List<TokenPattern>();
			TokenType[] array = property.ValueTokens();
			for (int i = 0; i < array.Length; i++)
			{
				TokenType tokenType = array[i];
				list.Add(TokenPattern.ForType(tokenType));
			}
			// Structural tokens follow the value tokens so that separators, comments, whitespace
			// and the block's closing brace are still matched while a value is read.
			list.Add(TokenPattern.ForType(TokenType.RigthCurlyBracket));
			list.Add(TokenPattern.ForType(TokenType.Comma));
			list.Add(TokenPattern.ForType(TokenType.Colon));
			list.Add(TokenPattern.ForType(TokenType.Semicolon));
			list.Add(TokenPattern.ForType(TokenType.Comment));
			list.Add(TokenPattern.ForType(TokenType.S));
			TokenStreamModes.propertyPatterns.Add(property.PropertyType(), list);
		}
		// Unlike the strict fixed modes, value reading runs with strict matching off.
		stream.ClearPatterns();
		stream.SetStrictMatching(false);
		stream.SetPatterns(TokenStreamModes.propertyPatterns[property.PropertyType()]);
		return stream;
	}
	/// <summary>
	/// Replaces rather than extends: ClearPatterns drops every pattern set by an earlier mode.
	/// </summary>
	public static void ExpectTokens(TokenStream stream, params TokenType[] tokenTypes)
	{
		stream.ClearPatterns();
		TokenStreamModes.AppendTokens(stream, tokenTypes);
	}
	/// <summary>
	/// Adds one pattern per type in the given order without clearing, so repeated calls accumulate.
	/// </summary>
	public static void AppendTokens(TokenStream stream, params TokenType[] tokenTypes)
	{
		TokenType[] array = tokenTypes;
		for (int i = 0; i < array.Length; i++)
		{
			TokenType tokenType = array[i];
			stream.AddPattern(TokenPattern.ForType(tokenType));
		}
	}
	/// <summary>
	/// Inside square brackets: the attribute name, match operators such as BeginsWith or Contains,
	/// and a quoted value, up to the closing square bracket.
	/// </summary>
	private static void ConfigureAttributeSelector(TokenStream stream)
	{
		stream.SetStrictMatching(true);
		TokenStreamModes.ExpectTokens(stream, new TokenType[]
		{
			TokenType.Ident,
			TokenType.RigthSquareBracket,
			TokenType.Equal,
			TokenType.InList,
			TokenType.Hyphenated,
			TokenType.BeginsWith,
			TokenType.EndsWith,
			TokenType.Contains,
			TokenType.String,
			TokenType.Ampersand,
			TokenType.VerticalLine,
			TokenType.GreaterThanSign,
			TokenType.LessThanSign,
			TokenType.Tilde,
			TokenType.S
		});
	}
	/// <summary>
	/// Strict matching is switched off only after the patterns are set.
	/// </summary>
	private static void ConfigureRules(TokenStream stream)
	{
		TokenStreamModes.ExpectTokens(stream, new TokenType[]
		{
			TokenType.Attribute,
			TokenType.Class,
			TokenType.Id,
			TokenType.Comma,
			TokenType.Function,
			TokenType.LeftCurlyBracket,
			TokenType.RigthRoundBracket,
			TokenType.Plus,
			TokenType.GreaterThanSign,
			TokenType.Tilde,
			TokenType.Cdo,
			TokenType.Cdc,
			TokenType.Comment,
			TokenType.BadComment,
			TokenType.S,
			TokenType.Universal,
			TokenType.Type,
			TokenType.Pseudo,
			TokenType.Page,
			TokenType.Media,
			TokenType.Import,
			TokenType.Namespace,
			TokenType.Charset,
			TokenType.Keyframes,
			TokenType.CounterStyle,
			TokenType.FontFaceRule
		});
		stream.SetStrictMatching(false);
	}
	/// <summary>
	/// Extends the current patterns with the sixteen page margin box names instead of replacing
	/// them. A later ExpectTokens or ReadRules call removes them again.
	/// </summary>
	public static void ReadMarginBoxes(TokenStream stream)
	{
		TokenStreamModes.AppendTokens(stream, new TokenType[]
		{
			TokenType.TopLeftCornerSym,
			TokenType.TopLeftSym,
			TokenType.TopCenterSym,
			TokenType.TopRightSym,
			TokenType.TopRightCornerSym,
			TokenType.BottomLeftCornerSym,
			TokenType.BottomLeftSym,
			TokenType.BottomCenterSym,
			TokenType.BottomRightSym,
			TokenType.BottomRightCornerSym,
			TokenType.LeftTopSym,
			TokenType.LeftMiddleSym,
			TokenType.LeftBottomSym,
			TokenType.RightTopSym,
			TokenType.RightMiddleSym,
			TokenType.RightBottomSym
		});
	}
	/// <summary>
	/// Creates the cache before any method can read it, so ResolveCachedRules can call ContainsKey
	/// without a null check.
	/// </summary>
	static TokenStreamModes()
	{
		TokenStreamModes.propertyPatterns = new Dictionary<PropertyType, IList<TokenPattern>>();
	}
}
