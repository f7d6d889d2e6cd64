using System;
using LanvoDex.General.Paper.Css.Model;
using Parser = LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Converter from/to <see cref="FontVariantCaps"/> and <see cref="String"/>.
/// </summary>
internal class FontVariantCapsConverter : CssConverterBase<FontVariantCaps>
{
    /// <summary>
    /// Gets the string value of the specified <see cref="FontVariantCaps"/> value.
    /// </summary>
    /// <param name="value">The value to convert to a string.</param>
    /// <returns>The string value that corresponds to the value.</returns>
    public override string Serialize(FontVariantCaps value)
    {
        switch (value)
        {
            case FontVariantCaps.Normal:
                return "normal";
            case FontVariantCaps.SmallCaps:
                return "small-caps";
            case FontVariantCaps.AllSmallCaps:
                return "all-small-caps";
            case FontVariantCaps.PetiteCaps:
                return "petite-caps";
            case FontVariantCaps.AllPetiteCaps:
                return "all-petite-caps";
            case FontVariantCaps.TitlingCaps:
                return "titling-caps";
            case FontVariantCaps.Unicase:
                return "unicase";
        }

        throw new ArgumentException("Unknown Value of FontVariantCaps");
    }

    /// <summary>
    /// Converts the specified string value to the corresponding enum value.
    /// </summary>
    /// <param name="valueString">The value string to convert to an enum value.</param>
    /// <param name="result">The resulting enum value.</param>
    /// <returns>True if the conversion was successful; unknown values throw an <see cref="ArgumentException"/>.</returns>
    public override Boolean ParseText(String valueString, out FontVariantCaps result)
    {
        switch (valueString.ToLower())
        {
            case "normal":
                result = FontVariantCaps.Normal;
                return true;

            case "small-caps":
                result = FontVariantCaps.SmallCaps;
                return true;

            case "all-small-caps":
                result = FontVariantCaps.AllSmallCaps;
                return true;

            case "petite-caps":
                result = FontVariantCaps.PetiteCaps;
                return true;

            case "all-petite-caps":
                result = FontVariantCaps.AllPetiteCaps;
                return true;

            case "titling-caps":
                result = FontVariantCaps.TitlingCaps;
                return true;

            case "unicase":
                result = FontVariantCaps.Unicase;
                return true;
        }

        throw new ArgumentException("Unknown Value of FontVariantCaps");
    }

    /// <summary>
    /// Tries to convert the value of the token stream.
    /// </summary>
    /// <param name="tokens">The token stream to read from.</param>
    /// <param name="result">The resulting value.</param>
    /// <returns>True if successful, otherwise false.</returns>
    public override Boolean ParseTokens(TokenStream tokens, out FontVariantCaps result)
    {
        switch (tokens.SkipSpacesAndComments().Type)
        {
            case Parser.TokenType.KeywordNormal:
                result = FontVariantCaps.Normal;
                return true;

            case Parser.TokenType.KeywordSmallCaps:
                result = FontVariantCaps.SmallCaps;
                return true;

            case Parser.TokenType.KeywordAllSmallCaps:
                result = FontVariantCaps.AllSmallCaps;
                return true;

            case Parser.TokenType.KeywordPetiteCaps:
                result = FontVariantCaps.PetiteCaps;
                return true;

            case Parser.TokenType.KeywordAllPetiteCaps:
                result = FontVariantCaps.AllPetiteCaps;
                return true;

            case Parser.TokenType.KeywordTitlingCaps:
                result = FontVariantCaps.TitlingCaps;
                return true;

            case Parser.TokenType.KeywordUnicase:
                result = FontVariantCaps.Unicase;
                return true;
        }

        result = FontVariantCaps.Normal;
        return false;
    }
}
