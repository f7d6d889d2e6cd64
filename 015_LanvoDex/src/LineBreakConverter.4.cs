using System;
using LanvoDex.General.Paper.Css.Model;
using Parser = LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Converter from/to <see cref="LineBreak"/> and <see cref="String"/>.
/// </summary>
internal class LineBreakConverter : CssConverterBase<LineBreak>
{
    /// <summary>
    /// Gets the string value of the specified <see cref="LineBreak"/> value.
    /// </summary>
    /// <param name="value">The value to convert to a string.</param>
    /// <returns>The string value that corresponds to the value.</returns>
    public override string Serialize(LineBreak value)
    {
        switch (value)
        {
            case LineBreak.Auto:
                return "auto";
            case LineBreak.Loose:
                return "loose";
            case LineBreak.Normal:
                return "normal";
            case LineBreak.Strict:
                return "strict";
        }

        throw new ArgumentException("Unknown Value of LineBreak");
    }

    /// <summary>
    /// Converts the specified string value to the corresponding enum value.
    /// </summary>
    /// <param name="valueString">The value string to convert to an enum value.</param>
    /// <param name="result">The resulting enum value.</param>
    /// <returns>True if the conversion was successful; unknown values throw an <see cref="ArgumentException"/>.</returns>
    public override Boolean ParseText(String valueString, out LineBreak result)
    {
        switch (valueString.ToLower())
        {
            case "auto":
                result = LineBreak.Auto;
                return true;

            case "loose":
                result = LineBreak.Loose;
                return true;

            case "normal":
                result = LineBreak.Normal;
                return true;

            case "strict":
                result = LineBreak.Strict;
                return true;
        }

        throw new ArgumentException("Unknown Value of LineBreak");
    }

    /// <summary>
    /// Tries to convert the value of the token stream.
    /// </summary>
    /// <param name="tokens">The token stream to read from.</param>
    /// <param name="result">The resulting value.</param>
    /// <returns>True if successful, otherwise false.</returns>
    public override Boolean ParseTokens(TokenStream tokens, out LineBreak result)
    {
        switch (tokens.SkipSpacesAndComments().Type)
        {
            case Parser.TokenType.KeywordLoose:
                result = LineBreak.Loose;
                return true;
            case Parser.TokenType.KeywordStrict:
                result = LineBreak.Strict;
                return true;
            case Parser.TokenType.KeywordNormal:
                result = LineBreak.Normal;
                return true;
            case Parser.TokenType.KeywordAuto:
                result = LineBreak.Auto;
                return true;
        }

        result = LineBreak.Auto;
        return false;
    }
}
