/*
 * Caches one token pattern per token type. Each pattern's regex is built on first request with the
 * ExactlyStarts position option and reused afterwards. The static constructor creates the shared
 * map before GetOrCreate can run.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Parser;

[DebuggerDisplay("{type}")]
internal class TokenPattern
{
    /// <summary>
    /// Cache of all token patterns already created
    /// </summary>
    private static Dictionary<TokenType, TokenPattern> typeMap;

    private Regex _regex;

    private TokenType type;

    /// <summary>
    /// Construct a token pattern
    /// </summary>
    public TokenPattern(TokenType type, Regex regex)
    {
        this.type = type;
        this._regex = regex;
    }

    public Regex Pattern
    {
        get { return this._regex; }
    }

    public TokenType Kind
    {
        get { return this.type; }
    }

    public static TokenPattern GetOrCreate(TokenType type)
    {
        // Each type is built only once, and later calls return the same instance from the map.
        if (!typeMap.ContainsKey(type))
        {
            typeMap.Add(type, new TokenPattern(type, TokenPatterns.BuildRegexFor(type, TokenPatterns.Position.ExactlyStarts)));
        }
        return typeMap[type];
    }

    static TokenPattern()
    {
        typeMap = new Dictionary<TokenType, TokenPattern>();
    }
}
