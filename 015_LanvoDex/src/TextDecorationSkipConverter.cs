/*
 * Converts the five TextDecorationSkip values, objects, spaces, ink, edges and none, to and from
 * lower-case keywords, and maps the matching token kinds onto them. The words Format produces are
 * exactly those TryParse(string) accepts, so text round-trips. Text parsing throws
 * ArgumentException for anything unknown, whereas the token overload returns false.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using System;
using Parser = LanvoDex.General.Paper.Css.Parser;

class TextDecorationSkipConverter : ValueParser2<TextDecorationSkip>
{
    public override string Format(TextDecorationSkip value)
    {
        switch(value)
        {
            case TextDecorationSkip.Objects:
                return "objects";

            case TextDecorationSkip.Spaces:
                return "spaces";

            case TextDecorationSkip.Ink:
                return "ink";

            case TextDecorationSkip.Edges:
                return "edges";

            case TextDecorationSkip.None:
                return "none";

            default:
                // Any value other than the five listed cases throws, and the message text comes
                // from PdfNamedAction.b.
                throw (new ArgumentException(PdfNamedAction.b(string.Empty, 0)));
        }
    }

    public override bool TryParse(string text, out TextDecorationSkip result)
    {
        // Lowercasing makes "Ink" and "INK" both match ink. A null text throws
        // NullReferenceException before any case is tried.
        switch((text = text.ToLower()))
        {
            case "objects":
                result = TextDecorationSkip.Objects;
                return true;

            case "spaces":
                result = TextDecorationSkip.Spaces;
                return true;

            case "ink":
                result = TextDecorationSkip.Ink;
                return true;

            case "edges":
                result = TextDecorationSkip.Edges;
                return true;

            case "none":
                result = TextDecorationSkip.None;
                return true;

            default:
                // Only one keyword per call is recognized, so text holding several words, such as
                // "ink edges", reaches this throw.
                throw (new ArgumentException(PdfNamedAction.b(string.Empty, 9)));
        }
    }

    public override bool TryParse(Token token, out TextDecorationSkip result)
    {
        switch(token.Kind)
        {
            case Parser.TokenType.KeywordObjects:
                result = TextDecorationSkip.Objects;
                return true;

            case Parser.TokenType.KeywordSpaces:
                result = TextDecorationSkip.Spaces;
                return true;

            case Parser.TokenType.KeywordInk:
                result = TextDecorationSkip.Ink;
                return true;

            case Parser.TokenType.KeywordEdges:
                result = TextDecorationSkip.Edges;
                return true;

            case Parser.TokenType.KeywordNone:
                result = TextDecorationSkip.None;
                return true;

            // Unmatched kinds set result to None just to assign the out parameter. This None comes
            // with false, unlike a KeywordNone match, which returns true.
            default:
                result = TextDecorationSkip.None;
                return false;
        }
    }
}
