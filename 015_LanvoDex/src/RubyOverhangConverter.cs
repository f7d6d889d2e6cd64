/*
 * Converts RubyOverhang values to and from text for CSS parsing, as a ValueParser2<RubyOverhang>.
 * Format maps each of the four members to a string from PdfNamedAction.b and throws
 * ArgumentException for anything else. The token overload of TryParse accepts the None, Auto, End
 * and Start keyword kinds and returns false for every other kind. The string overload lower-cases
 * the input, compares it in order against strings from PdfNamedAction.b, and throws when nothing
 * matches.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class RubyOverhangConverter : ValueParser2<RubyOverhang>
{
    public override string Format(RubyOverhang value)
    {
        switch (value)
        {
            case RubyOverhang.Auto:
                return PdfNamedAction.b("", 4);
            case RubyOverhang.Start:
                return PdfNamedAction.b("", 4);
            case RubyOverhang.End:
                return PdfNamedAction.b("", 4);
            case RubyOverhang.None:
                return PdfNamedAction.b("", 4);
        }
        throw new ArgumentException(PdfNamedAction.b("", 4));
    }

    /// <summary>
    /// None and Auto are tested with ifs before the switch handles End and Start. Since each kind
    /// appears once, the order does not change the result.
    /// </summary>
    public override bool TryParse(Token token, out RubyOverhang value)
    {
        TokenType kind = token.Kind;
        if (kind == TokenType.KeywordNone)
        {
            value = RubyOverhang.None;
            return true;
        }
        if (kind == TokenType.KeywordAuto)
        {
            value = RubyOverhang.Auto;
            return true;
        }
        switch (kind)
        {
            case TokenType.KeywordEnd:
                value = RubyOverhang.End;
                return true;
            case TokenType.KeywordStart:
                value = RubyOverhang.Start;
                return true;
        }
        // Any other kind sets value to Auto, the first member, and returns false.
        value = RubyOverhang.Auto;
        return false;
    }

    /// <summary>
    /// ToLower runs before any check, so text must not be null. The first equal comparison wins, in
    /// the order Auto, Start, End, None. An unmatched string throws ArgumentException instead of
    /// returning false.
    /// </summary>
    public override bool TryParse(string text, out RubyOverhang value)
    {
        string lowered = text.ToLower();
        if (lowered == null)
        {
            throw new ArgumentException(PdfNamedAction.b("", 2));
        }
        if (lowered == PdfNamedAction.b("", 2))
        {
            value = RubyOverhang.Auto;
            return true;
        }
        if (lowered == PdfNamedAction.b("", 2))
        {
            value = RubyOverhang.Start;
            return true;
        }
        if (lowered == PdfNamedAction.b("", 2))
        {
            value = RubyOverhang.End;
            return true;
        }
        if (lowered == PdfNamedAction.b("", 2))
        {
            value = RubyOverhang.None;
            return true;
        }
        throw new ArgumentException(PdfNamedAction.b("", 2));
    }
}
