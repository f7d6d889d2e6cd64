/*
 * Converts white-space values between the WhiteSpace enum, parser tokens and plain strings, with
 * all keyword text coming from PdfNamedAction.b. The token overload reports failure through its
 * return value, while the string overload throws on any unknown input.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class WhiteSpaceProperty : ValueParser2<WhiteSpace>
{
    public WhiteSpaceProperty()
    {
    }

    public override string Format(WhiteSpace value)
    {
        int code = 7;

        // Each of the five enum members returns the text produced for code 7; any other numeric
        // value cast to WhiteSpace reaches the ArgumentException.
        switch (value)
        {
            case WhiteSpace.Normal:
                return PdfNamedAction.b("", code);
            case WhiteSpace.Pre:
                return PdfNamedAction.b("", code);
            case WhiteSpace.Nowrap:
                return PdfNamedAction.b("", code);
            case WhiteSpace.PreWrap:
                return PdfNamedAction.b("", code);
            case WhiteSpace.PreLine:
                return PdfNamedAction.b("", code);
        }
        throw new ArgumentException(PdfNamedAction.b("", code));
    }

    public override bool TryParse(Token token, out WhiteSpace result)
    {
        switch (token.Kind)
        {
            case TokenType.KeywordNormal:
                result = WhiteSpace.Normal;
                return true;
            case TokenType.KeywordPre:
                result = WhiteSpace.Pre;
                return true;
            case TokenType.KeywordNowrap:
                result = WhiteSpace.Nowrap;
                return true;
            case TokenType.KeywordPreWrap:
                result = WhiteSpace.PreWrap;
                return true;
            case TokenType.KeywordPreLine:
                result = WhiteSpace.PreLine;
                return true;
        }
        // An unmatched token kind leaves result at Normal and returns false, so callers must check
        // the return value before using result.
        result = WhiteSpace.Normal;
        return false;
    }

    public override bool TryParse(string value, out WhiteSpace result)
    {
        int code = 8;
        // A null value fails here with NullReferenceException.
        string lower = value.ToLower();

        if (lower != null)
        {
            // The comparisons run in order and the first equal text wins; the match ignores case
            // only because the input was lowered.
            if (lower == PdfNamedAction.b("", code))
            {
                result = WhiteSpace.Normal;
                return true;
            }
            if (lower == PdfNamedAction.b("", code))
            {
                result = WhiteSpace.Pre;
                return true;
            }
            if (lower == PdfNamedAction.b("", code))
            {
                result = WhiteSpace.Nowrap;
                return true;
            }
            if (lower == PdfNamedAction.b("", code))
            {
                result = WhiteSpace.PreWrap;
                return true;
            }
            if (lower == PdfNamedAction.b("", code))
            {
                result = WhiteSpace.PreLine;
                return true;
            }
        }
        // Unlike the token overload, this one never returns false on a miss: it throws
        // ArgumentException instead, so callers must be ready to catch it.
        throw new ArgumentException(PdfNamedAction.b("", code));
    }
}
