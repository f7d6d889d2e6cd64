/*
 * Converts the CSS font-variant-alternates keyword values between the FontVariantAlternates enum
 * and text, in both directions. Format maps each of the eight enum members to its lowercase
 * keyword, and the two TryParse overloads map back either from a raw string or from the current
 * token of a TokenReader. The string and token paths accept the same eight keywords, so a value
 * written by Format can be read back by either. The two overloads differ on unknown input: the
 * string one throws, the token one reports false.
 */
using System;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class FontVariantAlternatesConverter : IValueConverter<FontVariantAlternates>
{
    /// <summary>
    /// Any value outside the eight listed members, such as a cast integer, throws
    /// ArgumentException.
    /// </summary>
    public override string Format(FontVariantAlternates value)
    {
     switch (value)
     {
         case FontVariantAlternates.Normal:
                return "normal";
         case FontVariantAlternates.Styleset:
                return "styleset";
         case FontVariantAlternates.Swash:
                return "swash";
            case FontVariantAlternates.Ornaments:
                return "ornaments";
            case FontVariantAlternates.CharacterVariant:
                return "character-variant";        
            case FontVariantAlternates.Annotation:
                return "annotation";        
            case FontVariantAlternates.HistoricalForms:
                return "historical-forms";        
            case FontVariantAlternates.Stylistic:
                return "stylistic";        
         default:
               throw new ArgumentException("value");
     }
    }

    public override bool TryParse(string value, out FontVariantAlternates converted)
    {
        // Lowercasing first makes the match case-insensitive, so "Swash" and "SWASH" both map to
        // Swash; a null string throws before any match.
        switch (value.ToLower())
        {
            case "normal":
                    converted = FontVariantAlternates.Normal;
                     return true;
            case "styleset":
                converted = FontVariantAlternates.Styleset;
                return true;
            case "swash":
                converted = FontVariantAlternates.Swash;
                return true;
            case "ornaments":
                converted = FontVariantAlternates.Ornaments;
                return true;
            case "character-variant":
                converted = FontVariantAlternates.CharacterVariant;
                return true;
            case "annotation":
                converted = FontVariantAlternates.Annotation;
                return true;
            case "stylistic":
                converted = FontVariantAlternates.Stylistic;
                return true;
            case "historical-forms":
                converted = FontVariantAlternates.HistoricalForms;
                return true;
        }
                 
     // Reached only when no keyword matched; this overload never returns false, so callers get an
     // exception for unknown text.
     throw new ArgumentException("value");

    }

    /// <summary>
    /// Matches on the token type the reader reports rather than on text, so keyword recognition is
    /// left to the tokenizer.
    /// </summary>
    public override bool TryParse(TokenReader value, out FontVariantAlternates converted)
    {
        switch (value.GetTokenType())
        {
            case TokenType.KeywordNormal:
                converted = FontVariantAlternates.Normal;
                return true;
            case TokenType.KeywordOrnaments:
                converted = FontVariantAlternates.Ornaments;
                return true;        
            case TokenType.KeywordSwash:
                converted = FontVariantAlternates.Swash;
                return true;
            case TokenType.KeywordStyleset:
                converted = FontVariantAlternates.Styleset;
                return true;
            case TokenType.KeywordCharacterVariant:
                converted = FontVariantAlternates.CharacterVariant;
                return true;                
            case TokenType.KeywordAnnotation:
                converted = FontVariantAlternates.Annotation;
                return true;        
            case TokenType.KeywordHistoricalForms:
                 converted = FontVariantAlternates.HistoricalForms;
                return true;        
            case TokenType.KeywordStylistic:
                converted = FontVariantAlternates.Stylistic;
                return true;
            // Unrecognised tokens set converted to Normal only to satisfy the out parameter; the
            // false result is what signals failure.
            default:
                converted = FontVariantAlternates.Normal;
                return false;
        }           
       
    }
}
