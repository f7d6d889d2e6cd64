/*
 * Converts LineStackingShift between its two enum members and text for the CSS keyword converter
 * base. FormatValue yields a string per member, ReadValue maps a TokenReader's next token type,
 * and ParseValue compares lowered text against strings from PdfNamedAction.DecodeString.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class LineStackingShiftCssConverter : CssKeywordConverter<LineStackingShift>
{
    public override string FormatValue(LineStackingShift value)
    {
        switch (value)
        {
            case LineStackingShift.ConsiderShifts: { return PdfNamedAction.DecodeString("", 19); }
            case LineStackingShift.DisregardShifts: { return PdfNamedAction.DecodeString("", 19); }
            default: { throw new ArgumentException(PdfNamedAction.DecodeString("", 19)); }
        }
    }

    public override bool ReadValue(TokenReader reader, out LineStackingShift result)
    {
        switch (reader.NextTokenType())
        {
            case TokenType.KeywordConsiderShifts:
            {
                result = LineStackingShift.ConsiderShifts;
                return true;
            }

            case TokenType.KeywordDisregardShifts:
            {
                result = LineStackingShift.DisregardShifts;
                return true;
            }
        }

        // When there is no matching keyword token, the method returns false and ConsiderShifts
        // only fills the out parameter.
        result = LineStackingShift.ConsiderShifts;
        return false;
    }

    public override bool ParseValue(string text, out LineStackingShift result)
    {
        string lower;
        if ((lower = text.ToLower()) != null)
        {
            // The checks run in order and the first equal comparison decides the result. Text
            // matching neither check throws ArgumentException instead of returning false.
            if (lower == PdfNamedAction.DecodeString("", 9))
            {
                result = LineStackingShift.ConsiderShifts;
                return true;
            }

            if (lower == PdfNamedAction.DecodeString("", 9))
            {
                result = LineStackingShift.DisregardShifts;
                return true;
            }
        }

        throw new ArgumentException(PdfNamedAction.DecodeString("", 9));
    }
}
