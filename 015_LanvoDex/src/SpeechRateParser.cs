/*
 * Translates SpeechRate values to and from their CSS keyword text and keyword tokens. Format and
 * the string overload of TryParse use the same seven names, while the token overload matches
 * keyword token kinds. The string overload builds a name-to-index table on its first call, stores
 * it in the shared SymbolTables.NameIndex96 field for reuse by later calls, and maps the found
 * index back to a SpeechRate.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class SpeechRateParser : ValueParser2<SpeechRate>
{
    public override string Format(SpeechRate A_0)
    {
        switch (A_0)
        {
            case SpeechRate.XSlow:
                return "x-slow";
            case SpeechRate.Slow:
                return "slow";
            case SpeechRate.Medium:
                return "medium";
            case SpeechRate.Fast:
                return "fast";
            case SpeechRate.XFast:
                return "x-fast";
            case SpeechRate.Faster:
                return "faster";
            case SpeechRate.Slower:
                return "slower";
            default:
                // Only the seven named members have text; any other value, such as a cast integer,
                // throws.
                throw new ArgumentException(A_0 + ".");
        }
    }

    public override bool TryParse(Token A_0, out SpeechRate A_1)
    {
        switch (A_0.Kind)
        {
            case TokenType.KeywordXSlow:
            {
                A_1 = SpeechRate.XSlow;
                return true;
            }
            case TokenType.KeywordSlow:
            {
                A_1 = SpeechRate.Slow;
                return true;
            }
            case TokenType.KeywordMedium:
            {
                A_1 = SpeechRate.Medium;
                return true;
            }
            case TokenType.KeywordFast:
            {
                A_1 = SpeechRate.Fast;
                return true;
            }
            case TokenType.KeywordXFast:
            {
                A_1 = SpeechRate.XFast;
                return true;
            }
            case TokenType.KeywordFaster:
            {
                A_1 = SpeechRate.Faster;
                return true;
            }
            case TokenType.KeywordSlower:
            {
                A_1 = SpeechRate.Slower;
                return true;
            }
        }

        // Token kinds outside the seven keywords give false; XSlow is set only because an out
        // value must be assigned.
        A_1 = SpeechRate.XSlow;
        return false;
    }

    public override bool TryParse(string A_0, out SpeechRate A_1)
    {
        // Lowercasing first makes lookup case-insensitive, so "X-Fast" finds the x-fast entry.
        string name = A_0.ToLower();
        // The table is built only while the field is null, so later calls reuse it; its numbers
        // are indexes for the switch below, which turns each into a SpeechRate.
        if (SymbolTables.NameIndex96 == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(7);
            table.Add("x-slow", 0);
            table.Add("slow", 1);
            table.Add("medium", 2);
            table.Add("fast", 3);
            table.Add("x-fast", 4);
            table.Add("faster", 5);
            table.Add("slower", 6);
            SymbolTables.NameIndex96 = table;
        }
        int v;
        if (SymbolTables.NameIndex96.TryGetValue(name, out v))
        {
            switch (v)
            {
                case 0:
                    A_1 = SpeechRate.XSlow;
                    return true;
                case 1:
                    A_1 = SpeechRate.Slow;
                    return true;
                case 2:
                    A_1 = SpeechRate.Medium;
                    return true;
                case 3:
                    A_1 = SpeechRate.Fast;
                    return true;
                case 4:
                    A_1 = SpeechRate.XFast;
                    return true;
                case 5:
                    A_1 = SpeechRate.Faster;
                    return true;
                case 6:
                    A_1 = SpeechRate.Slower;
                    return true;
            }
        }

        // Unknown names throw rather than return false, so this overload never returns false;
        // "normal", for example, is not in the table and raises ArgumentException.
        throw new ArgumentException(A_0 + ".");
    }
}
