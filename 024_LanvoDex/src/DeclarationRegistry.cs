/*
 * Two parsers convert between CSS values and enum members, one for marquee speed and one for text
 * transform. Each has three conversions: ToStr turns a member into its string, the token overload
 * of TryParse matches on the token's type, and the string overload matches lowercased text. The
 * token overload reports failure by returning false. The string overload and ToStr throw
 * ArgumentException when nothing matches.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MarqueeSpeedParser : ValueParser<MarqueeSpeed>
{
    /// <summary>
    /// Any value outside the three listed members throws, for example an integer cast to
    /// MarqueeSpeed.
    /// </summary>
    public override string ToStr(MarqueeSpeed type)
    {
        switch (type)
        {
            case MarqueeSpeed.Slow:
                return "";
            case MarqueeSpeed.Normal:
                return "";
            case MarqueeSpeed.Fast:
                return "";
        }
        throw new System.ArgumentException("");
    }

    public override bool TryParse(CssToken2 token, out MarqueeSpeed type)
    {
        switch (token.GetTokenType())
        {
            case TokenType.KeywordSlow:
                type = MarqueeSpeed.Slow;
                return true;

            case TokenType.KeywordNormal:
                type = MarqueeSpeed.Normal;
                return true;

            case TokenType.KeywordFast:
                type = MarqueeSpeed.Fast;
                return true;
        }
        // On failure the out value is Slow, so callers must check the return value rather than the
        // out value.
        type = MarqueeSpeed.Slow;
        return false;
    }

    public override bool TryParse(string str, out MarqueeSpeed type)
    {
        // The input is lowercased before each comparison, so matching ignores case. A null str
        // throws NullReferenceException at ToLower. The checks run in order, and the first match
        // wins.
        if (string.Compare("", str.ToLower()) == 0)
        {
            type = MarqueeSpeed.Slow;
            return true;
        }

        if (string.Compare("", str.ToLower()) == 0)
        {
            type = MarqueeSpeed.Normal;
            return true;
        }

        if (string.Compare("", str.ToLower()) == 0)
        {
            type = MarqueeSpeed.Fast;
            return true;
        }
        // Unlike the token overload, a string that matches nothing throws instead of returning
        // false.
        throw new System.ArgumentException("");
    }
}


internal class TextTransformParser : ValueParser<TextTransform>
{
    public override string ToStr(TextTransform type)
    {
        // Covers five members; any other value throws.
        switch (type)
        {
            case TextTransform.Capitalize:
                return "";

            case TextTransform.Uppercase:
                return "";

            case TextTransform.Lowercase:
                return "";

            case TextTransform.None:
                return "";

            case TextTransform.FullWidth:
                return "";
        }
        throw new System.ArgumentException("");
    }

    public override bool TryParse(CssToken2 token, out TextTransform type)
    {
        switch (token.GetTokenType())
        {
            case TokenType.KeywordCapitalize:
                type = TextTransform.Capitalize;
                return true;

            case TokenType.KeywordUppercase:
                type = TextTransform.Uppercase;
                return true;

            case TokenType.KeywordLowercase:
                type = TextTransform.Lowercase;
                return true;

            case TokenType.KeywordNone:
                type = TextTransform.None;
                return true;

            case TokenType.KeywordFullWidth:
                type = TextTransform.FullWidth;
                return true;
        }
        // On failure the out value is Capitalize, so only the return value shows whether parsing
        // succeeded.
        type = TextTransform.Capitalize;
        return false;
    }
    public override bool TryParse(string str, out TextTransform type)
    {
        // This uses the same ordered, case-insensitive matching as the marquee parser, and the
        // first match wins.
        if (string.Compare("", str.ToLower()) == 0)
        {
            type = TextTransform.Capitalize;
            return true;
        }

        if (string.Compare("", str.ToLower()) == 0)
        {
            type = TextTransform.Uppercase;
            return true;
        }

        if (string.Compare("", str.ToLower()) == 0)
        {
            type = TextTransform.Lowercase;
            return true;
        }

        if (string.Compare("", str.ToLower()) == 0)
        {
            type = TextTransform.None;
            return true;
        }

        if (string.Compare("", str.ToLower()) == 0)
        {
            type = TextTransform.FullWidth;
            return true;
        }
        // A string that matches none of the literals throws ArgumentException.
        throw new System.ArgumentException("");
    }
}
