/*
 * Converts the five Pitch values to and from text. Format returns a string fetched from
 * PdfNamedAction.b, TryParseToken maps the token type reported by the reader to a value, and
 * TryParse matches lowercased text. The methods keep no state between calls.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PitchConverter : sprᴊ<Pitch>
{
    /// <summary>
    /// Each named member returns from its own case. Only a value outside the five, such as
    /// (Pitch)99 cast from an integer, falls through to the exception.
    /// </summary>
    public override string Format(Pitch value)
    {
        switch (value)
        {
            case Pitch.XLow:
                return LanvoDex.Actions.PdfNamedAction.b("寏綑", 5);
            case Pitch.Low:
                return LanvoDex.Actions.PdfNamedAction.b("寏綑", 5);
            case Pitch.Medium:
                return LanvoDex.Actions.PdfNamedAction.b("寏綑", 5);
            case Pitch.High:
                return LanvoDex.Actions.PdfNamedAction.b("寏綑", 5);
            case Pitch.XHigh:
                return LanvoDex.Actions.PdfNamedAction.b("寏綑", 5);
        }
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("寏綑", 5));
    }

    public override bool TryParseToken(TokenReader reader, out Pitch value)
    {
        // Only the token type decides the result. Any type not listed leaves the switch and
        // reaches the failure path below.
        switch (reader.ᜅ())
        {
            case TokenType.KeywordMedium:
                value = Pitch.Medium;
                return true;
            case TokenType.KeywordLeftSide:
                value = Pitch.XLow;
                return true;
            case TokenType.KeywordXLow:
                value = Pitch.XLow;
                return true;
            case TokenType.KeywordLow:
                value = Pitch.Low;
                return true;
            case TokenType.KeywordHigh:
                value = Pitch.High;
                return true;
            case TokenType.KeywordXHigh:
                value = Pitch.XHigh;
                return true;
        }
        // C# requires the out value to be set on every path, so failure reports XLow with false.
        // Callers must check the return value first.
        value = Pitch.XLow;
        return false;
    }

    public override bool TryParse(string text, out Pitch value)
    {
        // ToLower uses the current culture and throws NullReferenceException on null text. The
        // checks run in order and the first match wins. Text matching none of them ends in
        // ArgumentException, so this method never returns false.
        string lower = text.ToLower();
        if (lower == LanvoDex.Actions.PdfNamedAction.b("寏綑", 4))
        {
            value = Pitch.XLow;
            return true;
        }
        if (lower == LanvoDex.Actions.PdfNamedAction.b("寏綑", 4))
        {
            value = Pitch.Low;
            return true;
        }
        if (lower == LanvoDex.Actions.PdfNamedAction.b("寏綑", 4))
        {
            value = Pitch.Medium;
            return true;
        }
        if (lower == LanvoDex.Actions.PdfNamedAction.b("寏綑", 4))
        {
            value = Pitch.High;
            return true;
        }
        if (lower == LanvoDex.Actions.PdfNamedAction.b("寏綑", 4))
        {
            value = Pitch.XHigh;
            return true;
        }
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("寏綑", 4));
    }
}
