/*
 * Converts the four OverflowStyle values to and from their lower-case keywords, and maps the
 * matching parser token kinds onto them. Format and the string TryParse use the same four words,
 * so formatted text parses back to its value. Unknown values or text throw ArgumentException,
 * while an unknown token only yields false.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using System;
using Parser = LanvoDex.General.Paper.Css.Parser;

class OverflowStyleConverter : ValueParser2<OverflowStyle>
{
    public override string Format(OverflowStyle value)
    {
        switch(value)
        {
            case OverflowStyle.Scrollbar:
                return "scrollbar";

            case OverflowStyle.Panner:
                return "panner";

            case OverflowStyle.Move:
                return "move";

            case OverflowStyle.Marquee:
                return "marquee";

            default:
                throw (new ArgumentException(PdfNamedAction.b(string.Empty, 17)));
        }
    }

    public override bool TryParse(string text, out OverflowStyle result)
    {
        // Input is lowercased first, so "Marquee" matches marquee, and a null text throws
        // NullReferenceException here.
        switch((text = text.ToLower()))
        {
            case "scrollbar":
                result = OverflowStyle.Scrollbar;
                return true;

            case "panner":
                result = OverflowStyle.Panner;
                return true;

            case "move":
                result = OverflowStyle.Move;
                return true;

            case "marquee":
                result = OverflowStyle.Marquee;
                return true;

            default:
                // Text outside the four keywords throws instead of returning false.
                throw (new ArgumentException(PdfNamedAction.b(string.Empty, 18)));
        }
    }

    public override bool TryParse(Token token, out OverflowStyle result)
    {
        switch(token.Kind)
        {
            case Parser.TokenType.KeywordScrollbar:
                result = OverflowStyle.Scrollbar;
                return true;

            case Parser.TokenType.KeywordPanner:
                result = OverflowStyle.Panner;
                return true;

            case Parser.TokenType.KeywordMove:
                result = OverflowStyle.Move;
                return true;

            case Parser.TokenType.KeywordMarquee:
                result = OverflowStyle.Marquee;
                return true;

            // Unmatched kinds return false and set result to Scrollbar only because the out
            // parameter must be assigned.
            default:
                result = OverflowStyle.Scrollbar;
                return false;
        }
    }
}
