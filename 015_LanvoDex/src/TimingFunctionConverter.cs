/*
 * Converts the six TimingFunction members to and from strings and tokens. Format returns a
 * PdfNamedAction.b string for each member. The token overload of TryParse maps keyword token kinds
 * directly. The string overload looks the lower-cased text up in a table kept in
 * CharacterMaps.TimingFunctionKeys, which maps each key to an index from 0 to 5, and then maps
 * that index to a member.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Collections.Generic;

internal class TimingFunctionConverter : ValueParser2<TimingFunction>
{
    /// <summary>
    /// CubicBezier formats to one fixed string with no control points, since the enum value carries
    /// no numbers.
    /// </summary>
    public override string Format(TimingFunction value)
    {
        switch (value)
        {
            case TimingFunction.Linear:
                return PdfNamedAction.b("", 13);

            case TimingFunction.Ease:
                return PdfNamedAction.b("", 13);

            case TimingFunction.EaseIn:
                return PdfNamedAction.b("", 13);

            case TimingFunction.EaseOut:
                return PdfNamedAction.b("", 13);

            case TimingFunction.EaseInOut:
                return PdfNamedAction.b("", 13);

            case TimingFunction.CubicBezier:
                return PdfNamedAction.b("", 13);

            default:
                throw new ArgumentException(PdfNamedAction.b("", 13));
        }
    }

    /// <summary>
    /// An unrecognised token kind returns false and leaves value at Linear.
    /// </summary>
    public override bool TryParse(TokenReader token, out TimingFunction value)
    {
        switch (token.Kind)
        {
            case TokenType.KeywordLinear:
                value = TimingFunction.Linear;
                return true;

            case TokenType.KeywordEase:
                value = TimingFunction.Ease;
                return true;

            case TokenType.KeywordEaseIn:
                value = TimingFunction.EaseIn;
                return true;

            case TokenType.KeywordEaseOut:
                value = TimingFunction.EaseOut;
                return true;

            case TokenType.KeywordEaseInOut:
                value = TimingFunction.EaseInOut;
                return true;

            case TokenType.KeywordCubicBezier:
                value = TimingFunction.CubicBezier;
                return true;
        }
        value = TimingFunction.Linear;
        return false;
    }

    public override bool TryParse(string raw, out TimingFunction value)
    {
        string text;
        int num;
        if ((text = raw.ToLower()) != null)
        {
            // The table is built on the first call and stored in the shared CharacterMaps field,
            // so later calls only do a dictionary lookup. The null check has no lock, so
            // concurrent first calls may each build a table, and the last assignment is the one
            // kept.
            if (CharacterMaps.TimingFunctionKeys == null)
            {
                // A capacity of 6 matches the six entries. The integer values are indices into the
                // switch below; for example, a key stored with 3 yields EaseOut.
                CharacterMaps.TimingFunctionKeys = new Dictionary<string, int>(6)
                {
                    { PdfNamedAction.b("", 14), 0 },
                    { PdfNamedAction.b("", 14), 1 },
                    { PdfNamedAction.b("", 14), 2 },
                    { PdfNamedAction.b("", 14), 3 },
                    { PdfNamedAction.b("", 14), 4 },
                    { PdfNamedAction.b("", 14), 5 }
                };
            }
            if (CharacterMaps.TimingFunctionKeys.TryGetValue(text, out num))
            {
                // An index outside 0 to 5 matches no case, leaves the if block and reaches the
                // throw below.
                switch (num)
                {
                    case 0:
                        value = TimingFunction.Linear;
                        return true;

                    case 1:
                        value = TimingFunction.Ease;
                        return true;

                    case 2:
                        value = TimingFunction.EaseIn;
                        return true;

                    case 3:
                        value = TimingFunction.EaseOut;
                        return true;

                    case 4:
                        value = TimingFunction.EaseInOut;
                        return true;

                    case 5:
                        value = TimingFunction.CubicBezier;
                        return true;
                }
            }
        }
        throw new ArgumentException(PdfNamedAction.b("", 14));
    }
}
