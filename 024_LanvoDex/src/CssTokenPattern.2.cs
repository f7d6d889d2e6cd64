/*
 * Maps each CSS token type to a CssTokenPattern that pairs the type with its regex. GetPattern
 * builds the pattern on first request and keeps it in a static dictionary, so later requests for
 * the same type return that same instance.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;

using LanvoDex.General.Paper.Css.Parser;


[DebuggerDisplay("{type}")]
sealed class CssTokenPattern
{
	static Dictionary<TokenType, CssTokenPattern> patterns;

	Regex regex;
	TokenType tokenType;

	public CssTokenPattern( TokenType tokenType, Regex regex )
	{
		this.tokenType = tokenType;
		this.regex = regex;
	}

	public Regex Regex()
	{
		return regex;
	}

	public TokenType TokenType()
	{
		return tokenType;
	}

	public static CssTokenPattern GetPattern( TokenType tokenType )
	{
		if (!patterns.ContainsKey(tokenType))
		{
			// The regex is requested in the ExactlyStarts position mode, and the pattern is built
			// only when the type is not yet in the dictionary.
			patterns.Add(tokenType, new CssTokenPattern(tokenType, TokenPatterns.GetRegex(tokenType, TokenPatterns.Position.ExactlyStarts)));
		}

		return patterns[tokenType];
	}

	static CssTokenPattern()
	{
		patterns = new Dictionary<TokenType, CssTokenPattern>();
	}
}
