/*
 * Converts PageOrientation values to and from text and CSS parser tokens by overriding the three
 * BaseParse<PageOrientation> members. Format picks a string from PdfNamedAction.DecryptString for
 * each of the three values. TryParse lowercases its input and compares it with three more such
 * strings. TryParseToken switches on the token type and does no string work.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PageOrientationConverter : BaseParse<PageOrientation>
{
    public override string Format(PageOrientation value)
    {
        switch (value)
        {
            case PageOrientation.Auto:
                return PdfNamedAction.DecryptString("䊱唴", 0);
            case PageOrientation.Landscape:
                return PdfNamedAction.DecryptString("㞱ᴹ", 0);
            case PageOrientation.Portrait:
                return PdfNamedAction.DecryptString("ḱả", 0);
            default:
                throw new ArgumentException(PdfNamedAction.DecryptString("㑴ꓨ", 0));
        }
    }

    public override bool TryParse(string value, out PageOrientation pageOrientation)
    {
        // Lowercasing makes the match case-insensitive. A null value throws here, before any
        // comparison is made.
        string lower = value.ToLower();
        if (lower == PdfNamedAction.DecryptString("20449", 5))
        {
            pageOrientation = PageOrientation.Auto;
            return true;
        }
        if (lower == PdfNamedAction.DecryptString("14274", 5))
        {
            pageOrientation = PageOrientation.Portrait;
            return true;
        }
        if (lower == PdfNamedAction.DecryptString("19581", 5))
        {
            pageOrientation = PageOrientation.Landscape;
            return true;
        }
        // Input that matches none of the three strings raises an exception rather than returning
        // false, so this method either returns true or throws.
        throw new ArgumentException(PdfNamedAction.DecryptString("㑴ꓨ", 5));
    }

    public override bool TryParseToken(TokenReader token, out PageOrientation value)
    {
        switch (token.TokenType)
        {
            case TokenType.KeywordAuto:
                value = PageOrientation.Auto;
                return true;
            case TokenType.KeywordPortrait:
                value = PageOrientation.Portrait;
                return true;
            case TokenType.KeywordLandscape:
                value = PageOrientation.Landscape;
                return true;
            // Any other token reports false. Auto is assigned only because an out parameter must
            // be set, so callers must check the return value before using it.
            default:
                value = PageOrientation.Auto;
                return false;
        }
    }
}
