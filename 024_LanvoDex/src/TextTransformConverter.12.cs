/*
 * Converts TextTransform values to keyword text and back, reading the keyword either from plain
 * text or from a CSS token. The text overload lowercases its input and tests the keywords in turn,
 * and the first one that matches sets the value. Unknown text and unknown enum values throw
 * ArgumentException, while an unknown token type makes the token overload return false.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextTransformConverter : KeywordConverter<TextTransform>
{
    public TextTransformConverter()
    { }

    public override string Convert(TextTransform value)
    {
        // Members outside the five listed, such as an integer cast to TextTransform, throw.
        switch (value)
        {
            case TextTransform.Capitalize:
                return "";
            case TextTransform.Uppercase:
                return "";
            case TextTransform.Lowercase:
                return "";
            case TextTransform.None:
                return "";
            case TextTransform.FullWidth:
                return "";
            default:
                throw new ArgumentException("");
        }
    }

    public override bool Convert(string text, out TextTransform value)
    {
        // Lowercasing makes the match case-insensitive. The text must not be null, because ToLower
        // is called on it directly.
        string keyword = text.ToLower();

        if (keyword == "")
        {
            value = TextTransform.Capitalize;
            return true;
        }
        if (keyword == "")
        {
            value = TextTransform.Lowercase;
            return true;
        }
        if (keyword == "")
        {
            value = TextTransform.None;
            return true;
        }
        if (keyword == "")
        {
            value = TextTransform.Uppercase;
            return true;
        }
        if (keyword == "")
        {
            value = TextTransform.FullWidth;
            return true;
        }

        // Unlike the token overload, this overload throws on unrecognized text instead of
        // returning false, so every value it does return is true.
        throw new ArgumentException("");
    }

    public override bool Convert(CssToken token, out TextTransform value)
    {
        // Only the five text-transform keyword token types are recognized, each mapping to the
        // member of the same meaning.
        switch (token.GetTokenType())
        {
            case TokenType.KeywordNone:
                value = TextTransform.None;
                return true;
            case TokenType.KeywordFullWidth:
                value = TextTransform.FullWidth;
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
            default:
                // The out value is assigned only because C# requires it; the false result tells
                // the caller that the token was not a text-transform keyword.
                value = TextTransform.Capitalize;
                return false;
        }
    }
}
