/*
 * Converts SpeakNumeral between its two listed members and text, with Format for output and two
 * TryParse overloads for strings and tokens.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class SpeakNumeralConverter : ValueParser2<LanvoDex.General.Paper.Css.Model.SpeakNumeral> {
    /// <summary>
    /// Only Digits and Continuous have output; any other value throws ArgumentException.
    /// </summary>
    public override string Format(LanvoDex.General.Paper.Css.Model.SpeakNumeral A_0) {
        switch (A_0) {
            case SpeakNumeral.Digits:
                return spr4258.c30e;
            case SpeakNumeral.Continuous:
                return spr4258.c30e;
            default:
                throw new System.ArgumentException(spr4258.c30e);
        }
    }

    public override bool TryParse(Token A_0, out LanvoDex.General.Paper.Css.Model.SpeakNumeral A_1) {
        TokenType current = A_0.Kind;
        switch (current) {
            case TokenType.KeywordDigits:
                A_1 = SpeakNumeral.Digits;
                return true;
            case TokenType.KeywordContinuous:
                A_1 = SpeakNumeral.Continuous;
                return true;
            // Other kinds return false with Digits as the out value, so a false result must not be
            // read as Digits.
            default:
                A_1 = SpeakNumeral.Digits;
                return false;
        }
    }

    public override bool TryParse(string A_0, out LanvoDex.General.Paper.Css.Model.SpeakNumeral A_1) {
        // Input is lowercased before the two ordered checks. A null argument throws here, and a
        // non-matching one throws ArgumentException.
        string s = A_0.ToLower();
        if (s == spr4258.c30e) {
            A_1 = SpeakNumeral.Continuous;
            return true;
        }
        if (s == spr4258.c30e) {
            A_1 = SpeakNumeral.Digits;
            return true;
        }
        throw new System.ArgumentException(spr4258.c30e);
    }
}
