/*
 * Converts TargetPosition, with the members Above, Behind, Front and Back, between enum values and
 * text for the CSS keyword converter base. FormatValue returns a string from
 * PdfNamedAction.DecodeString for each member, ReadValue maps the next token type from a
 * TokenReader, and ParseValue compares lowered text against decoded strings. Unknown input throws
 * ArgumentException in FormatValue and ParseValue but only returns false in ReadValue.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TargetPositionCssConverter : CssKeywordConverter<TargetPosition>
{
    public override string FormatValue(TargetPosition value)
    {
        switch (value)
        {
            case TargetPosition.Above: { return PdfNamedAction.DecodeString("", 15); }
            case TargetPosition.Behind: { return PdfNamedAction.DecodeString("", 15); }
            case TargetPosition.Front: { return PdfNamedAction.DecodeString("", 15); }
            case TargetPosition.Back: { return PdfNamedAction.DecodeString("", 15); }
            default: { throw new ArgumentException(PdfNamedAction.DecodeString("", 15)); }
        }
    }

    public override bool ReadValue(TokenReader reader, out TargetPosition result)
    {
        // The token type is read once into a local before the switch. The cases are listed in a
        // different order from the enum elsewhere, but each token type still maps to exactly one
        // member.
        TokenType type = reader.NextTokenType();
        switch (type)
        {
            case TokenType.KeywordBehind:
            {
                result = TargetPosition.Behind;
                return true;
            }

            case TokenType.KeywordAbove:
            {
                result = TargetPosition.Above;
                return true;
            }

            case TokenType.KeywordFront:
            {
                result = TargetPosition.Front;
                return true;
            }

            case TokenType.KeywordBack:
            {
                result = TargetPosition.Back;
                return true;
            }
        }

        // Above only fills the out parameter on failure. The false return is what tells the caller
        // that no keyword was found.
        result = TargetPosition.Above;
        return false;
    }

    public override bool ParseValue(string text, out TargetPosition result)
    {
        string lower;
        if ((lower = text.ToLower()) != null)
        {
            if (lower == PdfNamedAction.DecodeString("", 1))
            {
                result = TargetPosition.Above;
                return true;
            }

            if (lower == PdfNamedAction.DecodeString("", 1))
            {
                result = TargetPosition.Behind;
                return true;
            }

            if (lower == PdfNamedAction.DecodeString("", 1))
            {
                result = TargetPosition.Front;
                return true;
            }

            if (lower == PdfNamedAction.DecodeString("", 1))
            {
                result = TargetPosition.Back;
                return true;
            }
        }

        // This is reached for text that equals none of the four strings. Null text fails earlier,
        // at ToLower, with a NullReferenceException.
        throw new ArgumentException(PdfNamedAction.DecodeString("", 1));
    }
}
