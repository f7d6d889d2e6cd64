/*
 * Converts between the two CssUrlAttributes.UrlAttributeType members and their keywords. Format
 * and TryParse(string) share the same resource constants, and the string parser lowercases its
 * input first. TryParse(Descriptor) relies on the token types produced by the parser. Format and
 * the string parser throw ArgumentException on anything unknown; the descriptor parser returns
 * false.
 */
using System;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Defines the value types of url attributes.
/// </summary>
internal class UrlAttributeTypeConverter : ValueConverter<CssUrlAttributes.UrlAttributeType>
{
    public override string Format(CssUrlAttributes.UrlAttributeType value)
    {
        switch (value)
        {
            case CssUrlAttributes.UrlAttributeType.Repeat:
                return Res.value_url_repeat;
            case CssUrlAttributes.UrlAttributeType.Mix:
                return Res.value_url_mix;
            default:
                throw new ArgumentException(Res.value_url_error);
        }
    }

    public override bool TryParse(string text, out CssUrlAttributes.UrlAttributeType result)
    {
        // The text is lowercased before matching, so the comparison ignores letter case; null text
        // throws at this call.
        switch (text.ToLower())
        {
            case Res.value_url_repeat:
                result = CssUrlAttributes.UrlAttributeType.Repeat;
                return true;
            case Res.value_url_mix:
                result = CssUrlAttributes.UrlAttributeType.Mix;
                return true;
            default:
                throw new ArgumentException(Res.value_url_error);
        }
    }

    public override bool TryParse(Descriptor descriptor, out CssUrlAttributes.UrlAttributeType result)
    {
        switch (descriptor.GetTokenType())
        {
            case TokenType.KeywordRepeat:
                result = CssUrlAttributes.UrlAttributeType.Repeat;
                return true;
            case TokenType.KeywordMix:
                result = CssUrlAttributes.UrlAttributeType.Mix;
                return true;
            default:
                // On failure the out value is set to Mix, which is also a valid result, so only
                // the false return tells a miss apart from a real mix token.
                result = CssUrlAttributes.UrlAttributeType.Mix;
                return false;
        }
    }
}
