/*
 * Converts RubyOverhang values (Auto, Start, End, None) to and from text. Serialize turns each
 * member into a string, and TryRead maps the token from a TokenReader to a member. TryParse
 * compares a lower-cased string against four strings. No state is shared between the methods, so
 * they can be called in any order.
 */
using System;

internal class RubyOverhangConverter : sprឿ<LanvoDex.General.Paper.Css.Model.RubyOverhang>
{
    public override string Serialize(LanvoDex.General.Paper.Css.Model.RubyOverhang value)
    {
        int stringKey = 3;

        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.RubyOverhang.Auto:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
            case LanvoDex.General.Paper.Css.Model.RubyOverhang.Start:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
            case LanvoDex.General.Paper.Css.Model.RubyOverhang.End:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
            case LanvoDex.General.Paper.Css.Model.RubyOverhang.None:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
            // Any value outside the four members, for example (RubyOverhang)99, throws
            // ArgumentException.
            default:
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        }
    }

    public override bool TryRead(TokenReader reader, out LanvoDex.General.Paper.Css.Model.RubyOverhang result)
    {
        // The token is tested against None and Auto first, then against End and Start in the
        // switch. A token equals only one value, so splitting the tests this way does not change
        // the result.
        LanvoDex.General.Paper.Css.Parser.TokenType token = reader.ᜅ();

        if (token == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone)
        {
            result = LanvoDex.General.Paper.Css.Model.RubyOverhang.None;
            return true;
        }

        if (token == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
        {
            result = LanvoDex.General.Paper.Css.Model.RubyOverhang.Auto;
            return true;
        }

        switch (token)
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEnd:
                result = LanvoDex.General.Paper.Css.Model.RubyOverhang.End;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordStart:
                result = LanvoDex.General.Paper.Css.Model.RubyOverhang.Start;
                return true;
        }

        // Auto is only a placeholder for an unrecognised token. Callers must go by the false
        // return, not by this value.
        result = LanvoDex.General.Paper.Css.Model.RubyOverhang.Auto;
        return false;
    }

    public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.RubyOverhang result)
    {
        int stringKey = 4;
        // Lowering first lets mixed-case input match the case-sensitive comparisons below, and a
        // null value throws NullReferenceException here.
        string lower = value.ToLower();

        if (lower == LanvoDex.Actions.PdfNamedAction.b("", stringKey))
        {
            result = LanvoDex.General.Paper.Css.Model.RubyOverhang.Auto;
            return true;
        }

        if (lower == LanvoDex.Actions.PdfNamedAction.b("", stringKey))
        {
            result = LanvoDex.General.Paper.Css.Model.RubyOverhang.Start;
            return true;
        }

        if (lower == LanvoDex.Actions.PdfNamedAction.b("", stringKey))
        {
            result = LanvoDex.General.Paper.Css.Model.RubyOverhang.End;
            return true;
        }

        if (lower == LanvoDex.Actions.PdfNamedAction.b("", stringKey))
        {
            result = LanvoDex.General.Paper.Css.Model.RubyOverhang.None;
            return true;
        }

        // When no comparison matched, the method throws rather than returning, so TryParse never
        // yields false.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
    }
}
