using System;
using LanvoDex.General.Paper.Css.Model;
using Parser = LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Converter from/to <see cref="Overflow"/> and <see cref="String"/>.
/// </summary>
internal class OverflowConverter : CssConverterBase<Overflow>
{
    /// <summary>
    /// Gets the string value of the specified <see cref="Overflow"/> value.
    /// </summary>
    /// <param name="value">The value to convert to a string.</param>
    /// <returns>The string value that corresponds to the value.</returns>
    public override string Serialize(Overflow value)
    {
        switch (value)
        {
            case Overflow.Visible:
                return "visible";
            case Overflow.Hidden:
                return "hidden";
            case Overflow.Scroll:
                return "scroll";
            case Overflow.Auto:
                return "auto";
        }

        throw new ArgumentException("Unknown Value of Overflow");
    }

    /// <summary>
    /// Converts the specified string value to the corresponding enum value.
    /// </summary>
    /// <param name="valueString">The value string to convert to an enum value.</param>
    /// <param name="result">The resulting enum value.</param>
    /// <returns>True if the conversion was successful; unknown values throw an <see cref="ArgumentException"/>.</returns>
    public override Boolean ParseText(String valueString, out Overflow result)
    {
        switch (valueString.ToLower())
        {
            case "visible":
                result = Overflow.Visible;
                return true;

            case "hidden":
                result = Overflow.Hidden;
                return true;

            case "scroll":
                result = Overflow.Scroll;
                return true;

            case "auto":
                result = Overflow.Auto;
                return true;
        }

        throw new ArgumentException("Unknown Value of Overflow");
    }

    /// <summary>
    /// Tries to convert the value of the token stream.
    /// </summary>
    /// <param name="tokens">The token stream to read from.</param>
    /// <param name="result">The resulting value.</param>
    /// <returns>True if successful, otherwise false.</returns>
    public override Boolean ParseTokens(TokenStream tokens, out Overflow result)
    {
        switch (tokens.SkipSpacesAndComments().Type)
        {
            case Parser.TokenType.KeywordHidden:
                result = Overflow.Hidden;
                return true;

            case Parser.TokenType.KeywordScroll:
                result = Overflow.Scroll;
                return true;

            case Parser.TokenType.KeywordAuto:
                result = Overflow.Auto;
                return true;

            case Parser.TokenType.KeywordVisible:
                result = Overflow.Visible;
                return true;
        }

        result = Overflow.Visible;
        return false;
    }
}
