/*
 * Converts FontVariantAlternates values to and from their keyword text, and maps parser tokens
 * onto the same values. Format gives a lower-case keyword for each of the eight named values. The
 * string TryParse lowercases its input and matches that same set of words, so any Format output
 * reads back to the value it came from. The token TryParse looks only at the token's kind and
 * never throws.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using System;
using Parser = LanvoDex.General.Paper.Css.Parser;

class FontVariantAlternatesConverter : ValueParser2<FontVariantAlternates>
{
    public override string Format(FontVariantAlternates value)
    {
        // Two-word values are written with a single space, as in "historical forms", which is the
        // only spacing TryParse(string) accepts.
        switch(value)
        {
            case FontVariantAlternates.Normal:
                return "normal";

            case FontVariantAlternates.Stylistic:
                return "stylistic";

            case FontVariantAlternates.HistoricalForms:
                return "historical forms";

            case FontVariantAlternates.Styleset:
                return "styleset";

            case FontVariantAlternates.CharacterVariant:
                return "character variant";

            case FontVariantAlternates.Swash:
                return "swash";

            case FontVariantAlternates.Ornaments:
                return "ornaments";

            case FontVariantAlternates.Annotation:
                return "annotation";

            default:
                // Any value outside the eight named cases, such as an integer cast to the enum,
                // throws an ArgumentException whose message comes from PdfNamedAction.b.
                throw (new ArgumentException(PdfNamedAction.b(string.Empty, 14)));
        }
    }

    public override bool TryParse(string text, out FontVariantAlternates result)
    {
        // Lowercasing first makes the match case-insensitive, so "Swash" and "SWASH" both give
        // Swash. A null text throws NullReferenceException here, and the reassignment changes only
        // the local parameter.
        switch((text = text.ToLower()))
        {
            case "stylistic":
                result = FontVariantAlternates.Stylistic;
                return true;

            case "historical forms":
                result = FontVariantAlternates.HistoricalForms;
                return true;

            case "styleset":
                result = FontVariantAlternates.Styleset;
                return true;

            case "character variant":
                result = FontVariantAlternates.CharacterVariant;
                return true;

            case "swash":
                result = FontVariantAlternates.Swash;
                return true;

            case "ornaments":
                result = FontVariantAlternates.Ornaments;
                return true;

            case "annotation":
                result = FontVariantAlternates.Annotation;
                return true;

            case "normal":
                result = FontVariantAlternates.Normal;
                return true;
        }
        // Text that matches no case, including "historical  forms" with two spaces, reaches this
        // throw, so this overload never returns false.
        throw (new ArgumentException(PdfNamedAction.b(string.Empty, 0)));
    }

    public override bool TryParse(Token token, out FontVariantAlternates result)
    {
        // Only the token's Kind is read, and each of the eight keyword kinds maps to exactly one
        // enum value.
        switch(token.Kind)
        {
            case Parser.TokenType.KeywordStylistic:
                result = FontVariantAlternates.Stylistic;
                return true;

            case Parser.TokenType.KeywordHistoricalForms:
                result = FontVariantAlternates.HistoricalForms;
                return true;

            case Parser.TokenType.KeywordStyleset:
                result = FontVariantAlternates.Styleset;
                return true;

            case Parser.TokenType.KeywordCharacterVariant:
                result = FontVariantAlternates.CharacterVariant;
                return true;

            case Parser.TokenType.KeywordSwash:
                result = FontVariantAlternates.Swash;
                return true;

            case Parser.TokenType.KeywordOrnaments:
                result = FontVariantAlternates.Ornaments;
                return true;

            case Parser.TokenType.KeywordAnnotation:
                result = FontVariantAlternates.Annotation;
                return true;

            case Parser.TokenType.KeywordNormal:
                result = FontVariantAlternates.Normal;
                return true;

            // Any other kind returns false. Result is set to Normal only because an out parameter
            // must be assigned before returning, so callers go by the false return.
            default:
                result = FontVariantAlternates.Normal;
                return false;
        }
    }

    /// <summary>
    /// Takes no arguments and declares no state of its own.
    /// </summary>
    public FontVariantAlternatesConverter()
    {
    }
}
