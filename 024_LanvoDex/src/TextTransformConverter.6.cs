/*
 * Maps TextTransform values to and from CSS text and keyword tokens. Convert and the string
 * TryConvert get keyword text from PdfNamedAction.DecodeString, using keys 19 and 16 respectively.
 * The token TryConvert decides by token type alone.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Converts the text transform css values.
/// </summary>
internal class TextTransformConverter : CssEnumConverter<TextTransform>
{
    /// <summary>
    /// Covers Capitalize, Uppercase, Lowercase, None and FullWidth, and any other value throws
    /// ArgumentException.
    /// </summary>
    public override string Convert(TextTransform value)
    {
        int key = 19;

        switch (value)
        {
            case TextTransform.Capitalize:
                return PdfNamedAction.DecodeString("", key);
            case TextTransform.Uppercase:
                return PdfNamedAction.DecodeString("", key);
            case TextTransform.Lowercase:
                return PdfNamedAction.DecodeString("", key);
            case TextTransform.None:
                return PdfNamedAction.DecodeString("", key);
            case TextTransform.FullWidth:
                return PdfNamedAction.DecodeString("", key);
            default:
                throw new ArgumentException(PdfNamedAction.DecodeString("", key));
        }
    }

    /// <summary>
    /// Lowercases the text, then tries Capitalize, Lowercase, None, Uppercase and FullWidth in that
    /// order and returns on the first match. Unmatched text throws ArgumentException rather than
    /// returning false.
    /// </summary>
    public override bool TryConvert(string text, out TextTransform value)
    {
        int key = 16;
        string lowered = text.ToLower();

        if (lowered == null)
        {
            throw new ArgumentException(PdfNamedAction.DecodeString("", key));
        }

        if (lowered == PdfNamedAction.DecodeString("", key))
        {
            value = TextTransform.Capitalize;
            return true;
        }

        if (lowered == PdfNamedAction.DecodeString("", key))
        {
            value = TextTransform.Lowercase;
            return true;
        }

        if (lowered == PdfNamedAction.DecodeString("", key))
        {
            value = TextTransform.None;
            return true;
        }

        if (lowered == PdfNamedAction.DecodeString("", key))
        {
            value = TextTransform.Uppercase;
            return true;
        }

        if (lowered == PdfNamedAction.DecodeString("", key))
        {
            value = TextTransform.FullWidth;
            return true;
        }

        throw new ArgumentException(PdfNamedAction.DecodeString("", key));
    }

    /// <summary>
    /// Unrecognized token types return false with value set to Capitalize, so value is meaningful
    /// only when the result is true.
    /// </summary>
    public override bool TryConvert(CssValue token, out TextTransform value)
    {
        switch (token.Type)
        {
            case TokenType.KeywordNone:
                value = TextTransform.None;
                return true;
            case TokenType.KeywordCapitalize:
                value = TextTransform.Capitalize;
                return true;
            case TokenType.KeywordUppercase:
                value = TextTransform.Uppercase;
                return true;
            case TokenType.KeywordLowercase:
                value = TextTransform.Lowercase;
                return true;
            case TokenType.KeywordFullWidth:
                value = TextTransform.FullWidth;
                return true;
            default:
                value = TextTransform.Capitalize;
                return false;
        }
    }
}
