/*
 * Converts RelativeFontSize between its two values, smaller and larger, and their keywords, and
 * maps the two keyword token kinds onto them. The string parser lowercases its input and throws
 * ArgumentException on any other word, as Format does for a value outside the two.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using System;
using Parser = LanvoDex.General.Paper.Css.Parser;

class RelativeFontSizeConverter : ValueParser2<RelativeFontSize>
{
    public override string Format(RelativeFontSize value)
    {
        switch(value)
        {
            case RelativeFontSize.Smaller:
                return "smaller";

            case RelativeFontSize.Larger:
                return "larger";

            default:
                throw (new ArgumentException(PdfNamedAction.b(string.Empty, 10)));
        }
    }

    public override bool TryParse(Token token, out RelativeFontSize result)
    {
        switch(token.Kind)
        {
            case Parser.TokenType.KeywordLarger:
                result = RelativeFontSize.Larger;
                return true;

            case Parser.TokenType.KeywordSmaller:
                result = RelativeFontSize.Smaller;
                return true;

            default:
                // Result is set to Larger because an out parameter must be assigned, so callers go
                // by the false return.
                result = RelativeFontSize.Larger;
                return false;
        }
    }

    public override bool TryParse(string text, out RelativeFontSize result)
    {
        // The match is case-insensitive, so "LARGER" gives Larger, while null text throws
        // NullReferenceException.
        switch((text = text.ToLower()))
        {
            case "smaller":
                result = RelativeFontSize.Smaller;
                return true;

            case "larger":
                result = RelativeFontSize.Larger;
                return true;

            default:
                throw (new ArgumentException(PdfNamedAction.b(string.Empty, 16)));
        }
    }
}
