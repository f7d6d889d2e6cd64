/*
 * Maps the three BorderWidth keywords thin, medium and thick between enum values, lowercase CSS
 * text and parser tokens. ToCssString writes an enum value out as text. TryParseKeyword reads a
 * raw string and TryParseToken reads the token type from a TokenReader, and both lead to the same
 * three members.
 */
using LanvoDex.Actions;
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Converter BorderWidth
/// </summary>
class BorderWidthConverter : NamedConverter<BorderWidth>
{
    /// <summary>
    /// Any value outside the three named members, such as an integer cast to BorderWidth, reaches
    /// the default branch and throws ArgumentException.
    /// </summary>
    public override string ToCssString(BorderWidth input)
    {
        switch (input)
        {
            case BorderWidth.Thin:
                const string thin = "thin";
                return thin;
            case BorderWidth.Medium:
                const string medium = "medium";
                return medium;
            case BorderWidth.Thick:
                const string thick = "thick";
                return thick;
            default:
                throw new ArgumentException("wrong input");
        }
    }

    public override bool TryParseKeyword(string value, out BorderWidth result)
    {
        // Lowercasing first makes the match case-insensitive, so "THICK" and "Thick" both give
        // BorderWidth.Thick; a null value throws here before any comparison.
        var input = value.ToLower();

        const string thin = "thin";
        if (input == thin)
        {
            result = BorderWidth.Thin;
            return true;
        }

        const string medium = "medium";
        if (input == medium)
        {
            result = BorderWidth.Medium;
            return true;
        }

        const string thick = "thick";
        if (input == thick)
        {
            result = BorderWidth.Thick;
            return true;
        }

        // An unmatched string throws ArgumentException instead of returning false, so this method
        // either returns true or throws.
        throw new ArgumentException("value");
    }

    public override bool TryParseToken(TokenReader input, out BorderWidth result)
    {
        switch (input.GetTokenType())
        {
            case TokenType.KeywordThin:
                {
                    result = BorderWidth.Thin;
                    return true;
                }
            case TokenType.KeywordMedium:
                {
                    result = BorderWidth.Medium;
                    return true;
                }
            case TokenType.KeywordThick:
                {
                    result = BorderWidth.Thick;
                    return true;
                }
        }

        // Thin only fills the out parameter; callers must check the false return, because the
        // value alone looks the same as a real Thin.
        result = BorderWidth.Thin;
        return false;
    }
}
