/*
 * Converts page-break values between the PageBreak enum and CSS in three ways: it checks an enum
 * value for output, matches raw text without regard to case, and maps the token type a TokenReader
 * reports. The same five members (Auto, Always, Avoid, Left and Right) are covered on every path.
 * The paths differ on unknown input: the string path throws ArgumentException, while the token
 * path returns false.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
internal class PageBreakConverter : CssEnumConverter<PageBreak>
{
    /// <summary>
    /// Any value outside the five named members, such as an integer cast to PageBreak, reaches the
    /// default branch and throws ArgumentException.
    /// </summary>
    public override string ToCssKeyword(PageBreak value)
    {
        switch (value)
        {
            case PageBreak.Auto:
            case PageBreak.Always:
            case PageBreak.Avoid:
            case PageBreak.Left:
            case PageBreak.Right:
                return "";
            default:
                throw new System.ArgumentException();
        }
    }

    public override bool TryParse(string text, out PageBreak result)
    {
        // Text is lowered first, so "Always" and "ALWAYS" both give PageBreak.Always; a null text
        // throws before any case is tested.
        switch (text.ToLower())
        {
            case "auto":
                result = PageBreak.Auto;
                return true;
            case "left":
                result = PageBreak.Left;
                return true;
            case "avoid":
                result = PageBreak.Avoid;
                return true;
            case "right":
                result = PageBreak.Right;
                return true;
            case "always":
                result = PageBreak.Always;
                return true;
            default:
                throw new System.ArgumentException();
        }
    }

    public override bool TryReadToken(TokenReader reader, out PageBreak result)
    {
        // Only the token type is inspected, so the keyword's spelling never matters on this path.
        switch (reader.ReadTokenType())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto:
                result = PageBreak.Auto;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAvoid:
                result = PageBreak.Avoid;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlways:
                result = PageBreak.Always;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLeft:
                result = PageBreak.Left;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRight:
                result = PageBreak.Right;
                return true;
            // The out parameter must be assigned even on failure, so Auto is filled in; callers
            // should rely on the false return, not on this value.
            default:
                result = PageBreak.Auto;
                return false;
        }
    }
}
