/// <summary>
/// Pairs a token type with a regular expression and keeps one such pairing per type in a shared
/// static dictionary. Get builds the entry on first request from CssRegexBuilder.rtm with the
/// ExactlyStarts position, and later calls for the same type return that same instance.
/// </summary>
[System.Diagnostics.DebuggerDisplay("{type}")]
internal class CssTokenPattern
{
	// A map between the TokenType to the token that represents it
	private static System.Collections.Generic.Dictionary<LanvoDex.General.Paper.Css.Parser.TokenType, CssTokenPattern> patterns;

	private System.Text.RegularExpressions.Regex pattern;

	private LanvoDex.General.Paper.Css.Parser.TokenType type;

	public CssTokenPattern(LanvoDex.General.Paper.Css.Parser.TokenType type, System.Text.RegularExpressions.Regex pattern)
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

	public LanvoDex.General.Paper.Css.Parser.TokenType Kind
	{
		get
		{
			return type;
		}
	}

	public static CssTokenPattern Get(LanvoDex.General.Paper.Css.Parser.TokenType type)
	{
		if (!patterns.ContainsKey(type))
		{
			patterns.Add(type, new CssTokenPattern(type, CssRegexBuilder.rtm(type, CssRegexBuilder.Position.ExactlyStarts)));
		}
		return patterns[type];
	}

	/// <summary>
	/// Runs before any static member is used, so Get never sees a null map.
	/// </summary>
	static CssTokenPattern()
	{
		patterns = new System.Collections.Generic.Dictionary<LanvoDex.General.Paper.Css.Parser.TokenType, CssTokenPattern>();
	}
}
