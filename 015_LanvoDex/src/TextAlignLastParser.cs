/*
 * Converts the TextAlignLast enum to and from CSS keyword text for its seven values: auto, start,
 * end, left, right, center and justify. Format picks a keyword by switching on the value, the
 * string TryParse lowercases the text and tests each keyword in turn, and the Token TryParse
 * decides from the lexer's token Kind alone, without looking at text. The three methods list the
 * members in the same order, so a new member needs a case in each one to round-trip.
 */
using System;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

class TextAlignLastParser : ValueParser2<TextAlignLast>
{
    public override string Format(TextAlignLast value)
    {
        // Any value outside the seven named members, such as an integer cast to the enum, falls
        // through to the default branch and throws ArgumentException.
        switch (value)
        {
            case TextAlignLast.Auto:
                return CssKeywords.Auto;
            case TextAlignLast.Start:
                return CssKeywords.Start;
            case TextAlignLast.End:
                return CssKeywords.End;
            case TextAlignLast.Left:
                return CssKeywords.Left;
            case TextAlignLast.Right:
                return CssKeywords.Right;
            case TextAlignLast.Center:
                return CssKeywords.Center;
            case TextAlignLast.Justify:
                return CssKeywords.Justify;
            default:
                throw new ArgumentException(CssKeywords.Auto);
        }
    }

    public override bool TryParse(String value, out TextAlignLast result)
    {
        // After lowercasing, "CENTER" and "center" reach the same comparison, provided the keyword
        // constants are lower-case; value must not be null. The tests run in sequence and the
        // first match wins, but the keywords are all different, so order does not change the
        // result.
        var iv = value.ToLower();

        if (iv == CssKeywords.Auto)
        {
            result = TextAlignLast.Auto;
            return true;
        }
        if (iv == CssKeywords.Start)
        {
            result = TextAlignLast.Start;
            return true;
        }
        if (iv == CssKeywords.End)
        {
            result = TextAlignLast.End;
            return true;
        }
        if (iv == CssKeywords.Left)
        {
            result = TextAlignLast.Left;
            return true;
        }
        if (iv == CssKeywords.Right)
        {
            result = TextAlignLast.Right;
            return true;
        }
        if (iv == CssKeywords.Center)
        {
            result = TextAlignLast.Center;
            return true;
        }
        if (iv == CssKeywords.Justify)
        {
            result = TextAlignLast.Justify;
            return true;
        }

        throw new ArgumentException(CssKeywords.Auto);
    }

    public override bool TryParse(Token type, out TextAlignLast result)
    {
        // Assigned up front because an out parameter must be set on every path, so an unrelated
        // token returns false with result holding Auto.
        result = TextAlignLast.Auto;

        switch (type.Kind)
        {
            case TokenType.KeywordAuto:
                result = TextAlignLast.Auto;
                return true;
            case TokenType.KeywordStart:
                result = TextAlignLast.Start;
                return true;
            case TokenType.KeywordEnd:
                result = TextAlignLast.End;
                return true;
            case TokenType.KeywordLeft:
                result = TextAlignLast.Left;
                return true;
            case TokenType.KeywordRight:
                result = TextAlignLast.Right;
                return true;
            case TokenType.KeywordCenter:
                result = TextAlignLast.Center;
                return true;
            case TokenType.KeywordJustify:
                result = TextAlignLast.Justify;
                return true;
            default:
                return false;
        }
    }
}
