/*
 * Converts the DropInitialAfterAdjust enum to and from keyword text and parser tokens.
 * DropInitialAfterAdjustToString returns a decoded keyword for each of the eight members.
 * ParseDropInitialAfterAdjustText maps lowercased text back through a lookup table that is built
 * lazily and shared. ReadDropInitialAfterAdjustToken maps the next token type read from a
 * TokenReader. The instance keeps no state; the only shared state is the static dictionary held in
 * KeywordTable.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class DropInitialAfterAdjustConverter : KeywordConverter<DropInitialAfterAdjust>
{
    public override string DropInitialAfterAdjustToString(DropInitialAfterAdjust A_0)
    {
        switch (A_0)
        {
            case DropInitialAfterAdjust.Central:
                return PdfNamedAction.DecodeString("", 10);
            case DropInitialAfterAdjust.Middle:
                return PdfNamedAction.DecodeString("", 10);
            case DropInitialAfterAdjust.AfterEdge:
                return PdfNamedAction.DecodeString("", 10);
            case DropInitialAfterAdjust.TextAfterEdge:
                return PdfNamedAction.DecodeString("", 10);
            case DropInitialAfterAdjust.Ideographic:
                return PdfNamedAction.DecodeString("", 10);
            case DropInitialAfterAdjust.Alphabetic:
                return PdfNamedAction.DecodeString("", 10);
            case DropInitialAfterAdjust.Hanging:
                return PdfNamedAction.DecodeString("", 10);
            case DropInitialAfterAdjust.Mathematical:
                return PdfNamedAction.DecodeString("", 10);
        }
        // Reached only for a value outside the eight named members, such as an integer cast to the
        // enum, so no string is returned.
        throw new ArgumentException(PdfNamedAction.DecodeString("", 10));
    }

    public override bool ParseDropInitialAfterAdjustText(string A_0, out DropInitialAfterAdjust A_1)
    {
        // Lowercasing makes the lookup ignore case, and a null argument fails here with a
        // NullReferenceException before any table work.
        string text = A_0.ToLower();
        // The table is built on the first call and reused by every later call, because it is
        // stored in the static KeywordTable field rather than on this instance.
        if (KeywordTable.DropInitialAfterAdjustKeywords == null)
        {
            // The integer values are positions, not enum values, and each must match the switch
            // case with the same number below, so reordering the Add calls without reordering the
            // cases would map text to the wrong member.
            Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
            dictionary.Add(PdfNamedAction.DecodeString("", 8), 0);
            dictionary.Add(PdfNamedAction.DecodeString("", 8), 1);
            dictionary.Add(PdfNamedAction.DecodeString("", 8), 2);
            dictionary.Add(PdfNamedAction.DecodeString("", 8), 3);
            dictionary.Add(PdfNamedAction.DecodeString("", 8), 4);
            dictionary.Add(PdfNamedAction.DecodeString("", 8), 5);
            dictionary.Add(PdfNamedAction.DecodeString("", 8), 6);
            dictionary.Add(PdfNamedAction.DecodeString("", 8), 7);
            KeywordTable.DropInitialAfterAdjustKeywords = dictionary;
        }
        int index;
        if (KeywordTable.DropInitialAfterAdjustKeywords.TryGetValue(text, out index))
        {
            // Example: a key stored with value 6 sets A_1 to Hanging and returns true.
            switch (index)
            {
                case 0:
                    A_1 = DropInitialAfterAdjust.Central;
                    return true;
                case 1:
                    A_1 = DropInitialAfterAdjust.Middle;
                    return true;
                case 2:
                    A_1 = DropInitialAfterAdjust.AfterEdge;
                    return true;
                case 3:
                    A_1 = DropInitialAfterAdjust.TextAfterEdge;
                    return true;
                case 4:
                    A_1 = DropInitialAfterAdjust.Ideographic;
                    return true;
                case 5:
                    A_1 = DropInitialAfterAdjust.Alphabetic;
                    return true;
                case 6:
                    A_1 = DropInitialAfterAdjust.Hanging;
                    return true;
                case 7:
                    A_1 = DropInitialAfterAdjust.Mathematical;
                    return true;
            }
        }
        // Text not found in the table throws here, so callers get either true or an exception,
        // never false.
        throw new ArgumentException(PdfNamedAction.DecodeString("", 8));
    }

    public override bool ReadDropInitialAfterAdjustToken(TokenReader A_0, out DropInitialAfterAdjust A_1)
    {
        switch (A_0.ReadTokenType())
        {
            case TokenType.KeywordMiddle:
                A_1 = DropInitialAfterAdjust.Middle;
                return true;
            case TokenType.KeywordAfterEdge:
                A_1 = DropInitialAfterAdjust.AfterEdge;
                return true;
            case TokenType.KeywordTextAfterEdge:
                A_1 = DropInitialAfterAdjust.TextAfterEdge;
                return true;
            case TokenType.KeywordIdeographic:
                A_1 = DropInitialAfterAdjust.Ideographic;
                return true;
            case TokenType.KeywordAlphabetic:
                A_1 = DropInitialAfterAdjust.Alphabetic;
                return true;
            case TokenType.KeywordHanging:
                A_1 = DropInitialAfterAdjust.Hanging;
                return true;
            case TokenType.KeywordMathematical:
                A_1 = DropInitialAfterAdjust.Mathematical;
                return true;
            case TokenType.KeywordCentral:
                A_1 = DropInitialAfterAdjust.Central;
                return true;
        }
        // For a token type outside the eight keywords, Central only fills the out parameter, and
        // the false result tells the caller that nothing matched.
        A_1 = DropInitialAfterAdjust.Central;
        return false;
    }
}
