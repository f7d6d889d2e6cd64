/*
 * Maps the five Rest values to and from text. Format yields a string from PdfNamedAction.b for a
 * value. TryParseToken maps keyword token types from the reader to values, and TryParse compares
 * lowercased text against strings from the same source. No state is shared, so calls may come in
 * any order.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class RestConverter : sprᴊ<Rest>
{
    public override string Format(Rest value)
    {
        // Each named member returns in its case. Only an out-of-range value like (Rest)42 reaches
        // the ArgumentException.
        switch (value)
        {
            case Rest.XWeak:
                return LanvoDex.Actions.PdfNamedAction.b("寏綑", 11);
            case Rest.Weak:
                return LanvoDex.Actions.PdfNamedAction.b("寏綑", 11);
            case Rest.Medium:
                return LanvoDex.Actions.PdfNamedAction.b("寏綑", 11);
            case Rest.Strong:
                return LanvoDex.Actions.PdfNamedAction.b("寏綑", 11);
            case Rest.XStrong:
                return LanvoDex.Actions.PdfNamedAction.b("寏綑", 11);
        }
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("寏綑", 11));
    }

    public override bool TryParseToken(TokenReader reader, out Rest value)
    {
        // The Medium keyword token type is shared with other converters. Here it yields
        // Rest.Medium.
        switch (reader.ᜅ())
        {
            case TokenType.KeywordMedium:
                value = Rest.Medium;
                return true;
            case TokenType.KeywordXWeak:
                value = Rest.XWeak;
                return true;
            case TokenType.KeywordWeak:
                value = Rest.Weak;
                return true;
            case TokenType.KeywordStrong:
                value = Rest.Strong;
                return true;
            case TokenType.KeywordXStrong:
                value = Rest.XStrong;
                return true;
        }
        // XWeak is only a placeholder for the required out parameter. Trust the value only when
        // the method returns true.
        value = Rest.XWeak;
        return false;
    }

    public override bool TryParse(string text, out Rest value)
    {
        // Null text throws at ToLower. The five checks run top to bottom and stop at the first
        // match. Unmatched text throws ArgumentException instead of returning false.
        string lower = text.ToLower();
        if (lower == LanvoDex.Actions.PdfNamedAction.b("寏綑", 8))
        {
            value = Rest.XWeak;
            return true;
        }
        if (lower == LanvoDex.Actions.PdfNamedAction.b("寏綑", 8))
        {
            value = Rest.Weak;
            return true;
        }
        if (lower == LanvoDex.Actions.PdfNamedAction.b("寏綑", 8))
        {
            value = Rest.Medium;
            return true;
        }
        if (lower == LanvoDex.Actions.PdfNamedAction.b("寏綑", 8))
        {
            value = Rest.Strong;
            return true;
        }
        if (lower == LanvoDex.Actions.PdfNamedAction.b("寏綑", 8))
        {
            value = Rest.XStrong;
            return true;
        }
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("寏綑", 8));
    }
}
