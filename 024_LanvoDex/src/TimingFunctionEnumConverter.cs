/*
 * Converts TimingFunction members to and from the CSS timing keywords, including "cubic-bezier".
 * ToText and ReadToken map values directly with switches. TryParse looks the keyword up in the
 * dictionary held in KeywordTable.TimingFunctionKeywords, which the first call builds if it is
 * still null and later calls reuse. That dictionary maps each lowercased keyword to one of the
 * private integer constants, and a second switch turns the integer into the enum member.
 */
using System;
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class TimingFunctionEnumConverter : EnumConverter<TimingFunction>
{
    /// <summary>
    /// These integers only link the dictionary entries to the switch cases in TryParse. They are
    /// never cast to TimingFunction, so they need not match its underlying values.
    /// </summary>
    private const Int32 Linear = 0;
    private const Int32 Ease = 1;
    private const Int32 EaseIn = 2;
    private const Int32 EaseOut = 3;
    private const Int32 EaseInOut = 4;
    private const Int32 CubicBezier = 5;

    public override String ToText(TimingFunction timingFunction)
    {
        switch (timingFunction)
        {
            case TimingFunction.Linear:
                return "linear";

            case TimingFunction.EaseIn:
                return "ease-in";

            case TimingFunction.EaseOut:
                return "ease-out";

            case TimingFunction.EaseInOut:
                return "ease-in-out";

            case TimingFunction.Ease:
                return "ease";

            case TimingFunction.CubicBezier:
                return "cubic-bezier";

            default:
                throw new ArgumentException("timingFunction");
        }
    }

    public override Boolean ReadToken(TokenReader tokenToParse, out TimingFunction value)
    {
        switch (tokenToParse.GetTokenType())
        {
            case TokenType.KeywordLinear:
                value = TimingFunction.Linear;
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

            case TokenType.KeywordEase:
                value = TimingFunction.Ease;
                return true;

            case TokenType.KeywordCubicBezier:
                value = TimingFunction.CubicBezier;
                return true;

            // Out parameters must be assigned on every path, and the false result signals that the
            // token is not a timing keyword.
            default:
                value = TimingFunction.Linear;
                return false;
        }
    }

    public override Boolean TryParse(String stringToParse, out TimingFunction value)
    {
        Int32 membername;
        // Lowercasing before the lookup makes the match case-insensitive. For example, "Ease-In"
        // becomes "ease-in", which finds EaseIn (2) and yields TimingFunction.EaseIn. A null
        // string throws here.
        String key = stringToParse.ToLower();
        // The table is filled only when it is null, so a table that other code has already stored
        // is used as it stands.
        if (KeywordTable.TimingFunctionKeywords == null)
        {
            // The capacity of 6 matches the six keywords added, and Add throws on a duplicate key.
            Dictionary<String, Int32> keywords = new Dictionary<String, Int32>(6);
            keywords.Add("linear", Linear);
            keywords.Add("ease", Ease);
            keywords.Add("ease-in", EaseIn);
            keywords.Add("ease-out", EaseOut);
            keywords.Add("ease-in-out", EaseInOut);
            keywords.Add("cubic-bezier", CubicBezier);
            KeywordTable.TimingFunctionKeywords = keywords;
        }
        if (KeywordTable.TimingFunctionKeywords.TryGetValue(key, out membername))
        {
            switch (membername)
            {
                case Linear:
                    value = TimingFunction.Linear;
                    return true;

                case EaseIn:
                    value = TimingFunction.EaseIn;
                    return true;

                case EaseOut:
                    value = TimingFunction.EaseOut;
                    return true;

                case EaseInOut:
                    value = TimingFunction.EaseInOut;
                    return true;

                case Ease:
                    value = TimingFunction.Ease;
                    return true;

                case CubicBezier:
                    value = TimingFunction.CubicBezier;
                    return true;

                // Reached only if the stored table holds an integer outside the six constants.
                default:
                    throw new ArgumentException("stringToParse");
            }
        }
        else
        {
            // An unknown keyword throws ArgumentException, so this method never returns false.
            throw new ArgumentException("stringToParse");
        }
    }
}
