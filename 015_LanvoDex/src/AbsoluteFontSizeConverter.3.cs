/*
 * Maps the eight CSS absolute font-size keywords to and from the AbsoluteFontSize enum in three
 * ways. Format turns an enum value into a string taken from PdfNamedAction.b. TryParseToken reads
 * the keyword type of a token from the CSS tokenizer, and TryParse matches a plain string without
 * regard to case. The two parse paths fail differently: the token path returns false, while the
 * string path throws.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class AbsoluteFontSizeConverter : CssEnumConverter<AbsoluteFontSize>
{
    public override string Format(AbsoluteFontSize v)
    {
        // Each known member returns its own PdfNamedAction.b call. A value cast from an integer
        // outside the enum matches no case and reaches the throw below.
        switch (v)
        {
            case AbsoluteFontSize.XSmall:
                return PdfNamedAction.b("", 18);

            case AbsoluteFontSize.Large:
                return PdfNamedAction.b("", 18);

            case AbsoluteFontSize.XLarge:
                return PdfNamedAction.b("", 18);

            case AbsoluteFontSize.XXSmall:
                return PdfNamedAction.b("", 18);

            case AbsoluteFontSize.XXLarge:
                return PdfNamedAction.b("", 18);

            case AbsoluteFontSize.XXXLarge:
                return PdfNamedAction.b("", 18);

            case AbsoluteFontSize.Medium:
                return PdfNamedAction.b("", 18);

            case AbsoluteFontSize.Small:
                return PdfNamedAction.b("", 18);
        }
        throw new ArgumentException(PdfNamedAction.b("", 18));
    }

    public override bool TryParseToken(TokenReader token, out AbsoluteFontSize r)
    {
        // Only the type reported by GetTokenType decides the result. Any type other than the eight
        // size keywords, such as a length token, reaches the fallback after the switch.
        switch (token.GetTokenType())
        {
            case TokenType.KeywordXLarge:
                r = AbsoluteFontSize.XLarge;
                return true;

            case TokenType.KeywordMedium:
                r = AbsoluteFontSize.Medium;
                return true;

            case TokenType.KeywordXXSmall:
                r = AbsoluteFontSize.XXSmall;
                return true;

            case TokenType.KeywordLarge:
                r = AbsoluteFontSize.Large;
                return true;

            case TokenType.KeywordXXLarge:
                r = AbsoluteFontSize.XXLarge;
                return true;

            case TokenType.KeywordXXXLarge:
                r = AbsoluteFontSize.XXXLarge;
                return true;

            case TokenType.KeywordXSmall:
                r = AbsoluteFontSize.XSmall;
                return true;

            case TokenType.KeywordSmall:
                r = AbsoluteFontSize.Small;
                return true;
        }
        // XXSmall is assigned only because an out parameter must be set before returning. Callers
        // must act on the false result and not on r.
        r = AbsoluteFontSize.XXSmall;
        return false;
    }

    public override bool TryParse(string v, out AbsoluteFontSize r)
    {
        // Matching compares the lowercased text with unhyphenated names, so "XLarge" matches but
        // "x-large" throws. A null v throws NullReferenceException from ToLower, and an unmatched
        // string throws instead of returning false.
        switch (v.ToLower())
        {
            case "large":
                r = AbsoluteFontSize.Large;
                return true;

            case "xsmall":
                r = AbsoluteFontSize.XSmall;
                return true;

            case "xxlarge":
                r = AbsoluteFontSize.XXLarge;
                return true;

            case "xxxlarge":
                r = AbsoluteFontSize.XXXLarge;
                return true;

            case "xxsmall":
                r = AbsoluteFontSize.XXSmall;
                return true;

            case "medium":
                r = AbsoluteFontSize.Medium;
                return true;

            case "small":
                r = AbsoluteFontSize.Small;
                return true;

            case "xlarge":
                r = AbsoluteFontSize.XLarge;
                return true;
        }
        throw new ArgumentException(PdfNamedAction.b("", 13));
    }
}
