/*
 * Converts the fifteen CSS list-style-type keywords, from none and disc through georgian, to
 * ListStyleType values and back. The token overload maps one keyword token type per member and
 * returns false with Disc as a filler for anything else. The string overload accepts the same
 * fifteen names after lowercasing and throws ArgumentException for unknown text. ConvertTo emits
 * exactly those lowercase names, so text parsed here and written back keeps its hyphenated
 * spelling in lowercase.
 */
using System;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ListStyleTypeConverter : AbstractEnumConverter<ListStyleType>
{
    public override bool Convert(TokenReader ptor, out ListStyleType value)
    {
        // Iterate to next token
        TokenType tokenType = ptor.NextTokenType();

        // Only the token type is checked, never the token text. The set of keyword cases here must
        // match the string cases below, or a value could be read from one source but not the
        // other.
        switch (tokenType)
        {
            case TokenType.KeywordNone:
                value = ListStyleType.None;
                return true;
            case TokenType.KeywordDisc:
                value = ListStyleType.Disc;
                return true;
            case TokenType.KeywordCircle:
                value = ListStyleType.Circle;
                return true;
            case TokenType.KeywordSquare:
                value = ListStyleType.Square;
                return true;
            case TokenType.KeywordDecimal:
                value = ListStyleType.Decimal;
                return true;
            case TokenType.KeywordDecimalLeadingZero:
                value = ListStyleType.DecimalLeadingZero;
                return true;
            case TokenType.KeywordLowerRoman:
                value = ListStyleType.LowerRoman;
                return true;
            case TokenType.KeywordUpperRoman:
                value = ListStyleType.UpperRoman;
                return true;
            case TokenType.KeywordLowerGreek:
                value = ListStyleType.LowerGreek;
                return true;
            case TokenType.KeywordLowerLatin:
                value = ListStyleType.LowerLatin;
                return true;
            case TokenType.KeywordUpperLatin:
                value = ListStyleType.UpperLatin;
                return true;
            case TokenType.KeywordArmenian:
                value = ListStyleType.Armenian;
                return true;
            case TokenType.KeywordGeorgian:
                value = ListStyleType.Georgian;
                return true;
            case TokenType.KeywordLowerAlpha:
                value = ListStyleType.LowerAlpha;
                return true;
            case TokenType.KeywordUpperAlpha:
                value = ListStyleType.UpperAlpha;
                return true;
            // Disc is assigned only to satisfy the out parameter. The false return tells the
            // caller that no list-style keyword was found.
            default:
                value = ListStyleType.Disc;
                return false;
        }
    }

    // Inherit
    public override bool Convert(string styleValue, out ListStyleType value)
    {
        string valStr;
        if ((valStr = styleValue.ToLower()) == null)
        {
            throw new ArgumentException("value is null.");
        }

        // Matching is exact on the lowercased text. For example, "Decimal-Leading-Zero" becomes
        // "decimal-leading-zero" and maps to DecimalLeadingZero. Surrounding whitespace is not
        // trimmed, so " disc" does not match and falls through to the exception.
        switch (valStr)
        {
            case "disc":
                value = ListStyleType.Disc;
                return true;
            case "circle":
                value = ListStyleType.Circle;
                return true;
            case "square":
                value = ListStyleType.Square;
                return true;
            case "decimal":
                value = ListStyleType.Decimal;
                return true;
            case "decimal-leading-zero":
                value = ListStyleType.DecimalLeadingZero;
                return true;
            case "lower-roman":
                value = ListStyleType.LowerRoman;
                return true;
            case "upper-roman":
                value = ListStyleType.UpperRoman;
                return true;
            case "lower-greek":
                value = ListStyleType.LowerGreek;
                return true;
            case "lower-latin":
                value = ListStyleType.LowerLatin;
                return true;
            case "upper-latin":
                value = ListStyleType.UpperLatin;
                return true;
            case "armenian":
                value = ListStyleType.Armenian;
                return true;
            case "lower-alpha":
                value = ListStyleType.LowerAlpha;
                return true;
            case "upper-alpha":
                value = ListStyleType.UpperAlpha;
                return true;
            case "georgian":
                value = ListStyleType.Georgian;
                return true;
            case "none":
                value = ListStyleType.None;
                return true;
        }

        // This line is reached only when no case returned, so an unknown name throws rather than
        // producing false. Callers that want to test text without risk must catch
        // ArgumentException.
        throw new ArgumentException("value does not match.");
    }

    // inherit
    public override string ConvertTo(ListStyleType value)
    {
        // Each name returned here is the same string that the overload above maps back to the same
        // member, so ConvertTo followed by Convert returns the original value. If one spelling
        // changes, the matching case in the string overload must change with it.
        switch (value)
        {
            case ListStyleType.Disc:
                return "disc";
            case ListStyleType.Circle:
                return "circle";
            case ListStyleType.Square:
                return "square";
            case ListStyleType.Decimal:
                return "decimal";
            case ListStyleType.DecimalLeadingZero:
                return "decimal-leading-zero";
            case ListStyleType.LowerRoman:
                return "lower-roman";
            case ListStyleType.UpperRoman:
                return "upper-roman";
            case ListStyleType.LowerGreek:
                return "lower-greek";
            case ListStyleType.LowerLatin:
                return "lower-latin";
            case ListStyleType.UpperLatin:
                return "upper-latin";
            case ListStyleType.Armenian:
                return "armenian";
            case ListStyleType.LowerAlpha:
                return "lower-alpha";
            case ListStyleType.UpperAlpha:
                return "upper-alpha";
            case ListStyleType.Georgian:
                return "georgian";
            case ListStyleType.None:
                return "none";
            // Any value outside the fifteen named cases has no CSS spelling, so it throws instead
            // of writing text.
            default:
                throw new ArgumentException("Unknown value");
        }
    }
}
