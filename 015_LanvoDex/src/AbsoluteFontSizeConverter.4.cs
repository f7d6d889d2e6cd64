/*
 * Maps the eight absolute font-size keywords, xx-small through xxx-large, to AbsoluteFontSize
 * values in three ways: from a parser token, from a string, and back to a string. TryParse and
 * Format are inverses, so a value read from text formats back to its lowercase keyword.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AbsoluteFontSizeConverter : CssPropertyReader<AbsoluteFontSize>
{
    public override bool TryRead(CssParser parser, out AbsoluteFontSize result)
    {
        // One token is taken from the parser and compared with the keyword tokens. Any other token
        // falls through to the false result below.
        var next = parser.Next();
        switch (next)
        {
            case TokenType.KeywordXXSmall:
                result = AbsoluteFontSize.XXSmall;
                return true;
            case TokenType.KeywordXSmall:
                result = AbsoluteFontSize.XSmall;
                return true;
            case TokenType.KeywordSmall:
                result = AbsoluteFontSize.Small;
                return true;
            case TokenType.KeywordMedium:
                result = AbsoluteFontSize.Medium;
                return true;
            case TokenType.KeywordLarge:
                result = AbsoluteFontSize.Large;
                return true;
            case TokenType.KeywordXLarge:
                result = AbsoluteFontSize.XLarge;
                return true;
            case TokenType.KeywordXXLarge:
                result = AbsoluteFontSize.XXLarge;
                return true;
            case TokenType.KeywordXXXLarge:
                result = AbsoluteFontSize.XXXLarge;
                return true;
        }

        // The out parameter must be assigned on every path. When false is returned, callers must
        // not read XXSmall as a parsed size.
        result = AbsoluteFontSize.XXSmall;
        return false;
    }

    public override bool TryParse(string name, out AbsoluteFontSize result)
    {
        // Lowercasing makes the match case-insensitive, so "X-Large" yields XLarge and formats
        // back as "x-large". A null name throws NullReferenceException here.
        string s = name.ToLower();

        switch (s)
        {
            case "xx-small": result = AbsoluteFontSize.XXSmall; return true;
            case "x-small": result = AbsoluteFontSize.XSmall; return true;
            case "small": result = AbsoluteFontSize.Small; return true;
            case "medium": result = AbsoluteFontSize.Medium; return true;
            case "large": result = AbsoluteFontSize.Large; return true;
            case "x-large": result = AbsoluteFontSize.XLarge; return true;
            case "xx-large": result = AbsoluteFontSize.XXLarge; return true;
            case "xxx-large": result = AbsoluteFontSize.XXXLarge; return true;
        }

        // Unlike TryRead, an unknown name throws instead of returning false, so callers cannot use
        // the return value to reject input.
        throw new System.ArgumentException("Invalid font size value");
    }

    public override string Format(AbsoluteFontSize value)
    {
        switch (value)
        {
            case AbsoluteFontSize.XXSmall: return "xx-small";
            case AbsoluteFontSize.XSmall: return "x-small";
            case AbsoluteFontSize.Small: return "small";
            case AbsoluteFontSize.Medium: return "medium";
            case AbsoluteFontSize.Large: return "large";
            case AbsoluteFontSize.XLarge: return "x-large";
            case AbsoluteFontSize.XXLarge: return "xx-large";
            case AbsoluteFontSize.XXXLarge: return "xxx-large";
        }
        // Reached only for values outside the eight named members, such as an integer cast to
        // AbsoluteFontSize.
        throw new System.ArgumentException("Invalid font size value");
    }
}
