/*
 * Handles the line stacking strategy property, which has four values written as hyphenated
 * keywords: inline-line-height, block-line-height, max-height and grid-height. Tokens, text and
 * output keywords are each mapped by their own switch, so adding a value means updating all three
 * methods together.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;


internal class LineStackingStrategyConverter : PropertyValueConverter<LineStackingStrategy>
{

    /// <summary>
    /// Each of the four keyword tokens gives its matching member. Any other token returns false
    /// with obj at InlineLineHeight, which callers should not read as a parsed value.
    /// </summary>
    public override bool TryReadToken(TokenReader tokens, out LineStackingStrategy obj)
    {
        switch (tokens.NextToken())
        {
            case TokenType.KeywordInlineLineHeight:
                obj = LineStackingStrategy.InlineLineHeight;
                return true;

            case TokenType.KeywordBlockLineHeight:
                obj = LineStackingStrategy.BlockLineHeight;
                return true;

            case TokenType.KeywordMaxHeight:
                obj = LineStackingStrategy.MaxHeight;
                return true;

            case TokenType.KeywordGridHeight:
                obj = LineStackingStrategy.GridHeight;
                return true;

        }
        obj = LineStackingStrategy.InlineLineHeight;
        return false;
    }



    /// <summary>
    /// Matching uses the lowercased text with its hyphens intact. For example, "Max-Height" becomes
    /// "max-height" and gives MaxHeight, while "maxheight" matches no case and throws
    /// ArgumentException.
    /// </summary>
    public override bool TryParse(string strValue, out LineStackingStrategy obj)
    {
        string str = null;
        str = strValue.ToLower();

        switch (str)
        {

            case "inline-line-height":
                obj = LineStackingStrategy.InlineLineHeight;
                return true;

            case "block-line-height":
                obj = LineStackingStrategy.BlockLineHeight;
                return true;

            case "max-height":
                obj = LineStackingStrategy.MaxHeight;
                return true;

            case "grid-height":
                obj = LineStackingStrategy.GridHeight;
                return true;

        }
        throw new ArgumentException("strValue");
    }

    /// <summary>
    /// Returns the same hyphenated strings that TryParse accepts. A value outside the four members
    /// throws ArgumentException.
    /// </summary>
    public override string ToKeyword(LineStackingStrategy obj)
    {
        switch (obj)
        {
            case LineStackingStrategy.InlineLineHeight:
                return "inline-line-height";
            case LineStackingStrategy.BlockLineHeight:
                return "block-line-height";
            case LineStackingStrategy.MaxHeight:
                return "max-height";
            case LineStackingStrategy.GridHeight:
                return "grid-height";
            default:
                break;
        }
        throw new ArgumentException("obj");
    }


}
