/*
 * Converts object-fit values between ObjectFit enum members, lexer tokens and strings. Format maps
 * each of the five members to a string built by PdfNamedAction.b with argument 18. The token
 * TryParse maps keyword token kinds directly. The string TryParse lowercases its input and
 * compares it with strings built by PdfNamedAction.b with argument 8.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/*
 * Object fit property
 */
internal class ObjectFitConverter : ValueParser2<ObjectFit> {
    public override string Format(ObjectFit value)
    {
        switch (value) {
            case ObjectFit.Fill:
                return PdfNamedAction.b(
                    "", 18);
            case ObjectFit.Contain:
                return PdfNamedAction.b(
                    ""
                    , 18);
            case ObjectFit.Cover:
                return PdfNamedAction.b(
                    ""
                    , 18);
            case ObjectFit.None:
                return PdfNamedAction.b(
                    "", 18);
            case ObjectFit.ScaleDown:
                return PdfNamedAction.b(
                    ""
                    , 18);
            // Any value outside the five listed members, such as a cast integer, throws
            // ArgumentException rather than returning a string.
            default:
                throw new ArgumentException(
                    PdfNamedAction.b(
                        ""
                        , 18));
        }
    }

    public override bool TryParse(Token token, 
    out ObjectFit result)
    {
        switch (token.Kind) {
            case TokenType.KeywordFill:
                result = ObjectFit.Fill;
                break;
            case TokenType.KeywordContain:
                result = ObjectFit.Contain;
                break;
            case TokenType.KeywordCover:
                result = ObjectFit.Cover;
                break;
            case TokenType.KeywordNone:
                result = ObjectFit.None;
                break;
            case TokenType.KeywordScaleDown:
                result = ObjectFit.ScaleDown;
                break;
            // Unrecognised token kinds report false and leave result as Fill, because an out
            // parameter must be assigned on every path.
            default:
                result = ObjectFit.Fill;
                return false;
        }

        return true;
    }

    public override bool TryParse(string text, out 
    ObjectFit result)
    {
        string name = null;
        // Lowercasing first makes the match case-insensitive; a null text throws from ToLower
        // before any comparison.
        if ((name = text.ToLower()) == PdfNamedAction.b(
            "", 8)) {
            result = ObjectFit.Fill;
            return true;
        }

        if (name == PdfNamedAction.b(
            "", 8)) {
            result = ObjectFit.Contain;
            return true;
        }

        if (name == PdfNamedAction.b(
            "", 8)) {
            result = ObjectFit.Cover;
            return true;
        }

        if (name == PdfNamedAction.b(
            "", 8)) {
            result = ObjectFit.None;
            return true;
        }

        if (name == PdfNamedAction.b(
            "", 8)) {
            result = ObjectFit.ScaleDown;
            return true;
        }

        // Unlike the token overload, a string that matches none of the five checks throws
        // ArgumentException instead of returning false.
        throw new ArgumentException(
            PdfNamedAction.b(
                "", 8));
    }
}
