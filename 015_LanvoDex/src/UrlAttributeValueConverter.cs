/*
 * Converts UrlAttribute.UrlAttributeType values to and from CSS text for the parser's
 * EnumConverterBase. Format turns a value into a resource string, TryParseToken decides from a
 * tokenizer token's type, and TryParse compares lowercased raw text against a resource string.
 * Each path names only the Repeat and Mix members.
 */
using System;
using LanvoDex.General.Paper.Css.Parser;

internal class UrlAttributeValueConverter : EnumConverterBase<UrlAttribute.UrlAttributeType>
{
    /// <summary>
    /// Only Repeat and Mix produce text; any other value, including an undefined cast integer,
    /// throws ArgumentException.
    /// </summary>
    public override string Format(UrlAttribute.UrlAttributeType value)
    {
        switch (value)
        {
            default: throw new ArgumentException(Resources.noRepeatProperty);
            case UrlAttribute.UrlAttributeType.Repeat: return Resources.noRepeatProperty;
            case UrlAttribute.UrlAttributeType.Mix: return Resources.noRepeatProperty;
        }
    }

    public override bool TryParseToken(TokenReader token, out UrlAttribute.UrlAttributeType result)
    {
        switch (token.Type)
        {
            // Tokens that are neither keyword still set result, to Mix, because an out parameter
            // must be assigned, and the false return tells the caller to ignore it.
            default:
                result = UrlAttribute.UrlAttributeType.Mix;
                return false;
            case TokenType.KeywordRepeat:
                result = UrlAttribute.UrlAttributeType.Repeat;
                return true;
            case TokenType.KeywordMix:
                result = UrlAttribute.UrlAttributeType.Mix;
                return true;
        }
    }

    public override bool TryParse(string text, out UrlAttribute.UrlAttributeType result)
    {
        // A null text throws NullReferenceException here, and ToLower uses the current culture's
        // casing rules before the comparison.
        string lower = text.ToLower();
        if (lower == Resources.noMix)
        {
            result = UrlAttribute.UrlAttributeType.Mix;
            return true;
        }
        if (lower == Resources.noMix)
        {
            result = UrlAttribute.UrlAttributeType.Repeat;
            return true;
        }
        // Any text that passes neither comparison throws ArgumentException.
        throw new ArgumentException(Resources.noMix);
    }
}
