/*
 * Converts TextWrap values to and from text: Format writes one of three members, while the string
 * and Token TryParse overloads read lowercased text and keyword kinds.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextWrapConverter : ValueParser2<LanvoDex.General.Paper.Css.Model.TextWrap> {
    /// <summary>
    /// Any value besides Normal, None and Avoid falls to default and throws ArgumentException.
    /// </summary>
    public override string Format(LanvoDex.General.Paper.Css.Model.TextWrap A_0) {
        switch (A_0) {
            case TextWrap.Normal:
                return spr4258.c30e;
            case TextWrap.None:
                return spr4258.c30e;
            case TextWrap.Avoid:
                return spr4258.c30e;
            default:
                throw new System.ArgumentException(spr4258.c30e);
        }
    }

    public override bool TryParse(string A_0, out LanvoDex.General.Paper.Css.Model.TextWrap A_1) {
        // Lowercasing makes matching case-insensitive. Null input throws here, and text matching
        // none of the three checks throws ArgumentException.
        string s = A_0.ToLower();
        if (s == spr4258.c30e) {
            A_1 = TextWrap.Normal;
            return true;
        }
        if (s == spr4258.c30e) {
            A_1 = TextWrap.None;
            return true;
        }
        if (s == spr4258.c30e) {
            A_1 = TextWrap.Avoid;
            return true;
        }
        throw new System.ArgumentException(spr4258.c30e);
    }

    public override bool TryParse(Token A_0, out LanvoDex.General.Paper.Css.Model.TextWrap A_1) {
        TokenType current = A_0.Kind;
        switch (current) {
            case TokenType.KeywordNone:
                A_1 = TextWrap.None;
                return true;
            case TokenType.KeywordNormal:
                A_1 = TextWrap.Normal;
                return true;
            case TokenType.KeywordAvoid:
                A_1 = TextWrap.Avoid;
                return true;
            // KeywordNone, KeywordNormal and KeywordAvoid are the only kinds accepted; anything
            // else returns false with Normal assigned.
            default:
                A_1 = TextWrap.Normal;
                return false;
        }
    }
}
