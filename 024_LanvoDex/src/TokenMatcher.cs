/*
 * Pairs a CSS token type with the regular expression that recognises it. GetMatcher builds each
 * matcher on first request and caches it per type in a static dictionary created by the static
 * constructor.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Parser;

[System.Diagnostics.DebuggerDisplay("{type}")]
internal class TokenMatcher {
    static Dictionary<TokenType, TokenMatcher> matchers;

    Regex pattern;

    TokenType type;

    public TokenMatcher(TokenType type, Regex pattern)
    {
        this.type = type;
        this.pattern = pattern;
    }

    public Regex Pattern() {
        return pattern;
    }

    public TokenType TokenKind() {
        return type;
    }

    /// <summary>
    /// Later calls for the same type return the cached instance instead of rebuilding the pattern.
    /// </summary>
    public static TokenMatcher GetMatcher(TokenType tokenType) {
        if (!matchers.ContainsKey(tokenType)) {
            matchers.Add(tokenType, new TokenMatcher(tokenType, CssTokenRegistry.BuildPattern(tokenType, CssTokenRegistry.Position.ExactlyStarts)));
        }

        return matchers[tokenType];
    }

    static TokenMatcher() {
        matchers = new Dictionary<TokenType, TokenMatcher>();
    }
}
