/*
 * Converts RubyOverhang values to and from CSS form. Format maps each of the four members to a
 * string, TryReadToken maps keyword tokens, and TryParseText compares lowercased text against four
 * strings in turn.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using LanvoDex.Annotations;

internal class RubyOverhangConverter : CssValueConverter<RubyOverhang>
{
    public override string Format(RubyOverhang value)
    {
        int key = 0;
        switch (value)
        {
            case RubyOverhang.Auto:
                return Pdf3DRendermode.b("", key);
            case RubyOverhang.Start:
                return Pdf3DRendermode.b("", key);
            case RubyOverhang.End:
                return Pdf3DRendermode.b("", key);
            case RubyOverhang.None:
                return Pdf3DRendermode.b("", key);
        }
        // This is reached only for a value outside the four named members, such as an integer cast
        // to RubyOverhang.
        throw new ArgumentException(Pdf3DRendermode.b("", key));
    }

    public override bool TryReadToken(CssTokenReader reader, out RubyOverhang value)
    {
        TokenType token = reader.ᜅ();
        // Each token matches at most one branch, so checking None and Auto before the switch does
        // not change the result.
        if (token == TokenType.KeywordNone)
        {
            value = RubyOverhang.None;
            return true;
        }
        if (token == TokenType.KeywordAuto)
        {
            value = RubyOverhang.Auto;
            return true;
        }
        switch (token)
        {
            case TokenType.KeywordEnd:
                value = RubyOverhang.End;
                return true;
            case TokenType.KeywordStart:
                value = RubyOverhang.Start;
                return true;
        }
        // An unmatched token returns false and still assigns Auto, so the out value is always
        // defined.
        value = RubyOverhang.Auto;
        return false;
    }

    public override bool TryParseText(string text, out RubyOverhang value)
    {
        int key = 14;
        // ToLower uses the current culture, and a null text throws here before any comparison.
        string lowered = text.ToLower();
        if (lowered == Pdf3DRendermode.b("", key))
        {
            value = RubyOverhang.Auto;
            return true;
        }
        if (lowered == Pdf3DRendermode.b("", key))
        {
            value = RubyOverhang.Start;
            return true;
        }
        if (lowered == Pdf3DRendermode.b("", key))
        {
            value = RubyOverhang.End;
            return true;
        }
        if (lowered == Pdf3DRendermode.b("", key))
        {
            value = RubyOverhang.None;
            return true;
        }
        // Unlike TryReadToken, unrecognised text throws instead of returning false.
        throw new ArgumentException(Pdf3DRendermode.b("", key));
    }
}
