/*
 * Converts between AlignmentBaseline values and two outside forms: strings returned by
 * PdfNamedAction.b, and TokenType keywords read from a TokenReader. All three conversions are
 * overloads of one method name: enum to string, token to enum reporting success as a bool, and
 * string to enum. The string overload shares a static lookup dictionary in AlignmentLookup.apfe,
 * which it builds on its first call and reuses afterwards, so no instance state is needed.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class AlignmentBaselineConverter : AlignmentBaseBase<AlignmentBaseline>
{
    /// <summary>
    /// Each of the twelve enum members has its own case returning PdfNamedAction.b with key 10; any
    /// other value, such as an integer cast to AlignmentBaseline outside the declared members,
    /// skips the switch and reaches the ArgumentException below.
    /// </summary>
    public override string __n5feceb66ffc86f38d952786c(AlignmentBaseline value)
    {
        int key = 10;
        switch (value)
        {
            case AlignmentBaseline.Baseline:
                return PdfNamedAction.b("5ae61c5b27d45b8c", key);
            case AlignmentBaseline.UseScript:
                return PdfNamedAction.b("0e5ce5580adcf483", key);
            case AlignmentBaseline.BeforeEdge:
                return PdfNamedAction.b("c9149dd58131192d", key);
            case AlignmentBaseline.TextBeforeEdge:
                return PdfNamedAction.b("6305b64a1196171f", key);
            case AlignmentBaseline.AfterEdge:
                return PdfNamedAction.b("8895428a04442cf1", key);
            case AlignmentBaseline.TextAfterEdge:
                return PdfNamedAction.b("d53588a58f20c725", key);
            case AlignmentBaseline.Central:
                return PdfNamedAction.b("893bec09c6b9e0b1", key);
            case AlignmentBaseline.Middle:
                return PdfNamedAction.b("34dcbd16cc1c0f67", key);
            case AlignmentBaseline.Ideographic:
                return PdfNamedAction.b("dcd43c348ec24591", key);
            case AlignmentBaseline.Alphabetic:
                return PdfNamedAction.b("44881a1e058c439b", key);
            case AlignmentBaseline.Hanging:
                return PdfNamedAction.b("228c4b37a04b65fa", key);
            case AlignmentBaseline.Mathematical:
                return PdfNamedAction.b("3a51c2d9ec881499", key);
        }
        throw new ArgumentException(PdfNamedAction.b("1b5973fd7cec5a4e", key));
    }

    /// <summary>
    /// Switches on reader.wlx() and maps twelve keyword tokens one-to-one onto enum members,
    /// returning true; every other token returns false.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(TokenReader reader, out AlignmentBaseline result)
    {
        switch (reader.wlx())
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
            // NoChange and ResetSize are listed but fall into the default branch, so they are
            // rejected like any unrecognised token.
            case TokenType.KeywordNoChange:
            case TokenType.KeywordResetSize:
            default:
                // The out parameter must be assigned on every path, so a failed match still sets
                // Baseline; callers must check the return value rather than the result.
                result = AlignmentBaseline.Baseline;
                return false;
        }
    }

    /// <summary>
    /// Unlike the token overload, a name that does not match throws ArgumentException instead of
    /// returning false, so whenever this method returns, it returns true.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(string text, out AlignmentBaseline result)
    {
        int key = 2;
        int index;
        // ToLower uses the current culture and is called before the null check, so a null text
        // throws NullReferenceException here rather than reaching the throw at the end.
        string name = text.ToLower();
        if (name != null)
        {
            // The dictionary is built only while the static field is still null and is then
            // stored, so every later call reuses the same instance; its capacity of 12 equals the
            // number of Add calls.
            if (AlignmentLookup.apfe == null)
            {
                Dictionary<string, int> lookup = new Dictionary<string, int>(12);
                lookup.Add(PdfNamedAction.b("5ae61c5b27d45b8c", key), 0);
                lookup.Add(PdfNamedAction.b("5ae61c5b27d45b8c", key), 1);
                lookup.Add(PdfNamedAction.b("0e5ce5580adcf483", key), 2);
                lookup.Add(PdfNamedAction.b("0e5ce5580adcf483", key), 3);
                lookup.Add(PdfNamedAction.b("228c4b37a04b65fa", key), 4);
                lookup.Add(PdfNamedAction.b("c9149dd58131192d", key), 5);
                lookup.Add(PdfNamedAction.b("8895428a04442cf1", key), 6);
                lookup.Add(PdfNamedAction.b("44881a1e058c439b", key), 7);
                lookup.Add(PdfNamedAction.b("3a51c2d9ec881499", key), 8);
                lookup.Add(PdfNamedAction.b("6305b64a1196171f", key), 9);
                lookup.Add(PdfNamedAction.b("d53588a58f20c725", key), 10);
                lookup.Add(PdfNamedAction.b("dcd43c348ec24591", key), 11);
                AlignmentLookup.apfe = lookup;
            }
            // A hit yields an index from 0 to 11; a miss falls through to the ArgumentException at
            // the end.
            if (AlignmentLookup.apfe.TryGetValue(name, out index))
            {
                // Each index selects exactly one member, for example 6 gives Central and 11 gives
                // Mathematical; an index outside 0 to 11 would also end at the throw.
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
        throw new ArgumentException(PdfNamedAction.b("046d5b75ad4faa70", key));
    }

    /// <summary>
    /// Holds no fields; the only shared state is the static dictionary used by the string overload.
    /// </summary>
    public AlignmentBaselineConverter()
    {
    }
}
