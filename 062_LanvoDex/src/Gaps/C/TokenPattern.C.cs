// The token pattern cache under the names of its other copies (015 TokenPattern.2: Get/Pattern/
// Type; 015 TokenPattern.3: GetOrCreate; 024 TokenPattern: ForType), which their callers use.
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Parser;

internal partial class TokenPattern
{
    public Regex Pattern
    {
        get { return this.Expression; }
    }

    public TokenType Type
    {
        get { return this.Kind; }
    }

    public static TokenPattern Get(TokenType type)
    {
        return GetPattern(type);
    }

    public static TokenPattern GetOrCreate(TokenType type)
    {
        return GetPattern(type);
    }

    public static TokenPattern ForType(TokenType type)
    {
        return GetPattern(type);
    }

    // 024 TokenPatterns' name (TokenMatcher.GetMatcher(type)).
    public static TokenPattern GetMatcher(TokenType type)
    {
        return GetPattern(type);
    }
}
