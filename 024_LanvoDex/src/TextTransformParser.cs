using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

/// <summary>
/// Represents converter of text-transform property.
/// </summary>
internal class TextTransformParser : KeywordParserBase<TextTransform>
{
    // convert text-transform computed values to strings
    /// <summary>
    /// Converts value to string.
    /// </summary>
    /// <param name="value">Value that need to convert.</param>
    /// <returns>String that represents value.</returns>
    /// <exception cref="System.ArgumentException">Value is not supported.</exception>
    public override string ConvertToString(TextTransform value)
    {
        switch (value)
        {
            case TextTransform.Capitalize:
                return "capitalize";
            case TextTransform.Uppercase:
                return "uppercase";
            case TextTransform.Lowercase:
                return "lowercase";
            case TextTransform.None:
                return "none";
            case TextTransform.FullWidth:
                return "full-width";
            default:
                throw new ArgumentException("Invalid cursor mode value.");
        }
    }

    // convert strings to text-transform
    /// <summary>
    /// Converts value from string to right type.
    /// </summary>
    /// <param name="value">Value in string format.</param>
    /// <param name="result">Converted value.</param>
    /// <returns><b>true</b> if value successful converted.</returns>
    /// <exception cref="System.ArgumentException">Value is not recognized.</exception>
    public override bool TryParse(string value, out TextTransform result)
    {
        int key = 18;
        string text = value.ToLower();
        if (text == PdfNamedAction.DecodeString("", key))
        {
            result = TextTransform.Capitalize;
            return true;
        }
        if (text == PdfNamedAction.DecodeString("", key))
        {
            result = TextTransform.Lowercase;
            return true;
        }
        if (text == PdfNamedAction.DecodeString("", key))
        {
            result = TextTransform.None;
            return true;
        }
        if (text == PdfNamedAction.DecodeString("", key))
        {
            result = TextTransform.Uppercase;
            return true;
        }
        if (text == PdfNamedAction.DecodeString("", key))
        {
            result = TextTransform.FullWidth;
            return true;
        }
        throw new ArgumentException(PdfNamedAction.DecodeString("", key));
    }

    // convert tokens to text-transform
    /// <summary>
    /// Converts token to specified type.
    /// </summary>
    /// <param name="value">Token that need to convert.</param>
    /// <param name="result">Converted value.</param>
    /// <returns><b>true</b> if value successful converted; otherwise <b>false</b>.</returns>
    public override bool TryParse(CssTerm value, out TextTransform result)
    {
        switch (value.GetTokenType())
        {
            case TokenType.KeywordNone:
                result = TextTransform.None;
                return true;
            case TokenType.KeywordCapitalize:
                result = TextTransform.Capitalize;
                return true;
            case TokenType.KeywordUppercase:
                result = TextTransform.Uppercase;
                return true;
            case TokenType.KeywordLowercase:
                result = TextTransform.Lowercase;
                return true;
            case TokenType.KeywordFullWidth:
                result = TextTransform.FullWidth;
                return true;
            default:
                result = TextTransform.Capitalize;
                return false;
        }
    }
}
