/*
 * Converts a hyphenation setting between the Hyphens enum and its keyword text, in both
 * directions. Format turns each of the three values into a keyword. One TryParse reads a token
 * whose kind the tokenizer has already set, and the other matches raw text; the methods share no
 * state.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using TokenType = LanvoDex.General.Paper.Css.Parser.TokenType;

class HyphensParser : ValueParser2<Hyphens>
{
    public override String Format(Hyphens value)
    {
        switch (value)
        {
            case Hyphens.None:
                return Keywords.None;
            case Hyphens.Manual:
                return Keywords.Manual;
            case Hyphens.Auto:
                return Keywords.Auto;
            default:
                // Any value outside the three cases, such as an integer cast to Hyphens, throws
                // instead of producing text.
                throw new ArgumentException(Keywords.VALUE_NOT_SUPPORTED);
        }
    }

    public override Boolean TryParse(Token token, out Hyphens resolved)
    {
        switch (token.Kind)
        {
            case TokenType.KeywordNone:
                resolved = Hyphens.None;
                return true;
            case TokenType.KeywordManual:
                resolved = Hyphens.Manual;
                return true;
            case TokenType.KeywordAuto:
                resolved = Hyphens.Auto;
                return true;
            default:
                // The out parameter must be assigned even on failure, so None here is only a
                // filler; callers must rely on the false return.
                resolved = Hyphens.None;
                return false;
        }
    }

    public override Boolean TryParse(String text, out Hyphens resolved)
    {
        var keyword = text.ToLower();

        if (keyword == Keywords.None)
        {
            resolved = Hyphens.None;
            return true;
        }

        if (keyword == Keywords.Manual)
        {
            resolved = Hyphens.Manual;
            return true;
        }

        if (keyword == Keywords.Auto)
        {
            resolved = Hyphens.Auto;
            return true;
        }

        // Text that matches no keyword throws rather than returning false, so this overload only
        // ever returns true.
        throw new ArgumentException(Keywords.VALUE_NOT_SUPPORTED);
    }
}
