/*
 * Pairs a token type with its regular expression. ForType keeps one pattern per type in a static
 * dictionary shared by all callers, and builds the regex through TokenRegistry with the
 * ExactlyStarts position.
 */
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;
using System.Text.RegularExpressions;


[System.Diagnostics.DebuggerDisplay("{type}")]
internal class TokenPattern
{
	private static Dictionary<TokenType, TokenPattern> patterns;

	private Regex regex;

	private TokenType type;

	public TokenPattern(TokenType type, Regex regex)
	{
		this.type = type;
		this.regex = regex;
	}

	public Regex Regex()
	{
		return this.regex;
	}

	public TokenType PatternType()
	{
		return this.type;
	}

	public static TokenPattern ForType(TokenType type)
	{
		// The first request for a type builds and stores its pattern; later calls return that same
		// instance.
		if (!TokenPattern.patterns.ContainsKey(type))
		{
			TokenPattern.patterns.Add(type, new TokenPattern(type, TokenRegistry.CreateRegex(type, TokenRegistry.Position.ExactlyStarts)));
		}
		return TokenPattern.patterns[type];
	}

	static TokenPattern()
	{
		TokenPattern.patterns = new Dictionary<TokenType, TokenPattern>();
	}
}
