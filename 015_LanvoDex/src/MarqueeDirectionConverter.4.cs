using System;
using LanvoDex.General.Paper.Css.Model;
using Parser = LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Converter from/to <see cref="MarqueeDirection"/> and <see cref="String"/>.
/// </summary>
internal class MarqueeDirectionConverter : CssConverterBase<MarqueeDirection>
{
    /// <summary>
    /// Gets the string value of the specified <see cref="MarqueeDirection"/> value.
    /// </summary>
    /// <param name="value">The value to convert to a string.</param>
    /// <returns>The string value that corresponds to the value.</returns>
    public override string Serialize(MarqueeDirection value)
    {
        switch (value)
        {
            case MarqueeDirection.Forward:
                return "forward";
            case MarqueeDirection.Reverse:
                return "reverse";
        }

        throw new ArgumentException("Unknown Value of MarqueeDirection");
    }

    /// <summary>
    /// Tries to convert the value of the token stream.
    /// </summary>
    /// <param name="tokens">The token stream to read from.</param>
    /// <param name="result">The resulting value.</param>
    /// <returns>True if successful, otherwise false.</returns>
    public override Boolean ParseTokens(TokenStream tokens, out MarqueeDirection result)
    {
        switch (tokens.SkipSpacesAndComments().Type)
        {
            case Parser.TokenType.KeywordForward:
                result = MarqueeDirection.Forward;
                return true;

            case Parser.TokenType.KeywordReverse:
                result = MarqueeDirection.Reverse;
                return true;
        }

        result = MarqueeDirection.Reverse;
        return false;
    }

    /// <summary>
    /// Converts the specified string value to the corresponding enum value.
    /// </summary>
    /// <param name="valueString">The value string to convert to an enum value.</param>
    /// <param name="result">The resulting enum value.</param>
    /// <returns>True if the conversion was successful; unknown values throw an <see cref="ArgumentException"/>.</returns>
    public override Boolean ParseText(String valueString, out MarqueeDirection result)
    {
        switch (valueString.ToLower())
        {
            case "forward":
                result = MarqueeDirection.Forward;
                return true;

            case "reverse":
                result = MarqueeDirection.Reverse;
                return true;
        }

        throw new ArgumentException("Unknown Value of MarqueeDirection");
    }
}
