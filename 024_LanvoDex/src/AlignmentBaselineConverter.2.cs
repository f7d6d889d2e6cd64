/*
 * Converts the AlignmentBaseline enum to text, and back from parsed CSS terms and from plain
 * strings. Formatting switches on the enum and returns a string from PdfNamedAction.b. Parsing a
 * CssTerm switches on the token type that wwg returns. Parsing a string lowercases it and looks it
 * up in a dictionary that is built once and cached in a static field of AlignmentKeywordTable. The
 * dictionary's indexes 0 to 11 follow the same enum order as the formatting switch, so both must
 * be kept in step when a member is added.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Collections.Generic;

class AlignmentBaselineConverter : EnumCssConverterBase<AlignmentBaseline>
{
    /// <summary>
    /// Each of the twelve listed members returns the same PdfNamedAction.b call with key 17; any
    /// other value, such as an integer cast to the enum, falls through to the throw.
    /// </summary>
    public override string __n5feceb66ffc86f38d952786c(AlignmentBaseline value)
    {
        int stringKey = 17;
        switch (value)
        {
            case AlignmentBaseline.Baseline:
                return PdfNamedAction.b("", stringKey);
            case AlignmentBaseline.UseScript:
                return PdfNamedAction.b("", stringKey);
            case AlignmentBaseline.BeforeEdge:
                return PdfNamedAction.b("", stringKey);
            case AlignmentBaseline.TextBeforeEdge:
                return PdfNamedAction.b("", stringKey);
            case AlignmentBaseline.AfterEdge:
                return PdfNamedAction.b("", stringKey);
            case AlignmentBaseline.TextAfterEdge:
                return PdfNamedAction.b("", stringKey);
            case AlignmentBaseline.Central:
                return PdfNamedAction.b("", stringKey);
            case AlignmentBaseline.Middle:
                return PdfNamedAction.b("", stringKey);
            case AlignmentBaseline.Ideographic:
                return PdfNamedAction.b("", stringKey);
            case AlignmentBaseline.Alphabetic:
                return PdfNamedAction.b("", stringKey);
            case AlignmentBaseline.Hanging:
                return PdfNamedAction.b("", stringKey);
            case AlignmentBaseline.Mathematical:
                return PdfNamedAction.b("", stringKey);
        }
        // Reached only for values that no case lists; the message also comes from key 17.
        throw new ArgumentException(PdfNamedAction.b("", stringKey));
    }

    /// <summary>
    /// Maps a term by its token type to the enum member for that keyword and returns true; the
    /// order of cases here does not follow the enum order.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(CssTerm term, out AlignmentBaseline result)
    {
        switch (term.wwg())
        {
            case TokenType.KeywordUseScript:
                result = AlignmentBaseline.UseScript;
                return true;
            case TokenType.KeywordHanging:
                result = AlignmentBaseline.Hanging;
                return true;
            case TokenType.KeywordIdeographic:
                result = AlignmentBaseline.Ideographic;
                return true;
            case TokenType.KeywordMathematical:
                result = AlignmentBaseline.Mathematical;
                return true;
            case TokenType.KeywordCentral:
                result = AlignmentBaseline.Central;
                return true;
            case TokenType.KeywordTextAfterEdge:
                result = AlignmentBaseline.TextAfterEdge;
                return true;
            case TokenType.KeywordTextBeforeEdge:
                result = AlignmentBaseline.TextBeforeEdge;
                return true;
            case TokenType.KeywordBeforeEdge:
                result = AlignmentBaseline.BeforeEdge;
                return true;
            case TokenType.KeywordAfterEdge:
                result = AlignmentBaseline.AfterEdge;
                return true;
            case TokenType.KeywordBaseline:
                result = AlignmentBaseline.Baseline;
                return true;
            case TokenType.KeywordMiddle:
                result = AlignmentBaseline.Middle;
                return true;
            case TokenType.KeywordAlphabetic:
                result = AlignmentBaseline.Alphabetic;
                return true;
            // Every other token type yields false, and result is still set to Baseline because an
            // out parameter must be assigned on every path, so callers should ignore it when false
            // is returned.
            default:
                result = AlignmentBaseline.Baseline;
                return false;
        }
    }

    /// <summary>
    /// Null text throws NullReferenceException from ToLower, and an unknown keyword throws
    /// ArgumentException instead of returning false, so this overload only ever returns true.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(string text, out AlignmentBaseline result)
    {
        int stringKey = 3;
        // Input is lowercased before the lookup, so "Middle" and "middle" reach the table as the
        // same key.
        string keyword = text.ToLower();
        // The table is built on the first call that finds the static field null and is reused
        // afterwards; its capacity of 12 matches the twelve entries added.
        if (AlignmentKeywordTable.aqcw == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(12);
            // Each entry maps a string from key 3 to an index; indexes 0 to 11 run in the
            // formatting overload's enum order, from Baseline to Mathematical.
            table.Add(PdfNamedAction.b("", stringKey), 0);
            table.Add(PdfNamedAction.b("", stringKey), 1);
            table.Add(PdfNamedAction.b("", stringKey), 2);
            table.Add(PdfNamedAction.b("", stringKey), 3);
            table.Add(PdfNamedAction.b("", stringKey), 4);
            table.Add(PdfNamedAction.b("", stringKey), 5);
            table.Add(PdfNamedAction.b("", stringKey), 6);
            table.Add(PdfNamedAction.b("", stringKey), 7);
            table.Add(PdfNamedAction.b("", stringKey), 8);
            table.Add(PdfNamedAction.b("", stringKey), 9);
            table.Add(PdfNamedAction.b("", stringKey), 10);
            table.Add(PdfNamedAction.b("", stringKey), 11);
            AlignmentKeywordTable.aqcw = table;
        }
        int index;
        // On a miss TryGetValue sets index to 0, but that path skips the switch and goes straight
        // to the throw.
        if (AlignmentKeywordTable.aqcw.TryGetValue(keyword, out index))
        {
            switch (index)
            {
                case 0:
                    result = AlignmentBaseline.Baseline;
                    return true;
                case 1:
                    result = AlignmentBaseline.UseScript;
                    return true;
                case 2:
                    result = AlignmentBaseline.BeforeEdge;
                    return true;
                case 3:
                    result = AlignmentBaseline.TextBeforeEdge;
                    return true;
                case 4:
                    result = AlignmentBaseline.AfterEdge;
                    return true;
                case 5:
                    result = AlignmentBaseline.TextAfterEdge;
                    return true;
                case 6:
                    result = AlignmentBaseline.Central;
                    return true;
                case 7:
                    result = AlignmentBaseline.Middle;
                    return true;
                case 8:
                    result = AlignmentBaseline.Ideographic;
                    return true;
                case 9:
                    result = AlignmentBaseline.Alphabetic;
                    return true;
                case 10:
                    result = AlignmentBaseline.Hanging;
                    return true;
                case 11:
                    result = AlignmentBaseline.Mathematical;
                    return true;
            }
        }
        // Reached when the lookup misses; the message also comes from key 3.
        throw new ArgumentException(PdfNamedAction.b("", stringKey));
    }
}
