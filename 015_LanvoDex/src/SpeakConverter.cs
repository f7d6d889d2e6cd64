/*
 * Converts the three Speak values to and from text and tokens for the CSS parser. Format yields
 * one text per value and TryParse(Token) maps keyword kinds. TryParse(string) uses a chain of
 * equality checks on the lowercased text instead of a table; the first check that matches wins,
 * and no match throws.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

internal class SpeakConverter : ValueParser2<Speak>
{
    public override string Format(Speak value)
    {
        switch (value)
        {
            case Speak.None:
                return LanvoDex.Actions.PdfNamedAction.b("", 8);
            case Speak.Normal:
                return LanvoDex.Actions.PdfNamedAction.b("", 8);
            case Speak.SpellOut:
                return LanvoDex.Actions.PdfNamedAction.b("", 8);
            default:
                throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
    }

    public override bool TryParse(Token token, out Speak result)
    {
        switch (token.Kind)
        {
            case TokenType.KeywordNone:
                result = Speak.None;
                return true;
            case TokenType.KeywordNormal:
                result = Speak.Normal;
                return true;
            case TokenType.KeywordSpellOut:
                result = Speak.SpellOut;
                return true;
            // None only fills the out parameter; the false return reports an unrecognised token
            // kind.
            default:
                result = Speak.None;
                return false;
        }
    }

    public override bool TryParse(string text, out Speak result)
    {
        // Lowercasing makes the comparisons case-insensitive, and a null text throws
        // NullReferenceException here.
        string key = text.ToLower();
        if (key == LanvoDex.Actions.PdfNamedAction.b("", 1))
        {
            result = Speak.None;
            return true;
        }
        if (key == LanvoDex.Actions.PdfNamedAction.b("", 1))
        {
            result = Speak.Normal;
            return true;
        }
        if (key == LanvoDex.Actions.PdfNamedAction.b("", 1))
        {
            result = Speak.SpellOut;
            return true;
        }
        // Text that matches none of the checks throws instead of returning false.
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 1));
    }
}
