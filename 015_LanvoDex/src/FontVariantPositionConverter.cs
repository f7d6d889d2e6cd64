/*
 * Converts the font variant position, which can be normal, sub or super, between text, CSS tokens
 * and keywords. TryParse and ToKeyword use the same lowercase strings, so a parsed value written
 * back gives its lowercased form.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontVariantPositionConverter : PropertyValueConverter<FontVariantPosition>
{
    /// <summary>
    /// The input is lowercased first, so "Super" becomes "super" and maps to Super. Text outside
    /// the three names throws ArgumentException, and null input fails at ToLower.
    /// </summary>
    public override bool TryParse(string strValue, out FontVariantPosition obj)
    {
        string str = null;
        str = strValue.ToLower();

        switch (str)
        {

            case "normal":
                obj = FontVariantPosition.Normal;
                return true;

            case "sub":
                obj = FontVariantPosition.Sub;
                return true;

            case "super":
                obj = FontVariantPosition.Super;
                return true;

        }
        throw new ArgumentException("strValue");
    }

    /// <summary>
    /// Maps the next token to one of the three keywords. Any other token returns false with obj set
    /// to Normal.
    /// </summary>
    public override bool TryReadToken(TokenReader tokens, out FontVariantPosition obj)
    {
        switch (tokens.NextToken())
        {
            case TokenType.KeywordNormal:
                obj = FontVariantPosition.Normal;
                return true;

            case TokenType.KeywordSub:
                obj = FontVariantPosition.Sub;
                return true;

            case TokenType.KeywordSuper:
                obj = FontVariantPosition.Super;
                return true;

        }
        obj = FontVariantPosition.Normal;
        return false;
    }

    /// <summary>
    /// Values other than the three named members throw ArgumentException.
    /// </summary>
    public override string ToKeyword(FontVariantPosition obj)
    {
        switch (obj)
        {
            case FontVariantPosition.Normal:
                return "normal";
            case FontVariantPosition.Sub:
                return "sub";
            case FontVariantPosition.Super:
                return "super";
            default:
                break;
        }
        throw new ArgumentException("obj");
    }


}
