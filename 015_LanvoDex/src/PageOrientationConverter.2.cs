/*
 * Converts the page orientation keywords auto, landscape and portrait between the PageOrientation
 * enum and CSS, either by writing a keyword, by parsing a string, or by parsing a single parser
 * token. The string parser compares a lowered local copy rather than overwriting its parameter.
 */
using LanvoDex.General.Paper.Css.Model;
using System;
using Parser = LanvoDex.General.Paper.Css.Parser;

internal class PageOrientationConverter : EnumBase<PageOrientation>
{
    /// <summary>
    /// Any value beyond the three named members throws ArgumentException.
    /// </summary>
    public override string ToCssString(PageOrientation value)
    {
        switch (value)
        {
            case PageOrientation.Auto:
                return "auto";
            case PageOrientation.Landscape:
                return "landscape";
            case PageOrientation.Portrait:
                return "portrait";
            default:
                throw new ArgumentException("none");
        }
    }

    /// <summary>
    /// Comparison uses the lowered copy, so "Landscape" and "LANDSCAPE" both give Landscape.
    /// Anything else throws ArgumentException instead of returning false.
    /// </summary>
    public override bool TryParseText(string value, out PageOrientation result)
    {
        string lowered = value.ToLower();
        if (lowered != null)
        {
            if (lowered == "auto")
            {
                result = PageOrientation.Auto;
                return true;
            }
            if (lowered == "landscape")
            {
                result = PageOrientation.Landscape;
                return true;
            }
            if (lowered == "portrait")
            {
                result = PageOrientation.Portrait;
                return true;
            }
        }
        throw new ArgumentException("a");
    }

    /// <summary>
    /// Returns true only for the three orientation keyword tokens. Every other token kind falls
    /// through to the false return.
    /// </summary>
    public override bool TryParseToken(TokenReader source, out PageOrientation result)
    {
        Parser.TokenType tokenType = source.Read();
        if (tokenType != Parser.TokenType.KeywordAuto)
        {
            if (tokenType != Parser.TokenType.KeywordLandscape)
            {
                if (tokenType == Parser.TokenType.KeywordPortrait)
                {
                    result = PageOrientation.Portrait;
                    return true;
                }
            }
            else
            {
                result = PageOrientation.Landscape;
                return true;
            }
        }
        else
        {
            result = PageOrientation.Auto;
            return true;
        }
        // The fallback is Auto with false, so an unrecognised token and a real auto keyword differ
        // only in the return value.
        result = PageOrientation.Auto;
        return false;
    }
}
