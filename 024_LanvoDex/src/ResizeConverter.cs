using System;
using System.Linq;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Converts resize options to and from their textual form.
/// </summary>
internal class ResizeConverter : sprើ<Resize>
{
    /// <summary>
    /// Returns string representation of supplied value.
    /// </summary>
    /// <param name="value">The value to convert to string.</param>
    /// <returns>String representation of supplied value.</returns>
    public override string ToCssValue(Resize value)
    {
        switch (value)
        {
            case Resize.None:
                return "None";
            case Resize.Both:
                return "Both";
            case Resize.Horizontal:
                return "Horizontal";
            case Resize.Vertical:
                return "Vertical";
            default:
                throw new ArgumentException("value");
        }
    }

    /// <summary>
    /// Parses the specified string as a value of this type.
    /// </summary>
    /// <param name="str">The string to parse.</param>
    /// <param name="value">The value returned.</param>
    /// <returns>True if parsing succeeded.</returns>
    public override bool TryParse(string str, out Resize value)
    {
        switch (str.ToLower())
        {
            case "both":
                value = Resize.Both;
                return true;
            case "horizontal":
                value = Resize.Horizontal;
                return true;
            case "none":
                value = Resize.None;
                return true;
            case "vertical":
                value = Resize.Vertical;
                return true;
        }

        throw new ArgumentException("str");
    }

    /// <summary>
    /// Parses the specified token as a value of this type.
    /// </summary>
    /// <param name="token">The token to parse.</param>
    /// <param name="result">The value returned.</param>
    /// <returns>True if parsing succeeded.</returns>
    public override bool TryParseToken(CssTokenReader token, out Resize result)
    {
        switch (token.ᜅ())
        {
            case TokenType.KeywordBoth:
                result = Resize.Both;
                return true;
            case TokenType.KeywordHorizontal:
                result = Resize.Horizontal;
                return true;
            case TokenType.KeywordNone:
                result = Resize.None;
                return true;
            case TokenType.KeywordVertical:
                result = Resize.Vertical;
                return true;
        }

        result = Resize.None;
        return false;
    }
}
