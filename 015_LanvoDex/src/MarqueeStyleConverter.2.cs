/*
 * Converts the MarqueeStyle enum to and from its three CSS keywords. Format writes the lowercase
 * keyword, TryRead maps a keyword token type taken from a TokenReader, and TryParse maps free
 * text. Format and TryParse round-trip, because Format emits the exact lowercase strings that
 * TryParse compares against after lowering its input.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

internal class MarqueeStyleConverter : sprᴊ<global::LanvoDex.General.Paper.Css.Model.MarqueeStyle>
{
    /// <summary>
    /// Any value outside Scroll, Slide and Alternate, such as an integer cast to the enum, reaches
    /// the default branch and throws instead of producing text.
    /// </summary>
    public override string Format(global::LanvoDex.General.Paper.Css.Model.MarqueeStyle value)
    {
        global::LanvoDex.General.Paper.Css.Model.MarqueeStyle style = value;
        switch (style)
        {
            case global::LanvoDex.General.Paper.Css.Model.MarqueeStyle.Scroll:
                return "scroll";
            case global::LanvoDex.General.Paper.Css.Model.MarqueeStyle.Slide:
                return "slide";
            case global::LanvoDex.General.Paper.Css.Model.MarqueeStyle.Alternate:
                return "alternate";
            default:
                throw new ArgumentException("Invalid [Css.MarqueeStyle] value.");
        }
    }

    /// <summary>
    /// Only the token type is examined. When it is none of the three keywords, the method returns
    /// false and sets result to Scroll just to fill the out parameter, so callers must check the
    /// return value rather than the result.
    /// </summary>
    public override bool TryRead(TokenReader reader, out global::LanvoDex.General.Paper.Css.Model.MarqueeStyle result)
    {
        TokenType tokenType = reader.ᜅ();
        switch (tokenType)
        {
            case TokenType.KeywordScroll:
                result = global::LanvoDex.General.Paper.Css.Model.MarqueeStyle.Scroll;
                return true;
            case TokenType.KeywordSlide:
                result = global::LanvoDex.General.Paper.Css.Model.MarqueeStyle.Slide;
                return true;
            case TokenType.KeywordAlternate:
                result = global::LanvoDex.General.Paper.Css.Model.MarqueeStyle.Alternate;
                return true;
        }
        result = global::LanvoDex.General.Paper.Css.Model.MarqueeStyle.Scroll;
        return false;
    }

    /// <summary>
    /// Matching ignores case through ToLower, so "SLIDE" becomes "slide" and yields Slide. Despite
    /// the Try prefix, unmatched text never returns false; it falls through to the exception, and a
    /// null argument throws at the ToLower call.
    /// </summary>
    public override bool TryParse(string value, out global::LanvoDex.General.Paper.Css.Model.MarqueeStyle result)
    {
        string text;
        if ((text = value.ToLower()) != null)
        {
            if (!(text == "scroll"))
            {
                if (!(text == "slide"))
                {
                    if (text == "alternate")
                    {
                        result = global::LanvoDex.General.Paper.Css.Model.MarqueeStyle.Alternate;
                        return true;
                    }
                }
                else
                {
                    result = global::LanvoDex.General.Paper.Css.Model.MarqueeStyle.Slide;
                    return true;
                }
            }
            else
            {
                result = global::LanvoDex.General.Paper.Css.Model.MarqueeStyle.Scroll;
                return true;
            }
        }
        throw new ArgumentException("Invalid [Css.MarqueeStyle] value.");
    }
}
