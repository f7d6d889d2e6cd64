/*
 * Converts the TextCombineHorizontalType enum, with five values, to and from CSS text. Format maps
 * each value to text, TryParse tests a lowercased string against five texts in turn, and
 * TryParseToken maps one token type read from a TokenReader. Every text comes from
 * PdfNamedAction.Check with the local id; the members share no state.
 */
#pragma warning disable
using System;

internal class TextCombineHorizontalTypeHandler : CssValueHandler<LanvoDex.General.Paper.Css.Model.TextCombineHorizontalType>
{
    /// <summary>
    /// Numeric, Digits, Alpha, Latin and Alphanumeric each return text; any other value, such as an
    /// integer cast to the enum, falls through to the ArgumentException.
    /// </summary>
    public override string Format(LanvoDex.General.Paper.Css.Model.TextCombineHorizontalType value)
    {
        int id = 13;
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.TextCombineHorizontalType.Numeric:
                return LanvoDex.Actions.PdfNamedAction.Check("", id);
            case LanvoDex.General.Paper.Css.Model.TextCombineHorizontalType.Digits:
                return LanvoDex.Actions.PdfNamedAction.Check("", id);
            case LanvoDex.General.Paper.Css.Model.TextCombineHorizontalType.Alpha:
                return LanvoDex.Actions.PdfNamedAction.Check("", id);
            case LanvoDex.General.Paper.Css.Model.TextCombineHorizontalType.Latin:
                return LanvoDex.Actions.PdfNamedAction.Check("", id);
            case LanvoDex.General.Paper.Css.Model.TextCombineHorizontalType.Alphanumeric:
                return LanvoDex.Actions.PdfNamedAction.Check("", id);
        }
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.Check("", id));
    }

    public override bool TryParse(string input, out LanvoDex.General.Paper.Css.Model.TextCombineHorizontalType o)
    {
        int id = 16;
        // Lowering first makes the comparisons case-insensitive; a null input throws
        // NullReferenceException here.
        string text = input.ToLower();
        // The checks run in the order Alpha, Alphanumeric, Digits, Latin, Numeric, and the first
        // text equal to the input wins, so if two Check calls return the same text, only the
        // earlier branch can ever be taken.
        if (text == LanvoDex.Actions.PdfNamedAction.Check("", id))
        {
            o = LanvoDex.General.Paper.Css.Model.TextCombineHorizontalType.Alpha;
            return true;
        }
        if (text == LanvoDex.Actions.PdfNamedAction.Check("", id))
        {
            o = LanvoDex.General.Paper.Css.Model.TextCombineHorizontalType.Alphanumeric;
            return true;
        }
        if (text == LanvoDex.Actions.PdfNamedAction.Check("", id))
        {
            o = LanvoDex.General.Paper.Css.Model.TextCombineHorizontalType.Digits;
            return true;
        }
        if (text == LanvoDex.Actions.PdfNamedAction.Check("", id))
        {
            o = LanvoDex.General.Paper.Css.Model.TextCombineHorizontalType.Latin;
            return true;
        }
        if (text == LanvoDex.Actions.PdfNamedAction.Check("", id))
        {
            o = LanvoDex.General.Paper.Css.Model.TextCombineHorizontalType.Numeric;
            return true;
        }
        // A string that matches none of the five texts throws ArgumentException; this method never
        // returns false.
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.Check("", id));
    }

    public override bool TryParseToken(TokenReader input, out LanvoDex.General.Paper.Css.Model.TextCombineHorizontalType o)
    {
        // Only the five keyword token types succeed, each mapped to the enum value of the same
        // name, whatever order the cases are listed in.
        LanvoDex.General.Paper.Css.Parser.TokenType type = input.ReadTokenType();
        switch (type)
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDigits:
                o = LanvoDex.General.Paper.Css.Model.TextCombineHorizontalType.Digits;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlpha:
                o = LanvoDex.General.Paper.Css.Model.TextCombineHorizontalType.Alpha;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlphanumeric:
                o = LanvoDex.General.Paper.Css.Model.TextCombineHorizontalType.Alphanumeric;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLatin:
                o = LanvoDex.General.Paper.Css.Model.TextCombineHorizontalType.Latin;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNumeric:
                o = LanvoDex.General.Paper.Css.Model.TextCombineHorizontalType.Numeric;
                return true;
        }
        // For any other token type o is set to Numeric only because an out parameter must be
        // assigned; the false result marks it as unusable.
        o = LanvoDex.General.Paper.Css.Model.TextCombineHorizontalType.Numeric;
        return false;
    }
}
