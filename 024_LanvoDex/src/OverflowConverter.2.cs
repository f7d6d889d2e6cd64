/*
 * Converts Overflow values to and from text and reads them from a parser token stream. ToCssString
 * and TryParse both take their strings from PdfNamedAction.b, keyed by a local number.
 * TryParseToken maps keyword token types directly, without string comparison.
 */
using System;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.Actions;

internal class OverflowConverter : StyleValueConverter<Overflow> {

    public override string ToCssString(Overflow value)
    {
        // Every string in this method, including the exception message, is fetched with the same
        // key 16.
        int num = 16;
        switch(value) {

            case Overflow.Visible: return PdfNamedAction.b("", num);
            case Overflow.Hidden: return PdfNamedAction.b("", num);
            case Overflow.Scroll: return PdfNamedAction.b("", num);
            case Overflow.Auto: return PdfNamedAction.b("", num);

        }
        throw new ArgumentException(PdfNamedAction.b("", num));
    }

    public override bool TryParse(string value, out Overflow result)
    {
        int num = 11;
        // The input is lowercased first, so the matching does not depend on letter case.
        string lower = value.ToLower();

        if (lower == PdfNamedAction.b("", num)) { result = Overflow.Auto; return true; }
        if (lower == PdfNamedAction.b("", num)) { result = Overflow.Hidden; return true; }
        if (lower == PdfNamedAction.b("", num)) { result = Overflow.Scroll; return true; }
        if (lower == PdfNamedAction.b("", num)) { result = Overflow.Visible; return true; }

        // Input that matches none of the strings throws ArgumentException instead of returning
        // false.
        throw new ArgumentException(PdfNamedAction.b("", num));
    }

    public override bool TryParseToken(ITokenStream tokens, out Overflow result)
    {
        TokenType tokenType = tokens.ᜅ();
        switch (tokenType) {

            case TokenType.KeywordHidden: { result = Overflow.Hidden; return true; }
            case TokenType.KeywordScroll: { result = Overflow.Scroll; return true; }
            case TokenType.KeywordAuto: { result = Overflow.Auto; return true; }
            case TokenType.KeywordVisible: { result = Overflow.Visible; return true; }

        }
        // Any other token type returns false, and result is set to Visible because an out
        // parameter must be assigned.
        result = Overflow.Visible;
        return false;
    }
}
