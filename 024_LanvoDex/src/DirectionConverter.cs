/*
 * Converts the Direction enum to and from CSS values in three ways: Format maps each member to a
 * string, TryParseText matches lowercased text against expected strings, and TryParseToken maps a
 * keyword token type from a CssTokenReader. The two parse paths differ on unknown input: the token
 * path returns false with Ltr, while the text path throws ArgumentException.
 */
using System;
using LanvoDex.Annotations;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class DirectionConverter : CssValueConverter<Direction>
{
    public override string Format(Direction value)
    {
        switch (value)
        {
            case Direction.Ltr:
                return Pdf3DRendermode.b("", 17);
            case Direction.Rtl:
                return Pdf3DRendermode.b("", 17);
            default:
                throw new ArgumentException(Pdf3DRendermode.b("", 17));
        }
    }

    public override bool TryParseText(string text, out Direction result)
    {
        string lowered = text.ToLower();
        if (lowered == null)
        {
            throw new ArgumentException(Pdf3DRendermode.b("", 12));
        }

        if (lowered == Pdf3DRendermode.b("", 12))
        {
            result = Direction.Ltr;
            return true;
        }
        if (lowered == Pdf3DRendermode.b("", 12))
        {
            result = Direction.Rtl;
            return true;
        }
        throw new ArgumentException(Pdf3DRendermode.b("", 12));
    }

    public override bool TryParseToken(CssTokenReader reader, out Direction result)
    {
        switch (reader.ᜅ())
        {
            case TokenType.KeywordRtl:
                result = Direction.Rtl;
                return true;
            case TokenType.KeywordLtr:
                result = Direction.Ltr;
                return true;
            default:
                // Unmatched tokens report false and leave Ltr only as a placeholder, since the out
                // parameter must be assigned on every path.
                result = Direction.Ltr;
                return false;
        }
    }
}
