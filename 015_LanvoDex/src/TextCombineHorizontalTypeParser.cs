/*
 * Converts TextCombineHorizontalType to and from CSS keyword text for numeric, digits, alpha,
 * latin and alphanumeric. Format maps a value to its keyword, the string TryParse lowercases the
 * input and compares it against each keyword, and the Token TryParse switches on the token's Kind.
 * Each method handles the same five members, so the enum and the three switches must change
 * together.
 */
using System;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

class TextCombineHorizontalTypeParser : ValueParser2<TextCombineHorizontalType>
{
    public override string Format(TextCombineHorizontalType value)
    {
        // Each of the five members returns its own keyword; any other underlying value reaches the
        // default throw.
        switch (value)
        {
            case TextCombineHorizontalType.Numeric:
                return CssKeywords.Numeric;
            case TextCombineHorizontalType.Digits:
                return CssKeywords.Digits;
            case TextCombineHorizontalType.Alpha:
                return CssKeywords.Alpha;
            case TextCombineHorizontalType.Latin:
                return CssKeywords.Latin;
            case TextCombineHorizontalType.Alphanumeric:
                return CssKeywords.Alphanumeric;
            default:
                throw new ArgumentException(CssKeywords.Auto);
        }
    }

    public override bool TryParse(String value, out TextCombineHorizontalType result)
    {
        // Lowercasing lets "Alpha" and "alpha" match the same keyword when the constants are
        // lower-case. Alpha and Alphanumeric are tested with whole-string equality, so a shared
        // prefix cannot cause a wrong match; value must not be null.
        var iv = value.ToLower();

        if (iv == CssKeywords.Numeric)
        {
            result = TextCombineHorizontalType.Numeric;
            return true;
        }
        if (iv == CssKeywords.Digits)
        {
            result = TextCombineHorizontalType.Digits;
            return true;
        }
        if (iv == CssKeywords.Alpha)
        {
            result = TextCombineHorizontalType.Alpha;
            return true;
        }
        if (iv == CssKeywords.Latin)
        {
            result = TextCombineHorizontalType.Latin;
            return true;
        }
        if (iv == CssKeywords.Alphanumeric)
        {
            result = TextCombineHorizontalType.Alphanumeric;
            return true;
        }

        throw new ArgumentException(CssKeywords.Auto);
    }

    public override bool TryParse(Token type, out TextCombineHorizontalType result)
    {
        // Set before the switch so a token of any other kind returns false with Numeric in result,
        // satisfying the out parameter rule.
        result = TextCombineHorizontalType.Numeric;

        switch (type.Kind)
        {
            case TokenType.KeywordNumeric:
                result = TextCombineHorizontalType.Numeric;
                return true;
            case TokenType.KeywordDigits:
                result = TextCombineHorizontalType.Digits;
                return true;
            case TokenType.KeywordAlpha:
                result = TextCombineHorizontalType.Alpha;
                return true;
            case TokenType.KeywordLatin:
                result = TextCombineHorizontalType.Latin;
                return true;
            case TokenType.KeywordAlphanumeric:
                result = TextCombineHorizontalType.Alphanumeric;
                return true;
            default:
                return false;
        }
    }
}
