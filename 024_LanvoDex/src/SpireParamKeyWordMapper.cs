/*
 * Translates three layout enums (page size, column span and alignment adjust) to and from keyword
 * text. Each converter derives from StringKeyWordMapper and has three methods: Format turns a
 * value into its keyword, a string TryParse lowercases its input and looks it up, and a token
 * TryParse maps the type of the next token from a TokenReader. The PageSize and AlignmentAdjust
 * string parsers build a keyword dictionary on first use and cache it in KeywordTable, shared
 * state that every later call reuses, while ColumnSpan compares its two keywords directly.
 * Unlisted values make Format and the string parsers throw ArgumentException, whereas the token
 * parsers return false with a fallback value.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Each of the eight sizes appears in Format, in the string keyword table and in the token switch,
/// so a new size must be added in all three places to round-trip.
/// </summary>
internal class PageSizeConverter : StringKeyWordMapper<PageSize>
{
    /// <summary>
    /// Letter, Ledger and Legal come out lowercase while the A and B sizes keep capitals, e.g.
    /// PageSize.A4 gives "A4"; an enum value outside the eight cases, such as one cast from an int,
    /// throws ArgumentException.
    /// </summary>
    public override string Format(PageSize keyValue)
    {
        switch (keyValue)
        {
            case PageSize.Letter:
                return "letter";
            case PageSize.A3:
                return "A3";
            case PageSize.A4:
                return "A4";
            case PageSize.A5:
                return "A5";
            case PageSize.B4:
                return "B4";
            case PageSize.B5:
                return "B5";
            case PageSize.Ledger:
                return "ledger";
            case PageSize.Legal:
                return "legal";
            default:
                throw new ArgumentException("keyValue");
        }
    }

    /// <summary>
    /// The input is lowercased before lookup, so "A4", "a4" and the "A4" produced by Format all
    /// give PageSize.A4; a keyword missing from the table throws ArgumentException, so this
    /// overload either returns true or throws.
    /// </summary>
    public override bool TryParse(string sValue, out PageSize pValue)
    {
        String lowerString = null;
        if (null == (lowerString = sValue.ToLower()))
        {
            throw new ArgumentException(@"The input string must be initialized first.");
        }

        // The dictionary is built on the first call and stored in KeywordTable, so later calls on
        // any instance reuse it; this null test is the only thing deciding whether it is built.
        if (KeywordTable.PageSizeKeywords == null)
        {
            ///Pick up the key words in enumerate elements
            Dictionary<string, int> keywords = new Dictionary<string, int>(8);
            // The ints are local indices, not enum values, and each must match a case in the
            // switch below, e.g. "letter" maps to 5, which selects PageSize.Letter; keys must stay
            // unique because Dictionary.Add throws on a duplicate.
            keywords.Add("a5", 0);
            keywords.Add("a4", 1);
            keywords.Add("a3", 2);
            keywords.Add("b5", 3);
            keywords.Add("b4", 4);
            keywords.Add("letter", 5);
            keywords.Add("legal", 6);
            keywords.Add(@"ledger", 7);
            KeywordTable.PageSizeKeywords = keywords;
        }

        int outValue;
        // The dictionary uses the default case-sensitive string comparer, which is why the
        // lowercased string is the one looked up.
        if (KeywordTable.PageSizeKeywords.TryGetValue(lowerString, out outValue))
        {
            switch (outValue)
            {
                case 0:
                    pValue = PageSize.A5;
                    return true;
                case 1:
                    pValue = PageSize.A4;
                    return true;
                case 2:
                    pValue = PageSize.A3;
                    return true;
                case 3:
                    pValue = PageSize.B5;
                    return true;
                case 4:
                    pValue = PageSize.B4;
                    return true;
                case 5:
                    pValue = PageSize.Letter;
                    return true;
                case 6:
                    pValue = PageSize.Legal;
                    return true;
                case 7:
                    pValue = PageSize.Ledger;
                    return true;
                // Reached only if the table holds an index with no matching case, in which case
                // control falls through to the throw below.
                default:
                    break;
            }
        }

        throw new ArgumentException("Could not parse ColumnSpan. Key word not found.");
    }

    /// <summary>
    /// Reads the type of the next token and maps each of the eight page-size keyword tokens to its
    /// enum value; any other token type leads to a false result.
    /// </summary>
    public override bool TryParse(TokenReader tokens, out PageSize pValue)
    {
        switch (tokens.GetNextTokenType())
        {
            case TokenType.KeywordA5:
                pValue = PageSize.A5;
                return true;
            case TokenType.KeywordA4:
                pValue = PageSize.A4;
                return true;
            case TokenType.KeywordA3:
                pValue = PageSize.A3;
                return true;
            case TokenType.KeywordB5:
                pValue = PageSize.B5;
                return true;
            case TokenType.KeywordB4:
                pValue = PageSize.B4;
                return true;
            case TokenType.KeywordLetter:
                pValue = PageSize.Letter;
                return true;
            case TokenType.KeywordLegal:
                pValue = PageSize.Legal;
                return true;
            case TokenType.KeywordLedger:
                pValue = PageSize.Ledger;
                return true;
            default:
                break;
        }

        // An out parameter must be assigned on every path, so A5 is set here as a fallback; with a
        // false result it does not mean a size was read.
        pValue = PageSize.A5;

        return false;
    }
}

/// <summary>
/// Handles just two keywords, so its string parsing compares strings directly instead of using a
/// cached table.
/// </summary>
internal class ColumnSpanConverter : StringKeyWordMapper<ColumnSpan>
{
    /// <summary>
    /// All gives "all" and One gives "one", both of which TryParse accepts back; any other value
    /// throws ArgumentException.
    /// </summary>
    public override string Format(ColumnSpan keyValue)
    {
        switch (keyValue)
        {
            case ColumnSpan.All:
                return "all";
            case ColumnSpan.One:
                return "one";
            default:
                throw new ArgumentException("keyValue");
        }
    }

    /// <summary>
    /// The lowercased input is compared with "one" and "all", so "ALL" gives ColumnSpan.All, while
    /// anything else, including an empty string, reaches the throw at the end.
    /// </summary>
    public override bool TryParse(string sValue, out ColumnSpan pValue)
    {
        String lowerString = null;
        if (null == (lowerString = sValue.ToLower()))
        {
            throw new ArgumentException("Could not parse ColumnSpan. Key word not found.");
        }

        if ("one" == lowerString)
        {
            pValue = ColumnSpan.One;
            return true;
        }
        if ("all" == lowerString)
        {
            pValue = ColumnSpan.All;
            return true;
        }

        throw new ArgumentException("Could not parse ColumnSpan. Key word not found.");
    }

    /// <summary>
    /// Succeeds only for KeywordAll and KeywordOne tokens; for any other token type pValue falls
    /// back to One and false is returned.
    /// </summary>
    public override bool TryParse(TokenReader tokens, out ColumnSpan pValue)
    {
        TokenType type = tokens.GetNextTokenType();
        if (type == TokenType.KeywordAll)
        {
            pValue = ColumnSpan.All;
            return true;
        }
        else if (type == TokenType.KeywordOne)
        {
            pValue = ColumnSpan.One;
            return true;
        }

        pValue = ColumnSpan.One;
        return false;
    }
}

/// <summary>
/// Covers twelve alignment keywords, several of them hyphenated, using the same pattern as the
/// page-size converter: Format, a cached string table and a token switch.
/// </summary>
internal class AlignmentAdjustConverter : StringKeyWordMapper<AlignmentAdjust>
{
    /// <summary>
    /// The hyphenated spellings such as "before-edge" and "text-after-edge" match the keys of the
    /// string table exactly, so every keyword Format returns parses back to the same value.
    /// </summary>
    public override string Format(AlignmentAdjust keyValue)
    {
        switch (keyValue)
        {
            case AlignmentAdjust.Auto:
                return "auto";
            case AlignmentAdjust.Baseline:
                return "baseline";
            case AlignmentAdjust.BeforeEdge:
                return "before-edge";
            case AlignmentAdjust.TextBeforeEdge:
                return "text-before-edge";
            case AlignmentAdjust.Central:
                return "central";
            case AlignmentAdjust.Middle:
                return "middle";
            case AlignmentAdjust.AfterEdge:
                return "after-edge";
            case AlignmentAdjust.TextAfterEdge:
                return "text-after-edge";
            case AlignmentAdjust.Ideographic:
                return "ideographic";
            case AlignmentAdjust.Alphabetic:
                return "alphabetic";
            case AlignmentAdjust.Hanging:
                return "hanging";
            case AlignmentAdjust.Mathematical:
                return "mathematical";
            default:
                throw new ArgumentException("keyValue");
        }
    }

    /// <summary>
    /// Lowercases the input and looks it up in the shared table, so "Central" gives
    /// AlignmentAdjust.Central; an unknown keyword throws ArgumentException instead of returning
    /// false.
    /// </summary>
    public override bool TryParse(string sValue, out AlignmentAdjust pValue)
    {
        String lowerString = null;
        if (null == (lowerString = sValue.ToLower()))
        {
            throw new ArgumentException(@"The input string must be initialized first.");
        }

        // Built once and cached in KeywordTable.AlignmentAdjustKeywords; the capacity of 12 equals
        // the number of entries added.
        if (KeywordTable.AlignmentAdjustKeywords == null)
        {
            ///Pick up the key words in enumerate elements
            Dictionary<string, int> keywords = new Dictionary<string, int>(12);
            // Each index must match a case in the switch below, e.g. "text-before-edge" maps to 3,
            // which selects AlignmentAdjust.TextBeforeEdge, so reordering entries here without
            // changing the switch would return the wrong value.
            keywords.Add("auto", 0);
            keywords.Add("baseline", 1);
            keywords.Add("before-edge", 2);
            keywords.Add("text-before-edge", 3);
            keywords.Add("central", 4);
            keywords.Add("middle", 5);
            keywords.Add("after-edge", 6);
            keywords.Add("text-after-edge", 7);
            keywords.Add("ideographic", 8);
            keywords.Add("alphabetic", 9);
            keywords.Add("hanging", 10);
            keywords.Add("mathematical", 11);
            KeywordTable.AlignmentAdjustKeywords = keywords;
        }

        int outValue;
        if (KeywordTable.AlignmentAdjustKeywords.TryGetValue(lowerString, out outValue))
        {
            switch (outValue)
            {
                case 0:
                    pValue = AlignmentAdjust.Auto;
                    return true;
                case 1:
                    pValue = AlignmentAdjust.Baseline;
                    return true;
                case 2:
                    pValue = AlignmentAdjust.BeforeEdge;
                    return true;
                case 3:
                    pValue = AlignmentAdjust.TextBeforeEdge;
                    return true;
                case 4:
                    pValue = AlignmentAdjust.Central;
                    return true;
                case 5:
                    pValue = AlignmentAdjust.Middle;
                    return true;
                case 6:
                    pValue = AlignmentAdjust.AfterEdge;
                    return true;
                case 7:
                    pValue = AlignmentAdjust.TextAfterEdge;
                    return true;
                case 8:
                    pValue = AlignmentAdjust.Ideographic;
                    return true;
                case 9:
                    pValue = AlignmentAdjust.Alphabetic;
                    return true;
                case 10:
                    pValue = AlignmentAdjust.Hanging;
                    return true;
                case 11:
                    pValue = AlignmentAdjust.Mathematical;
                    return true;
                default:
                    break;
            }
        }

        throw new ArgumentException("Could not parse AlignmentAdjust. Key word not found.");
    }

    /// <summary>
    /// Maps the type of the next token to one of the twelve values, with one token type per
    /// keyword; any other type gives false.
    /// </summary>
    public override bool TryParse(TokenReader tokens, out AlignmentAdjust pValue)
    {
        switch (tokens.GetNextTokenType())
        {
            case TokenType.KeywordAuto:
                pValue = AlignmentAdjust.Auto;
                return true;
            case TokenType.KeywordBaseline:
                pValue = AlignmentAdjust.Baseline;
                return true;
            case TokenType.KeywordBeforeEdge:
                pValue = AlignmentAdjust.BeforeEdge;
                return true;
            case TokenType.KeywordTextBeforeEdge:
                pValue = AlignmentAdjust.TextBeforeEdge;
                return true;
            case TokenType.KeywordCentral:
                pValue = AlignmentAdjust.Central;
                return true;
            case TokenType.KeywordMiddle:
                pValue = AlignmentAdjust.Middle;
                return true;
            case TokenType.KeywordAfterEdge:
                pValue = AlignmentAdjust.AfterEdge;
                return true;
            case TokenType.KeywordTextAfterEdge:
                pValue = AlignmentAdjust.TextAfterEdge;
                return true;
            case TokenType.KeywordIdeographic:
                pValue = AlignmentAdjust.Ideographic;
                return true;
            case TokenType.KeywordAlphabetic:
                pValue = AlignmentAdjust.Alphabetic;
                return true;
            case TokenType.KeywordHanging:
                pValue = AlignmentAdjust.Hanging;
                return true;
            case TokenType.KeywordMathematical:
                pValue = AlignmentAdjust.Mathematical;
                return true;
            default:
                break;
        }

        // Auto is assigned only to satisfy the out parameter rule; with a false result no
        // alignment was read.
        pValue = AlignmentAdjust.Auto;

        return false;
    }
}
