/*
 * Converts RubyPosition values to and from CSS: Format gives one string per member, TryParseToken
 * maps the four keyword token types onto Before, After, InterCharacter and Inline, and
 * TryParseText compares lowercased text, matching Inline against the literal inline. Unrecognised
 * tokens yield false with Before, while unrecognised text throws ArgumentException.
 */
using System;
using LanvoDex.Annotations;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class RubyPositionConverter : CssValueConverter<RubyPosition>
{
    public override string Format(RubyPosition value)
    {
        switch (value)
        {
            case RubyPosition.Before:
                return Pdf3DRendermode.b("", 19);
            case RubyPosition.After:
                return Pdf3DRendermode.b("", 19);
            case RubyPosition.InterCharacter:
                return Pdf3DRendermode.b("", 19);
            case RubyPosition.Inline:
                return Pdf3DRendermode.b("", 19);
            default:
                // A value outside the four named members, such as an integer cast to RubyPosition,
                // throws instead of formatting.
                throw new ArgumentException(Pdf3DRendermode.b("", 19));
        }
    }

    public override bool TryParseToken(CssTokenReader reader, out RubyPosition result)
    {
        switch (reader.ᜅ())
        {
            case TokenType.KeywordBefore:
                result = RubyPosition.Before;
                return true;
            case TokenType.KeywordAfter:
                result = RubyPosition.After;
                return true;
            case TokenType.KeywordInterCharacter:
                result = RubyPosition.InterCharacter;
                return true;
            case TokenType.KeywordInline:
                result = RubyPosition.Inline;
                return true;
            default:
                // Before is only a placeholder to satisfy the out parameter, so callers must check
                // the false return before using result.
                result = RubyPosition.Before;
                return false;
        }
    }

    public override bool TryParseText(string text, out RubyPosition result)
    {
        // Lowercasing makes matching case-insensitive, so INLINE and Inline both reach the Inline
        // branch below.
        string lowered = text.ToLower();
        if (lowered == Pdf3DRendermode.b("", 12))
        {
            result = RubyPosition.Before;
            return true;
        }
        if (lowered == Pdf3DRendermode.b("", 12))
        {
            result = RubyPosition.After;
            return true;
        }
        if (lowered == Pdf3DRendermode.b("", 12))
        {
            result = RubyPosition.InterCharacter;
            return true;
        }
        if (lowered == "inline")
        {
            result = RubyPosition.Inline;
            return true;
        }
        // Text matching none of the four branches assigns no result and throws.
        throw new ArgumentException(Pdf3DRendermode.b("", 12));
    }
}
