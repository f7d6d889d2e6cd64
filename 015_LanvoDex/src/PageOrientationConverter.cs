/*
 * Converts between the PageOrientation enum and its text and token forms. Format turns each of the
 * three members into a string from PdfNamedAction.b, one TryParse matches a lowercased string, and
 * the other maps a token's Kind.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;


/// <summary>
/// 'page-orientation' property of CSS3.
/// </summary>
internal class PageOrientationConverter : ValueParser2<PageOrientation>
{
    public override string Format(PageOrientation pageOrientation)
    {
        // Any value outside Auto, Landscape and Portrait, such as an undefined cast, ends in an
        // ArgumentException.
        switch (pageOrientation)
        {
            case PageOrientation.Auto:
                return PdfNamedAction.b("", 14);
            case PageOrientation.Landscape:
                return PdfNamedAction.b("", 14);
            case PageOrientation.Portrait:
                return PdfNamedAction.b("", 14);
            default:
                throw new ArgumentException(PdfNamedAction.b("", 14));
        }
    }


    public override bool TryParse(string value, out PageOrientation keyword)
    {
        // A null value throws at ToLower. The comparisons run in the order Auto, Landscape,
        // Portrait, and the first match wins.
        string lowered = value.ToLower();
        if (lowered == PdfNamedAction.b("", 7))
        {
            keyword = PageOrientation.Auto;
            return true;
        }
        if (lowered == PdfNamedAction.b("", 7))
        {
            keyword = PageOrientation.Landscape;
            return true;
        }
        if (lowered == PdfNamedAction.b("", 7))
        {
            keyword = PageOrientation.Portrait;
            return true;
        }
        // No match ends in an ArgumentException, so this overload never returns false.
        throw new ArgumentException(PdfNamedAction.b("", 7));
    }


    public override bool TryParse(Token cascadeToken, out PageOrientation keyword)
    {
        // Unknown kinds set keyword to Auto but return false, so callers must check the result;
        // for example, KeywordLandscape gives Landscape and true.
        switch (cascadeToken.Kind)
        {
            case TokenType.KeywordAuto:
                keyword = PageOrientation.Auto;
                return true;
            case TokenType.KeywordPortrait:
                keyword = PageOrientation.Portrait;
                return true;
            case TokenType.KeywordLandscape:
                keyword = PageOrientation.Landscape;
                return true;
            default:
                keyword = PageOrientation.Auto;
                return false;
        }
    }
}
