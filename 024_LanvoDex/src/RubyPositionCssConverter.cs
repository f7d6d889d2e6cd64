/*
 * Converts RubyPosition, with the four members Before, After, InterCharacter and Inline, to and
 * from text for the CSS keyword converter base. FormatValue and ParseValue use strings from
 * PdfNamedAction.DecodeString and throw ArgumentException on an unknown value. ReadValue works
 * from the token type a TokenReader reports and signals no match by returning false.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class RubyPositionCssConverter : CssKeywordConverter<RubyPosition>
{
    /// <summary>
    /// Any value outside the four named members, such as an integer cast to RubyPosition, reaches
    /// the default branch and throws.
    /// </summary>
    public override string FormatValue(RubyPosition value)
    {
        switch (value)
        {
            case RubyPosition.Before: { return PdfNamedAction.DecodeString("", 0); }
            case RubyPosition.After: { return PdfNamedAction.DecodeString("", 0); }
            case RubyPosition.InterCharacter: { return PdfNamedAction.DecodeString("", 0); }
            case RubyPosition.Inline: { return PdfNamedAction.DecodeString("", 0); }
            default: { throw new ArgumentException(PdfNamedAction.DecodeString("", 0)); }
        }
    }

    public override bool ReadValue(TokenReader reader, out RubyPosition result)
    {
        switch (reader.NextTokenType())
        {
            case TokenType.KeywordBefore:
            {
                result = RubyPosition.Before;
                return true;
            }

            case TokenType.KeywordAfter:
            {
                result = RubyPosition.After;
                return true;
            }

            case TokenType.KeywordInterCharacter:
            {
                result = RubyPosition.InterCharacter;
                return true;
            }

            case TokenType.KeywordInline:
            {
                result = RubyPosition.Inline;
                return true;
            }
        }

        // Before is only a placeholder for the out parameter when the token is none of the four
        // keywords. The false return tells the caller nothing matched.
        result = RubyPosition.Before;
        return false;
    }

    public override bool ParseValue(string text, out RubyPosition result)
    {
        string lower;
        // Lowering the text with the current culture makes the match ignore case. The comparisons
        // run in the order Before, After, InterCharacter, Inline, and the first equal one decides
        // the result. Null text throws at ToLower before any comparison.
        if ((lower = text.ToLower()) != null)
        {
            if (lower == PdfNamedAction.DecodeString("", 3))
            {
                result = RubyPosition.Before;
                return true;
            }

            if (lower == PdfNamedAction.DecodeString("", 3))
            {
                result = RubyPosition.After;
                return true;
            }

            if (lower == PdfNamedAction.DecodeString("", 3))
            {
                result = RubyPosition.InterCharacter;
                return true;
            }

            if (lower == PdfNamedAction.DecodeString("", 3))
            {
                result = RubyPosition.Inline;
                return true;
            }
        }

        throw new ArgumentException(PdfNamedAction.DecodeString("", 3));
    }
}
