/*
 * Converts between the eight TextEmphasisStyle members and their lowercase CSS keywords in three
 * directions: enum to keyword text, keyword text to enum, and token type to enum. The two
 * text-facing overloads throw ArgumentException on anything unknown. The token overload reports
 * failure through a false return instead, so it can be tried on any token.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextEmphasisStyleConverter : ConverterBase<TextEmphasisStyle>
{
    #region ConverterBase Members

    /// <summary>
    /// Only the eight named members map, and double-circle is written with a hyphen. Any other
    /// value throws ArgumentException.
    /// </summary>
    public override string __n5feceb66ffc86f38d952786c(TextEmphasisStyle value)
    {
        switch (value)
        {
            case TextEmphasisStyle.None:
                return "none";
            case TextEmphasisStyle.Filled:
                return "filled";
            case TextEmphasisStyle.Open:
                return "open";
            case TextEmphasisStyle.Dot:
                return "dot";
            case TextEmphasisStyle.Circle:
                return "circle";
            case TextEmphasisStyle.DoubleCircle:
                return "double-circle";
            case TextEmphasisStyle.Triangle:
                return "triangle";
            case TextEmphasisStyle.Sesame:
                return "sesame";
            default:
                throw new ArgumentException("value");
        }
    }

    /// <summary>
    /// Case-insensitive through ToLower, so "Sesame" yields Sesame. Each match returns true
    /// directly and the default throws, so false is never returned even though the signature allows
    /// it.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(string value, out TextEmphasisStyle symbol)
    {
        switch (value.ToLower())
        {
            case "circle":
                symbol = TextEmphasisStyle.Circle;
                return true;
            case "dot":
                symbol = TextEmphasisStyle.Dot;
                return true;
            case "double-circle":
                symbol = TextEmphasisStyle.DoubleCircle;
                return true;
            case "filled":
                symbol = TextEmphasisStyle.Filled;
                return true;
            case "none":
                symbol = TextEmphasisStyle.None;
                return true;
            case "open":
                symbol = TextEmphasisStyle.Open;
                return true;
            case "sesame":
                symbol = TextEmphasisStyle.Sesame;
                return true;
            case "triangle":
                symbol = TextEmphasisStyle.Triangle;
                return true;
            default:
                throw new ArgumentException("value");
        }
    }

    /// <summary>
    /// Keys off the token type from wid(), so the token text is not read again; a
    /// KeywordDoubleCircle token gives DoubleCircle. Any other type, such as a comma or an
    /// identifier, assigns None only to fill the out parameter and returns false. A false result
    /// must not be taken as a real none value.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(CssToken token, out TextEmphasisStyle symbol)
    {
        switch (token.wid())
        {
            case TokenType.KeywordDot:
                {
                    symbol = TextEmphasisStyle.Dot;
                }
                break;
            case TokenType.KeywordDoubleCircle:
                {
                    symbol = TextEmphasisStyle.DoubleCircle;
                }
                break;
            case TokenType.KeywordFilled:
                {
                    symbol = TextEmphasisStyle.Filled;
                }
                break;
            case TokenType.KeywordOpen:
                {
                    symbol = TextEmphasisStyle.Open;
                }
                break;
            case TokenType.KeywordSesame:
                {
                    symbol = TextEmphasisStyle.Sesame;
                }
                break;
            case TokenType.KeywordTriangle:
                {
                    symbol = TextEmphasisStyle.Triangle;
                }
                break;
            case TokenType.KeywordCircle:
                {
                    symbol = TextEmphasisStyle.Circle;
                }
                break;
            case TokenType.KeywordNone:
                {
                    symbol = TextEmphasisStyle.None;
                }
                break;
            default:
                {
                    symbol = TextEmphasisStyle.None;
                    return false;
                }
        }

        return true;
    }

    #endregion

}
