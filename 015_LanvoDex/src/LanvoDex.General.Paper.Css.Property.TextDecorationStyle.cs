/*
 * Converts CSS text-decoration-style values between the TextDecorationStyle enum and the keywords
 * dotted, dashed, solid, double and wavy. Format writes the lowercase keyword, and TryParse reads
 * one back from a string or from a TokenReader's current token type. The string overload throws
 * ArgumentException on an unknown keyword, while the token overload returns false.
 */
using System;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

class TextDecorationStyleConverter : IValueConverter<TextDecorationStyle>
{
    public TextDecorationStyleConverter()
    {
    }

    public override string Format(TextDecorationStyle value)
    {
     switch (value)
     {
         case TextDecorationStyle.Dotted:
                return "dotted";
         case TextDecorationStyle.Dashed:
                return "dashed";
         case TextDecorationStyle.Solid:
                return "solid";
         case TextDecorationStyle.Double:
                return "double";
         case TextDecorationStyle.Wavy:
                return "wavy";
         default:
               // Values outside the five listed members throw.
               throw new ArgumentException("value");
     }
    }

    /// <summary>
    /// Matching is case-insensitive through ToLower, so "Wavy" parses to Wavy; a null string throws
    /// before the switch.
    /// </summary>
    public override bool TryParse(string value, out TextDecorationStyle converted)
    {
        switch (value.ToLower())
        {
            case "dotted":
                     converted = TextDecorationStyle.Dotted;
                     return true;
            case "dashed":
                     converted = TextDecorationStyle.Dashed;
                     return true;
            case "solid":
                     converted = TextDecorationStyle.Solid;
                     return true;
            case "double":
                     converted = TextDecorationStyle.Double;
                     return true;
            case "wavy":
                     converted = TextDecorationStyle.Wavy;
                     return true;
        }

        throw new ArgumentException("value");
    }

    /// <summary>
    /// Only the token type is inspected, so the five keyword token types are the full accepted set
    /// here.
    /// </summary>
    public override bool TryParse(TokenReader value, out TextDecorationStyle converted)
    {
        switch (value.GetTokenType())
        {
            case TokenType.KeywordDotted :
                converted = TextDecorationStyle.Dotted;
                return true;
            case TokenType.KeywordDashed:
                converted = TextDecorationStyle.Dashed;
                return true;        
            case TokenType.KeywordSolid:
                converted = TextDecorationStyle.Solid;
                return true;        
            case TokenType.KeywordDouble:
                 converted = TextDecorationStyle.Double;
                return true;        
            case TokenType.KeywordWavy:
                converted = TextDecorationStyle.Wavy;
                return true;        
            default:
                // Dotted is only a placeholder for the out parameter on failure; callers must
                // check the false result.
                converted = TextDecorationStyle.Dotted;
                return false;
        }           
       
    }
}
