/*
 * Pairs a CSS token type with its regex and keeps one shared instance per type in a static cache.
 * Get builds the regex through TokenRegexFactory with the ExactlyStarts position on the first
 * request for a type. Later calls return that same cached instance.
 */
using System.Diagnostics;

[DebuggerDisplay("{type}")]
internal class TokenPattern {
	private static System.Collections.Generic.Dictionary<LanvoDex.General.Paper.Css.Parser.TokenType, TokenPattern> cache;
	private System.Text.RegularExpressions.Regex pattern;
	private LanvoDex.General.Paper.Css.Parser.TokenType type;
	public TokenPattern(LanvoDex.General.Paper.Css.Parser.TokenType type, System.Text.RegularExpressions.Regex pattern)
	{
		this.type = type;
		this.pattern = pattern;
	}

	public System.Text.RegularExpressions.Regex Pattern
	{
		get
		{
			return pattern;
		}
	}

	public LanvoDex.General.Paper.Css.Parser.TokenType Type
	{
		get
		{
			return type;
		}
	}

	public static TokenPattern Get(LanvoDex.General.Paper.Css.Parser.TokenType tokenType)
	{
		if (!cache.ContainsKey(tokenType))
		{
			// Created only on a cache miss, so each token type's regex is built just once.
			cache.Add(tokenType, new TokenPattern(tokenType, TokenRegexFactory.Create(tokenType, TokenRegexFactory.Position.ExactlyStarts)));
		}
		return cache[tokenType];
	}

	static TokenPattern()
	{
		// The static constructor creates the cache before any Get call can reach it.
		cache = new System.Collections.Generic.Dictionary<LanvoDex.General.Paper.Css.Parser.TokenType, TokenPattern>();
	}
}
