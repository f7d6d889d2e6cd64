/*
 * Converts the TextAlign enumeration to and from CSS in three ways: ToCssText turns a value into
 * its keyword, TryParse turns keyword text into a value, and TryReadToken maps the reader's
 * current token type to a value, each covering Left, Right, Center and Justify.
 */
using System;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Converts an enumeration constant.
/// </summary>
internal class TextAlignConverter : Converter<TextAlign>
{
    /// <summary>
    /// Converts to string.
    /// </summary>
    public override string ToCssText(TextAlign value)
    {
        switch (value)
        {
            case TextAlign.Left:
                return Keywords.Left;

            case TextAlign.Right:
                return Keywords.Right;

            case TextAlign.Center:
                return Keywords.Center;

            case TextAlign.Justify:
                return Keywords.Justify;
        }
        // Reached only for a value outside the four named constants, such as an integer cast to
        // TextAlign.
        throw new ArgumentException(Resources.InvalidEnumerationValue);
    }

    public override bool TryParse(string value, out TextAlign result)
    {
        // Lowercasing first makes the match ignore case, so "CENTER" is read like "center"; a null
        // string throws here.
        switch (value.ToLower())
        {
            case Keywords.Left:
                result = TextAlign.Left;
                return true;

            case Keywords.Center:
                result = TextAlign.Center;
                return true;

            case Keywords.Right:
                result = TextAlign.Right;
                return true;

            case Keywords.Justify:
                result = TextAlign.Justify;
                return true;
        }
        // Text matching none of the four keywords throws ArgumentException rather than returning
        // false.
        throw new ArgumentException(Resources.InvalidEnumerationValue);
    }

    public override bool TryReadToken(CssTokenReader accessor, out TextAlign result)
    {
        switch (accessor.GetTokenType())
        {
            case TokenType.KeywordLeft:
                result = TextAlign.Left;
                return true;

            case TokenType.KeywordCenter:
                result = TextAlign.Center;
                return true;

            case TokenType.KeywordRight:
                result = TextAlign.Right;
                return true;

            case TokenType.KeywordJustify:
                result = TextAlign.Justify;
                return true;
        }
        // Left only fills the out parameter; callers must check the false result.
        result = TextAlign.Left;
        return false;
    }
}
