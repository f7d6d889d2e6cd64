// The shared lookups of the CSS token regex registry (015 CssTokenRegistry, CssTokenRegistry.RegexCache): the rules by token type (RegisterRule fills it) and the built regexes by (token type, position).
using System.Collections.Generic;
using System.Text.RegularExpressions;

internal static partial class CssTokenRegistry
{
    private static readonly Dictionary<LanvoDex.General.Paper.Css.Parser.TokenType, PatternInfo> tokenRules = new Dictionary<LanvoDex.General.Paper.Css.Parser.TokenType, PatternInfo>();

    private static readonly Dictionary<CacheKey, Regex> regexCache;

    // The rules by token type.
    private static Dictionary<LanvoDex.General.Paper.Css.Parser.TokenType, PatternInfo> qxb()
    {
        return tokenRules;
    }
}
