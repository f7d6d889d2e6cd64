/*
 * Converts between the BorderStyle enumeration and text in both directions for the CSS layer.
 * stringify turns each of the ten styles into the string from its own PdfNamedAction.b call. One
 * TryParse overload looks raw text up in a keyword table that is built on first use and kept in
 * KeywordTables.LookupTable146. The other maps the token returned by the reader's zcw. The
 * overloads handle unknown input differently: the text overload throws ArgumentException, while
 * the token overload returns false with None in the out value.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Collections.Generic;

internal class BorderStyleConverter : CssValueConverter<LanvoDex.General.Paper.Css.Model.BorderStyle>
{
    /// <summary>
    /// Each of the ten named styles returns its own PdfNamedAction.b result. Any other value, such
    /// as an integer cast to BorderStyle, reaches the default branch and throws ArgumentException
    /// instead of returning a fallback string.
    /// </summary>
    public override string stringify(LanvoDex.General.Paper.Css.Model.BorderStyle value)
    {
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.BorderStyle.None:
                return LanvoDex.Actions.PdfNamedAction.b("", 16);
            case LanvoDex.General.Paper.Css.Model.BorderStyle.Hidden:
                return LanvoDex.Actions.PdfNamedAction.b("", 16);
            case LanvoDex.General.Paper.Css.Model.BorderStyle.Dotted:
                return LanvoDex.Actions.PdfNamedAction.b("", 16);
            case LanvoDex.General.Paper.Css.Model.BorderStyle.Dashed:
                return LanvoDex.Actions.PdfNamedAction.b("", 16);
            case LanvoDex.General.Paper.Css.Model.BorderStyle.Solid:
                return LanvoDex.Actions.PdfNamedAction.b("", 16);
            case LanvoDex.General.Paper.Css.Model.BorderStyle.Double:
                return LanvoDex.Actions.PdfNamedAction.b("", 16);
            case LanvoDex.General.Paper.Css.Model.BorderStyle.Groove:
                return LanvoDex.Actions.PdfNamedAction.b("", 16);
            case LanvoDex.General.Paper.Css.Model.BorderStyle.Ridge:
                return LanvoDex.Actions.PdfNamedAction.b("", 16);
            case LanvoDex.General.Paper.Css.Model.BorderStyle.Inset:
                return LanvoDex.Actions.PdfNamedAction.b("", 16);
            case LanvoDex.General.Paper.Css.Model.BorderStyle.Outset:
                return LanvoDex.Actions.PdfNamedAction.b("", 16);
            default:
                throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
    }

    /// <summary>
    /// Returns true only when the lookup hits an index that has a case below. A miss falls through
    /// to the ArgumentException at the end, so this overload never returns false.
    /// </summary>
    public override bool TryParse(string text, out LanvoDex.General.Paper.Css.Model.BorderStyle value)
    {
        // The input is lower-cased with the current culture's rules before the lookup, so only
        // lower-case table keys can ever match. A null text throws NullReferenceException here.
        string text1 = text.ToLower();
        // The table is built by the first call that finds LookupTable146 null and is reused by
        // every later call. Its capacity of 10 equals its ten entries.
        if (KeywordTables.LookupTable146 == null)
        {
            // Each key carries an index from 0 to 9 that the switch below turns into a style, so
            // these numbers and those cases must stay in step.
            KeywordTables.LookupTable146 = new Dictionary<string, int>(10)
            {
                { LanvoDex.Actions.PdfNamedAction.b("", 18), 0 },
                { LanvoDex.Actions.PdfNamedAction.b("", 18), 1 },
                { LanvoDex.Actions.PdfNamedAction.b("", 18), 2 },
                { LanvoDex.Actions.PdfNamedAction.b("", 18), 3 },
                { LanvoDex.Actions.PdfNamedAction.b("", 18), 4 },
                { LanvoDex.Actions.PdfNamedAction.b("", 18), 5 },
                { LanvoDex.Actions.PdfNamedAction.b("", 18), 6 },
                { LanvoDex.Actions.PdfNamedAction.b("", 18), 7 },
                { LanvoDex.Actions.PdfNamedAction.b("", 18), 8 },
                { LanvoDex.Actions.PdfNamedAction.b("", 18), 9 }
            };
        }
        int index;
        if (KeywordTables.LookupTable146.TryGetValue(text1, out index))
        {
            // The cases list the styles in alphabetical order of their enum names, so index 0 is
            // Dashed and index 9 is Solid. Adding a style needs both a key above and a case here
            // with the same index.
            switch (index)
            {
                case 0:
                    value = LanvoDex.General.Paper.Css.Model.BorderStyle.Dashed;
                    return true;
                case 1:
                    value = LanvoDex.General.Paper.Css.Model.BorderStyle.Dotted;
                    return true;
                case 2:
                    value = LanvoDex.General.Paper.Css.Model.BorderStyle.Double;
                    return true;
                case 3:
                    value = LanvoDex.General.Paper.Css.Model.BorderStyle.Groove;
                    return true;
                case 4:
                    value = LanvoDex.General.Paper.Css.Model.BorderStyle.Hidden;
                    return true;
                case 5:
                    value = LanvoDex.General.Paper.Css.Model.BorderStyle.Inset;
                    return true;
                case 6:
                    value = LanvoDex.General.Paper.Css.Model.BorderStyle.None;
                    return true;
                case 7:
                    value = LanvoDex.General.Paper.Css.Model.BorderStyle.Outset;
                    return true;
                case 8:
                    value = LanvoDex.General.Paper.Css.Model.BorderStyle.Ridge;
                    return true;
                case 9:
                    value = LanvoDex.General.Paper.Css.Model.BorderStyle.Solid;
                    return true;
            }
        }
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 18));
    }

    /// <summary>
    /// Maps each border keyword token from zcw to its style. The out value is None both on failure
    /// and for the none keyword, so callers must check the return value to tell the two apart.
    /// </summary>
    public override bool TryParse(CssTokenReader tokenizer, out LanvoDex.General.Paper.Css.Model.BorderStyle value)
    {
        TokenType token = tokenizer.zcw();
        // KeywordNone is tested before the switch, but the result is the same as a case inside the
        // switch would give.
        if (token == TokenType.KeywordNone)
        {
            value = LanvoDex.General.Paper.Css.Model.BorderStyle.None;
            return true;
        }
        switch (token)
        {
            case TokenType.KeywordHidden:
                value = LanvoDex.General.Paper.Css.Model.BorderStyle.Hidden;
                return true;
            case TokenType.KeywordDotted:
                value = LanvoDex.General.Paper.Css.Model.BorderStyle.Dotted;
                return true;
            case TokenType.KeywordDashed:
                value = LanvoDex.General.Paper.Css.Model.BorderStyle.Dashed;
                return true;
            case TokenType.KeywordSolid:
                value = LanvoDex.General.Paper.Css.Model.BorderStyle.Solid;
                return true;
            case TokenType.KeywordDouble:
                value = LanvoDex.General.Paper.Css.Model.BorderStyle.Double;
                return true;
            case TokenType.KeywordGroove:
                value = LanvoDex.General.Paper.Css.Model.BorderStyle.Groove;
                return true;
            case TokenType.KeywordRidge:
                value = LanvoDex.General.Paper.Css.Model.BorderStyle.Ridge;
                return true;
            case TokenType.KeywordInset:
                value = LanvoDex.General.Paper.Css.Model.BorderStyle.Inset;
                return true;
            case TokenType.KeywordOutset:
                value = LanvoDex.General.Paper.Css.Model.BorderStyle.Outset;
                return true;
            default:
                value = LanvoDex.General.Paper.Css.Model.BorderStyle.None;
                return false;
        }
    }
}
