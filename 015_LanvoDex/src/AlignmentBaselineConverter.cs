/*
 * Converts the AlignmentBaseline enumeration to and from text. Format returns a string from
 * PdfNamedAction.b for each of the twelve members, TryParse(Token) maps keyword token kinds, and
 * TryParse(string) lowercases the input and looks it up in a static table. That table is cached in
 * SymbolTables.apcl: it is built on the first string parse and reused by every later call. Its
 * indices 0 to 11 follow the same member order as the Format switch, so adding a member means
 * extending both switches and the table together.
 */
using System;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

/// <summary>
/// Has no instance state, so the only state shared between calls is the static lookup table.
/// </summary>
internal class AlignmentBaselineConverter : ValueParser2<AlignmentBaseline>

{
    /// <summary>
    /// Each named member returns from its own case. A value outside the twelve named members, such
    /// as an undefined integer cast to the enum, falls past the switch to the ArgumentException
    /// below.
    /// </summary>
    public override string Format(AlignmentBaseline value)
    {
        switch (value)
        {
            case AlignmentBaseline.Baseline:
                return PdfNamedAction.b("", 5);
            case AlignmentBaseline.UseScript:
                return PdfNamedAction.b("", 5);
            case AlignmentBaseline.BeforeEdge:
                return PdfNamedAction.b("", 5);
            case AlignmentBaseline.TextBeforeEdge:
                return PdfNamedAction.b("", 5);
            case AlignmentBaseline.AfterEdge:
                return PdfNamedAction.b("", 5);
            case AlignmentBaseline.TextAfterEdge:
                return PdfNamedAction.b("", 5);
            case AlignmentBaseline.Central:
                return PdfNamedAction.b("", 5);
            case AlignmentBaseline.Middle:
                return PdfNamedAction.b("", 5);
            case AlignmentBaseline.Ideographic:
                return PdfNamedAction.b("", 5);
            case AlignmentBaseline.Alphabetic:
                return PdfNamedAction.b("", 5);
            case AlignmentBaseline.Hanging:
                return PdfNamedAction.b("", 5);
            case AlignmentBaseline.Mathematical:
                return PdfNamedAction.b("", 5);
        }

        throw new ArgumentException(PdfNamedAction.b("", 5));
    }

    /// <summary>
    /// Only token.Kind decides the result, and the token's text is never read. Twelve keyword kinds
    /// map one to one onto the members; for example, KeywordTextAfterEdge gives TextAfterEdge and
    /// true.
    /// </summary>
    public override bool TryParse(Token token, out AlignmentBaseline result)
    {
        switch (token.Kind)
        {
            case TokenType.KeywordBaseline:
                result = AlignmentBaseline.Baseline;
                return true;
            case TokenType.KeywordUseScript:
                result = AlignmentBaseline.UseScript;
                return true;
            case TokenType.KeywordBeforeEdge:
                result = AlignmentBaseline.BeforeEdge;
                return true;
            case TokenType.KeywordMiddle:
                result = AlignmentBaseline.Middle;
                return true;
            case TokenType.KeywordCentral:
                result = AlignmentBaseline.Central;
                return true;
            case TokenType.KeywordAfterEdge:
                result = AlignmentBaseline.AfterEdge;
                return true;
            case TokenType.KeywordTextBeforeEdge:
                result = AlignmentBaseline.TextBeforeEdge;
                return true;
            case TokenType.KeywordAlphabetic:
                result = AlignmentBaseline.Alphabetic;
                return true;
            case TokenType.KeywordIdeographic:
                result = AlignmentBaseline.Ideographic;
                return true;
            case TokenType.KeywordHanging:
                result = AlignmentBaseline.Hanging;
                return true;
            case TokenType.KeywordMathematical:
                result = AlignmentBaseline.Mathematical;
                return true;
            case TokenType.KeywordTextAfterEdge:
                result = AlignmentBaseline.TextAfterEdge;
                return true;
        }

        // Any other kind returns false with result set to Baseline, because an out parameter must
        // be assigned on every path. Callers must therefore test the return value, not the result.
        result = AlignmentBaseline.Baseline;
        return false;
    }

    /// <summary>
    /// Unlike the token overload, this one never returns false. A match returns true, and a string
    /// absent from the table reaches the ArgumentException at the end. A null value throws a
    /// NullReferenceException at ToLower.
    /// </summary>
    public override bool TryParse(string value, out AlignmentBaseline result)
    {
        string text;
        int index;
        Dictionary<string, int> dictionary;
        // ToLower uses the current culture's casing rules, so the lowercased input is what gets
        // compared with the stored keys.
        if ((text = value.ToLower()) != null)
        {
            // The table is built only while SymbolTables.apcl is null, so only the first string
            // parse pays the construction cost.
            if (SymbolTables.apcl == null)
            {
                dictionary = new Dictionary<string, int>(12)
                {
                    {
                    PdfNamedAction.b("", 10),
                    0
                    },
                    {
                    PdfNamedAction.b("", 10),
                    1
                    },
                    {
                    PdfNamedAction.b("", 10),
                    2
                    },
                    {
                    PdfNamedAction.b("", 10),
                    3
                    },
                    {
                    PdfNamedAction.b("", 10),
                    4
                    },
                    {
                    PdfNamedAction.b("", 10),
                    5
                    },
                    {
                    PdfNamedAction.b("", 10),
                    6
                    },
                    {
                    PdfNamedAction.b("", 10),
                    7
                    },
                    {
                    PdfNamedAction.b("", 10),
                    8
                    },
                    {
                    PdfNamedAction.b("", 10),
                    9
                    },
                    {
                    PdfNamedAction.b("", 10),
                    10
                    },
                    {
                    PdfNamedAction.b("", 10),
                    11
                    }
                };
                // The field is assigned only after every entry has been added. If building fails,
                // the field stays null and the next call starts over.
                SymbolTables.apcl = dictionary;
            }

            // Worked case: an input whose lowercased form is the key stored with 5 yields index 5
            // here, and case 5 below returns TextAfterEdge with true.
            if (SymbolTables.apcl.TryGetValue(text, out index))
            {
                // Indices 0 to 11 run Baseline through Mathematical, in Format's order. An
                // unlisted index would drop through to the throw, but the table stores only these
                // twelve.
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
        }

        throw new ArgumentException(PdfNamedAction.b("", 10));
    }
}
