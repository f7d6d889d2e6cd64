/*
 * Converts PageBreak enum values to and from text: Format produces a string for a value, the
 * string TryParse matches lowercased input, and the Token TryParse maps a tokenizer keyword by its
 * Kind. The overrides share no state, so they can be called in any order.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PageBreakConverter : ValueParser2<LanvoDex.General.Paper.Css.Model.PageBreak> {
    /// <summary>
    /// A value outside the five named members, for example an integer cast to PageBreak, reaches
    /// default and throws ArgumentException.
    /// </summary>
    public override string Format(LanvoDex.General.Paper.Css.Model.PageBreak A_0) {
        switch (A_0) {
            case PageBreak.Auto:
                return spr4258.c30e;
            case PageBreak.Always:
                return spr4258.c30e;
            case PageBreak.Avoid:
                return spr4258.c30e;
            case PageBreak.Left:
                return spr4258.c30e;
            case PageBreak.Right:
                return spr4258.c30e;
            default:
                throw new System.ArgumentException(spr4258.c30e);
        }
    }

    public override bool TryParse(string A_0, out LanvoDex.General.Paper.Css.Model.PageBreak A_1) {
        // Lowercasing first makes the comparison case-insensitive, and a null argument throws
        // here. The checks run top to bottom and the first match returns; no match throws instead
        // of returning false.
        string s = A_0.ToLower();
        if (s == spr4258.c30e) {
            A_1 = PageBreak.Always;
            return true;
        }
        if (s == spr4258.c30e) {
            A_1 = PageBreak.Auto;
            return true;
        }
        if (s == spr4258.c30e) {
            A_1 = PageBreak.Avoid;
            return true;
        }
        if (s == spr4258.c30e) {
            A_1 = PageBreak.Left;
            return true;
        }
        if (s == spr4258.c30e) {
            A_1 = PageBreak.Right;
            return true;
        }
        throw new System.ArgumentException(spr4258.c30e);
    }

    public override bool TryParse(Token A_0, out LanvoDex.General.Paper.Css.Model.PageBreak A_1) {
        TokenType current = A_0.Kind;
        switch (current) {
            case TokenType.KeywordAuto:
                A_1 = PageBreak.Auto;
                return true;
            case TokenType.KeywordLeft:
                A_1 = PageBreak.Left;
                return true;
            case TokenType.KeywordAvoid:
                A_1 = PageBreak.Avoid;
                return true;
            case TokenType.KeywordRight:
                A_1 = PageBreak.Right;
                return true;
            case TokenType.KeywordAlways:
                A_1 = PageBreak.Always;
                return true;
            // An unrecognized kind returns false and still sets the out value to Auto, since C#
            // requires out parameters to be assigned on every path.
            default:
                A_1 = PageBreak.Auto;
                return false;
        }
    }
}
