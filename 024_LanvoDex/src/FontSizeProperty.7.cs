/*
 * Parses font size from its first value token into a sized value, choosing an absolute keyword, a
 * relative keyword or a length by the token's type.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
internal class FontSizeProperty : PropertyBase<CssSizedValue>
{

	internal FontSizeProperty(CssToken nameToken, IList<CssToken> tokens) : base(PropertyType.FontSize, nameToken, tokens)
	{
	}

	internal FontSizeProperty(CssSizedValue value) : base(PropertyType.FontSize, value)
	{
	}

	private FontSizeProperty()
	{
	}

	/// <summary>
	/// Only tokens[0] is read, and any later tokens are ignored. An empty list throws on the name
	/// token, since there is no value token to point to.
	/// </summary>
	internal override CssSizedValue ParseValue(IList<CssToken> tokens)
	{
		CssToken token;
		TokenType type;
		if (tokens.Count == 0)
		{
			throw new CssParseException(GetNameToken());
		}
		token = tokens[0];
		type = token.GetTokenType();
		switch (type)
		{
		// Absolute size keywords go through the enum matcher. A keyword the matcher rejects throws
		// rather than falling through to the length check.
		case TokenType.KeywordMedium:
		case TokenType.KeywordXXSmall:
		case TokenType.KeywordXSmall:
		case TokenType.KeywordSmall:
		case TokenType.KeywordLarge:
		case TokenType.KeywordXLarge:
		case TokenType.KeywordXXLarge:
		case TokenType.KeywordXXXLarge:
			CssEnumMatcher<AbsoluteFontSize> absoluteMatcher = new CssEnumMatcher<AbsoluteFontSize>();
			AbsoluteFontSize absoluteSize;
			if (absoluteMatcher.TryMatch(token, out absoluteSize))
			{
				return new CssSizedValue(token, absoluteSize);
			}
			throw new CssParseException(token);
		// Smaller and larger map to a relative size through their own matcher, with the same throw
		// on a failed match.
		case TokenType.KeywordSmaller:
		case TokenType.KeywordLarger:
			CssEnumMatcher<RelativeFontSize> relativeMatcher = new CssEnumMatcher<RelativeFontSize>();
			RelativeFontSize relativeSize;
			if (relativeMatcher.TryMatch(token, out relativeSize))
			{
				return new CssSizedValue(token, relativeSize);
			}
			throw new CssParseException(token);
		// Any other token type must match as a length; otherwise parsing fails on that token.
		default:
			CssLength length;
			if (new CssLengthMatcher().TryMatch(token, out length))
			{
				return new CssSizedValue(token, length);
			}
			throw new CssParseException(token);
		}
	}

	protected override PropertyBase<CssSizedValue> CreateInstance()
	{
		return new FontSizeProperty();
	}

	public static FontSizeProperty Initial
	{
		get
		{
			return new FontSizeProperty(CssSizedValue.CreateDefault());
		}
	}
}
