/*
 * Pairs a token type with the regex that recognizes it. A static per-type cache ensures each
 * type's regex is requested from the CSS token registry, with the ExactlyStarts position, only
 * once.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Parser;

[DebuggerDisplay("{type}")]
internal partial class TokenPattern
{
    private static Dictionary<TokenType, TokenPattern> patterns = new Dictionary<TokenType, TokenPattern>();
    private Regex expression;
    private TokenType type;

    public TokenPattern(TokenType type, Regex expression)
    {
        this.type = type;
        this.expression = expression;
    }

    public Regex Expression
    {
        get { return this.expression; }
    }

    public TokenType Kind
    {
        get { return this.type; }
    }

    public static TokenPattern GetPattern(TokenType type)
    {
        // The first request for a type builds and stores its pattern; later calls return that same
        // instance.
        if (!TokenPattern.patterns.ContainsKey(type))
        {
            TokenPattern.patterns.Add(type, new TokenPattern(type, CssTokenRegistry.GetRegex(type, CssTokenRegistry.Position.ExactlyStarts)));
        }
        return TokenPattern.patterns[type];
    }
}
