/*
 * Maps UrlAttributeType values to and from CSS text. ToCssString turns Mix or Repeat into a
 * decoded string, TryParseTokens matches a single keyword token, and TryParse matches plain text,
 * ignoring case.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;

internal class UrlAttributeParser : CssValueParser<UrlAttributes.UrlAttributeType>
{
    public override string ToCssString(UrlAttributes.UrlAttributeType value)
    {
        // The same key is passed to each DecodeString call below.
        int key = 12;
        switch (value)
        {
            case UrlAttributes.UrlAttributeType.Mix:
                return PdfNamedAction.DecodeString("", key);
            case UrlAttributes.UrlAttributeType.Repeat:
                return PdfNamedAction.DecodeString("", key);
        }
        // Reached for any enum value other than Mix or Repeat.
        throw new ArgumentException(
            PdfNamedAction.DecodeString("", key));
    }

    public override bool TryParseTokens(TokenReader reader,
        out UrlAttributes.UrlAttributeType result)
    {
        TokenType tokenType = reader.ReadTokenType();
        if (tokenType == TokenType.KeywordRepeat)
        {
            result = UrlAttributes.UrlAttributeType.Repeat;
            return true;
        }
        if (tokenType == TokenType.KeywordMix)
        {
            result = UrlAttributes.UrlAttributeType.Mix;
            return true;
        }
        // On any other token, result is set to Mix and false is returned.
        result = UrlAttributes.UrlAttributeType.Mix;
        return false;
    }

    public override bool TryParse(string text,
        out UrlAttributes.UrlAttributeType result)
    {
        // A null text throws NullReferenceException here.
        switch (text.ToLower())
        {
            case "mix":
                result = UrlAttributes.UrlAttributeType.Mix;
                return true;
            case "repeat":
                result = UrlAttributes.UrlAttributeType.Repeat;
                return true;
        }
        // Text other than "mix" or "repeat" throws ArgumentException and does not return false.
        throw new ArgumentException(
            PdfNamedAction.DecodeString("", 6));
    }
}
