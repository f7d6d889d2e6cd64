/*
 * Converts between MarqueeStyle and its lowercase CSS keywords in three directions: enum to text,
 * token type to enum, and text to enum. The token overload reports failure through its return
 * value, while the other two throw ArgumentException on unknown input.
 */
using System;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MarqueeStyleConverter : ConverterBase<MarqueeStyle>
{
    #region ConverterBase Members

    public override string __n5feceb66ffc86f38d952786c(MarqueeStyle value)
    {
        switch (value)
        {
            case MarqueeStyle.Scroll:

                return "scroll";
            case MarqueeStyle.Slide:

                return "slide";
            case MarqueeStyle.Alternate:

                return "alternate";
            default:
                throw new ArgumentException("value");
        }
    }

    /// <summary>
    /// Only the three keyword token types succeed. Any other token sets Scroll as a placeholder and
    /// returns false, so callers must check the result before using symbol.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(CssToken token, out MarqueeStyle symbol)
    {
        switch (token.wid())
        {
            case TokenType.KeywordSlide:

                symbol = MarqueeStyle.Slide;

                break;
            case TokenType.KeywordAlternate:

                symbol = MarqueeStyle.Alternate;

                break;
            case TokenType.KeywordScroll:

                symbol = MarqueeStyle.Scroll;

                break;
            default:

                symbol = MarqueeStyle.Scroll;
                return false;
        }

        return true;
    }

    /// <summary>
    /// Matching is case-insensitive through ToLower, so "Slide" works. An unknown word throws
    /// ArgumentException, so this overload never returns false.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(string value, out MarqueeStyle symbol)
    {
        switch (value.ToLower())
        {
            case "scroll":

                symbol = MarqueeStyle.Scroll;
                break;
            case "slide":

                symbol = MarqueeStyle.Slide;
                break;
            case "alternate":

                symbol = MarqueeStyle.Alternate;
                break;
            default:
                throw new ArgumentException("token");
        }

        return true;
    }
    #endregion

}
