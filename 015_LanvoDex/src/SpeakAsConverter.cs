/*
 * Translates SpeakAs values to and from text: Format gives a string for each listed member, the
 * Token TryParse maps five keyword kinds, and the string TryParse compares lowercased input. The
 * overloads are independent, keep no state and handle failure differently.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class SpeakAsConverter : ValueParser2<LanvoDex.General.Paper.Css.Model.SpeakAs> {
    /// <summary>
    /// Values other than the five listed members reach default and throw ArgumentException.
    /// </summary>
    public override string Format(LanvoDex.General.Paper.Css.Model.SpeakAs A_0) {
        switch (A_0) {
            case SpeakAs.Normal:
                return spr4258.c30e;
            case SpeakAs.SpellOut:
                return spr4258.c30e;
            case SpeakAs.Digits:
                return spr4258.c30e;
            case SpeakAs.LiteralPunctuation:
                return spr4258.c30e;
            case SpeakAs.NoPunctuation:
                return spr4258.c30e;
            default:
                throw new System.ArgumentException(spr4258.c30e);
        }
    }

    public override bool TryParse(Token A_0, out LanvoDex.General.Paper.Css.Model.SpeakAs A_1) {
        // KeywordDigits maps to SpeakAs.Digits here, while SpeakNumeralConverter maps the same
        // kind to SpeakNumeral.Digits, so the converter chosen, not the token, decides the
        // meaning.
        TokenType current = A_0.Kind;
        switch (current) {
            case TokenType.KeywordSpellOut:
                A_1 = SpeakAs.SpellOut;
                return true;
            case TokenType.KeywordLiteralPunctuation:
                A_1 = SpeakAs.LiteralPunctuation;
                return true;
            case TokenType.KeywordDigits:
                A_1 = SpeakAs.Digits;
                return true;
            case TokenType.KeywordNoPunctuation:
                A_1 = SpeakAs.NoPunctuation;
                return true;
            case TokenType.KeywordNormal:
                A_1 = SpeakAs.Normal;
                return true;
            // An unmatched kind returns false, with Normal as the placeholder result.
            default:
                A_1 = SpeakAs.Normal;
                return false;
        }
    }

    public override bool TryParse(string A_0, out LanvoDex.General.Paper.Css.Model.SpeakAs A_1) {
        // A null input throws on ToLower, and an input matching none of the five checks throws
        // ArgumentException instead of returning false.
        string s = A_0.ToLower();
        if (s == spr4258.c30e) {
            A_1 = SpeakAs.Normal;
            return true;
        }
        if (s == spr4258.c30e) {
            A_1 = SpeakAs.SpellOut;
            return true;
        }
        if (s == spr4258.c30e) {
            A_1 = SpeakAs.Digits;
            return true;
        }
        if (s == spr4258.c30e) {
            A_1 = SpeakAs.LiteralPunctuation;
            return true;
        }
        if (s == spr4258.c30e) {
            A_1 = SpeakAs.NoPunctuation;
            return true;
        }
        throw new System.ArgumentException(spr4258.c30e);
    }
}
