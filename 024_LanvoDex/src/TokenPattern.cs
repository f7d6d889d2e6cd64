/// <summary>
/// Keeps one shared TokenPattern per CSS token type, each pairing the type with the regex
/// CssRegexCache gives for the ExactlyStarts position; ForType builds an entry on first request and
/// returns that same instance afterwards.
/// </summary>
[System.Diagnostics.DebuggerDisplay("{type}")]
internal class TokenPattern
{
	private static System.Collections.Generic.Dictionary<LanvoDex.General.Paper.Css.Parser.TokenType, TokenPattern> patterns;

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

	public static TokenPattern ForType(LanvoDex.General.Paper.Css.Parser.TokenType type)
	{
		// On a miss the pattern is built once and stored, so later calls for that type skip
		// CssRegexCache.
		if (!patterns.ContainsKey(type))
		{
			patterns.Add(type, new TokenPattern(type, CssRegexCache.GetRegex(type, CssRegexCache.Position.ExactlyStarts)));
		}
		return patterns[type];
	}

	static TokenPattern()
	{
		// Runs before ForType can touch patterns, so the dictionary is never null there.
		patterns = new System.Collections.Generic.Dictionary<LanvoDex.General.Paper.Css.Parser.TokenType, TokenPattern>();
	}
}
