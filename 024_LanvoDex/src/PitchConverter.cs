/*
 * Converts the Pitch enum to and from text and parser tokens. PitchToString returns a decoded
 * keyword for each of the five members and throws for any other value. ParsePitchText lowercases
 * its input and checks five keywords in order from XLow to XHigh. ReadPitchToken maps the next
 * token type from a TokenReader.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PitchConverter : KeywordConverter<Pitch>
{
    public override string PitchToString(Pitch A_0)
    {
        switch (A_0)
        {
            case Pitch.XLow:
                return PdfNamedAction.DecodeString("", 16);
            case Pitch.Low:
                return PdfNamedAction.DecodeString("", 16);
            case Pitch.Medium:
                return PdfNamedAction.DecodeString("", 16);
            case Pitch.High:
                return PdfNamedAction.DecodeString("", 16);
            case Pitch.XHigh:
                return PdfNamedAction.DecodeString("", 16);
        }
        throw new ArgumentException(PdfNamedAction.DecodeString("", 16));
    }

    public override bool ReadPitchToken(TokenReader A_0, out Pitch A_1)
    {
        switch (A_0.ReadTokenType())
        {
            case TokenType.KeywordMedium:
                A_1 = Pitch.Medium;
                return true;
            case TokenType.KeywordLow:
                A_1 = Pitch.Low;
                return true;
            case TokenType.KeywordHigh:
                A_1 = Pitch.High;
                return true;
            case TokenType.KeywordXHigh:
                A_1 = Pitch.XHigh;
                return true;
            case TokenType.KeywordXLow:
                A_1 = Pitch.XLow;
                return true;
            // KeywordLeftSide is also accepted and yields XLow with true, so this reader
            // recognizes six token types for five members.
            case TokenType.KeywordLeftSide:
                A_1 = Pitch.XLow;
                return true;
        }
        // Unmatched token types leave A_1 as XLow and return false, so a caller must check the
        // result to tell this apart from a real XLow match.
        A_1 = Pitch.XLow;
        return false;
    }

    public override bool ParsePitchText(string A_0, out Pitch A_1)
    {
        string text = A_0.ToLower();
        if (text == PdfNamedAction.DecodeString("", 1))
        {
            A_1 = Pitch.XLow;
            return true;
        }
        if (text == PdfNamedAction.DecodeString("", 1))
        {
            A_1 = Pitch.Low;
            return true;
        }
        if (text == PdfNamedAction.DecodeString("", 1))
        {
            A_1 = Pitch.Medium;
            return true;
        }
        if (text == PdfNamedAction.DecodeString("", 1))
        {
            A_1 = Pitch.High;
            return true;
        }
        if (text == PdfNamedAction.DecodeString("", 1))
        {
            A_1 = Pitch.XHigh;
            return true;
        }
        // Reached when none of the five comparisons matched, and the method throws rather than
        // returning false.
        throw new ArgumentException(PdfNamedAction.DecodeString("", 1));
    }
}
