/*
 * Converts TextTransform values to and from their CSS keywords, parsing from strings or tokens;
 * each of the five values has one keyword.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextTransformConverter : EnumConverter<TextTransform>
{
    #region Public methods

    /// <summary>
    /// Any value outside the five listed throws ArgumentException instead of returning a fallback
    /// string.
    /// </summary>
    public override string ConvertToString(TextTransform value)
    {
        switch (value)
        {
            case TextTransform.Capitalize:
                return CssConstants.Capitalize;
            case TextTransform.Uppercase:
                return CssConstants.Uppercase;
            case TextTransform.Lowercase:
                return CssConstants.Lowercase;
            case TextTransform.None:
                return CssConstants.None;
            case TextTransform.FullWidth:
                return CssConstants.FullWidth;
            default:
                throw new ArgumentException(CssConstants.InvalidValueError);
        }
    }

    /// <summary>
    /// Matches after ToLower, which uses the current culture, so "UPPERCASE" gives Uppercase.
    /// Unlike the token overload, an unknown string throws ArgumentException instead of returning
    /// false, and a null value fails at ToLower.
    /// </summary>
    public override bool TryParse(string value, out TextTransform result)
    {
        switch (value.ToLower())
        {
            case CssConstants.Capitalize:
                result = TextTransform.Capitalize;
                return true;
            case CssConstants.Uppercase:
                result = TextTransform.Uppercase;
                return true;
            case CssConstants.Lowercase:
                result = TextTransform.Lowercase;
                return true;
            case CssConstants.None:
                result = TextTransform.None;
                return true;
            case CssConstants.FullWidth:
                result = TextTransform.FullWidth;
                return true;
        }
        throw new ArgumentException(CssConstants.InvalidValueError);
    }

    /// <summary>
    /// Maps keyword token types directly without looking at the text. For any other type it returns
    /// false with result set to Capitalize, so that value means nothing unless the return value is
    /// true.
    /// </summary>
    public override bool TryParse(CssTerm token, out TextTransform result)
    {
        switch (token.Type)
        {
            case TokenType.KeywordNone:
                result = TextTransform.None;
                return true;
            case TokenType.KeywordCapitalize:
                result = TextTransform.Capitalize;
                return true;
            case TokenType.KeywordUppercase:
                result = TextTransform.Uppercase;
                return true;
            case TokenType.KeywordLowercase:
                result = TextTransform.Lowercase;
                return true;
            case TokenType.KeywordFullWidth:
                result = TextTransform.FullWidth;
                return true;
            default:
                result = TextTransform.Capitalize;
                return false;                    
        }
    }

    #endregion
}
