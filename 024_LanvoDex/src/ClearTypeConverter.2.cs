/*
 * Converts the clear property between the ClearType enum and CSS keywords, from enum to keyword
 * text, from keyword text to enum, and from the current token of a CssTokenReader to enum. On
 * unknown input the text path throws, while the token path returns false.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

class ClearTypeConverter : Converter<ClearType>
{
    public override string ToKeyword(ClearType obj)
    {
        // Each of the four enum values has one keyword, and any other value, such as an
        // out-of-range cast integer, throws ArgumentException.
        switch (obj)
        {
            case ClearType.Left:
                return CSSKeyWord.LEFT;
            case ClearType.None:
                return CSSKeyWord.NONE;
            case ClearType.Right:
                return CSSKeyWord.RIGHT;
            case ClearType.Both:
                return CSSKeyWord.BOTH;
            default:
                throw new ArgumentException(CSSKeyWord.UNSUPPORTEDTYPE);
        }
    }

    public override bool ParseKeyword(string value, out ClearType result)
    {
        // The input is lowercased before it is compared with the keyword constants, so "BOTH" is
        // tested as "both". Text matching none of the four throws, so this method returns true or
        // throws and never returns false.
        switch (value.ToLower())
        {
            case CSSKeyWord.NONE:
                result = ClearType.None;
                return true;
            case CSSKeyWord.LEFT:
                result = ClearType.Left;
                return true;
            case CSSKeyWord.RIGHT:
                result = ClearType.Right;
                return true;
            case CSSKeyWord.BOTH:
                result = ClearType.Both;
                return true;
            default:
                throw new ArgumentException(CSSKeyWord.UNSUPPORTEDTYPE);
        }
    }

    public override bool ReadKeyword(CssTokenReader token, out ClearType result)
    {
        switch (token.GetTokenType())
        {
            case TokenType.KeywordNone:
                result = ClearType.None;
                return true;
            case TokenType.KeywordLeft:
                result = ClearType.Left;
                return true;
            case TokenType.KeywordRight:
                result = ClearType.Right;
                return true;
            case TokenType.KeywordBoth:
                result = ClearType.Both;
                return true;
            // Left is only a placeholder that assigns the out parameter, so callers must check the
            // false result.
            default:
                result = ClearType.Left;
                return false;
        }
    }
}
