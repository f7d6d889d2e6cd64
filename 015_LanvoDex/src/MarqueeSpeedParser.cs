/*
 * Converts between MarqueeSpeed values and their text and token forms. Format returns a string
 * built by PdfNamedAction.b for each of the three speeds, the token overload of TryParse maps
 * keyword kinds, and the string overload compares the lowercased input against strings from the
 * same helper.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using System;using System.Collections.Generic;using LanvoDex.General.Paper.Css.Parser;

class MarqueeSpeedParser : ValueParser2<MarqueeSpeed>
{
    public override string Format(MarqueeSpeed enumValue)
    {
        switch (enumValue)
        {
            case MarqueeSpeed.Slow:
                return PdfNamedAction.b("3ballQt", 15);
            case MarqueeSpeed.Normal:
                return PdfNamedAction.b("YKvPuCRS", 15);
            case MarqueeSpeed.Fast:
                return PdfNamedAction.b("xlCJJr", 15);
        }
        // Any value other than the three speeds ends in an ArgumentException.
        throw new ArgumentException(PdfNamedAction.b("DhhJFBYpABIUEk5TTQ==", 15));
    }

    public override bool TryParse(Token token, out MarqueeSpeed enumValue)
    {
        switch (token.Kind)
        {
            case TokenType.KeywordSlow:
                enumValue = MarqueeSpeed.Slow;
                return true;
            case TokenType.KeywordNormal:
                enumValue = MarqueeSpeed.Normal;
                return true;
            case TokenType.KeywordFast:
                enumValue = MarqueeSpeed.Fast;
                return true;
        }

        // Unrecognized token kinds leave Slow in the out value and return false.
        enumValue = MarqueeSpeed.Slow;
        return false;
    }

    public override bool TryParse(string str, out MarqueeSpeed enumValue)
    {
        string tvalue;

        // Input is lowercased first; a null string throws NullReferenceException here.
        if (string.Equals(tvalue = str.ToLower(), PdfNamedAction.b("3ballQt", 0)))
        {
            enumValue = MarqueeSpeed.Slow;
            return true;
        }
        else if (string.Equals(tvalue, PdfNamedAction.b("YKvPuCRS", 0)))
        {
            enumValue = MarqueeSpeed.Normal;
            return true;
        }
        else if (string.Equals(tvalue, PdfNamedAction.b("xlCJJr", 0)))
        {
            enumValue = MarqueeSpeed.Fast;
            return true;
        }

        // Unmatched text throws; this overload never returns false.
        throw new ArgumentException(PdfNamedAction.b("DhhJFBYpABIUEk5TTQ==", 0));
    }
}
