/*
 * Converts list marker styles between the model enum and CSS keywords. Format, the token overload
 * of TryParse and the string overload each handle the same fifteen values, None included, so a
 * keyword written by Format is read back as the value it came from. The token overload goes only
 * by the token's Kind and never looks at text. The string overload compares the lowercased text
 * against literal keywords.
 */
using System;

/// <summary>
/// Implements keyword and keywords conversion for <see cref="LanvoDex.General.Paper.Css.Model.ListStyleType"/> values.
/// </summary>
internal class ListStyleTypeParser : ValueParser2<LanvoDex.General.Paper.Css.Model.ListStyleType>
{
    /// <summary>
    /// Multiword members are written as hyphenated lowercase keywords, so DecimalLeadingZero
    /// becomes "decimal-leading-zero" and LowerRoman becomes "lower-roman". Adding an enum member
    /// needs a matching case here, in the token overload and in the string overload, or this method
    /// throws for it.
    /// </summary>
    public override string Format(LanvoDex.General.Paper.Css.Model.ListStyleType listStyleType)
    {
        switch (listStyleType)
        {
            case LanvoDex.General.Paper.Css.Model.ListStyleType.Disc:
                return "disc";

            case LanvoDex.General.Paper.Css.Model.ListStyleType.Circle:
                return "circle";

            case LanvoDex.General.Paper.Css.Model.ListStyleType.Square:
                return "square";

            case LanvoDex.General.Paper.Css.Model.ListStyleType.Decimal:
                return "decimal";

            case LanvoDex.General.Paper.Css.Model.ListStyleType.DecimalLeadingZero:
                return "decimal-leading-zero";

            case LanvoDex.General.Paper.Css.Model.ListStyleType.LowerRoman:
                return "lower-roman";

            case LanvoDex.General.Paper.Css.Model.ListStyleType.UpperRoman:
                return "upper-roman";

            case LanvoDex.General.Paper.Css.Model.ListStyleType.LowerGreek:
                return "lower-greek";

            case LanvoDex.General.Paper.Css.Model.ListStyleType.LowerLatin:
                return "lower-latin";

            case LanvoDex.General.Paper.Css.Model.ListStyleType.UpperLatin:
                return "upper-latin";

            case LanvoDex.General.Paper.Css.Model.ListStyleType.Armenian:
                return "armenian";

            case LanvoDex.General.Paper.Css.Model.ListStyleType.Georgian:
                return "georgian";

            // LowerAlpha and LowerLatin are separate members with separate keywords, so each
            // round-trips to itself rather than to the other. The same holds for UpperAlpha and
            // UpperLatin.
            case LanvoDex.General.Paper.Css.Model.ListStyleType.LowerAlpha:
                return "lower-alpha";

            case LanvoDex.General.Paper.Css.Model.ListStyleType.UpperAlpha:
                return "upper-alpha";

            case LanvoDex.General.Paper.Css.Model.ListStyleType.None:
                return "none";

            // Reached by any value without a case above, such as an integer cast to the enum; the
            // message text is "listStyleType".
            default:
                throw new ArgumentException("listStyleType");
        }
    }

    public override bool TryParse(Token token, out LanvoDex.General.Paper.Css.Model.ListStyleType value)
    {
        // Each keyword has its own TokenType member, so matching needs only the Kind. None is
        // listed first here and last in the other two methods, which changes nothing because the
        // case labels are distinct constants.
        switch (token.Kind)
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                value = LanvoDex.General.Paper.Css.Model.ListStyleType.None;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDisc:
                value = LanvoDex.General.Paper.Css.Model.ListStyleType.Disc;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCircle:
                value = LanvoDex.General.Paper.Css.Model.ListStyleType.Circle;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSquare:
                value = LanvoDex.General.Paper.Css.Model.ListStyleType.Square;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDecimal:
                value = LanvoDex.General.Paper.Css.Model.ListStyleType.Decimal;
                return true;

            // KeywordDecimalLeadingZero is a kind separate from KeywordDecimal, so the two never
            // collapse into Decimal.
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDecimalLeadingZero:
                value = LanvoDex.General.Paper.Css.Model.ListStyleType.DecimalLeadingZero;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLowerRoman:
                value = LanvoDex.General.Paper.Css.Model.ListStyleType.LowerRoman;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUpperRoman:
                value = LanvoDex.General.Paper.Css.Model.ListStyleType.UpperRoman;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLowerGreek:
                value = LanvoDex.General.Paper.Css.Model.ListStyleType.LowerGreek;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLowerLatin:
                value = LanvoDex.General.Paper.Css.Model.ListStyleType.LowerLatin;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUpperLatin:
                value = LanvoDex.General.Paper.Css.Model.ListStyleType.UpperLatin;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordArmenian:
                value = LanvoDex.General.Paper.Css.Model.ListStyleType.Armenian;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordGeorgian:
                value = LanvoDex.General.Paper.Css.Model.ListStyleType.Georgian;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLowerAlpha:
                value = LanvoDex.General.Paper.Css.Model.ListStyleType.LowerAlpha;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUpperAlpha:
                value = LanvoDex.General.Paper.Css.Model.ListStyleType.UpperAlpha;
                return true;

            // Every other token kind returns false. Because an out parameter must be assigned on
            // every path, Disc is stored as well, and the caller should go by the false result.
            default:
                value = LanvoDex.General.Paper.Css.Model.ListStyleType.Disc;
                return false;
        }
    }

    public override bool TryParse(string keyword, out LanvoDex.General.Paper.Css.Model.ListStyleType listStyleType)
    {
        // Lowering before the switch lets any letter case match: "Upper-Roman" becomes
        // "upper-roman" and yields UpperRoman. The hyphens must still be present, so "upperroman"
        // falls to the default.
        switch (keyword.ToLower())
        {
            case "disc":
                listStyleType = LanvoDex.General.Paper.Css.Model.ListStyleType.Disc;
                return true;

            case "circle":
                listStyleType = LanvoDex.General.Paper.Css.Model.ListStyleType.Circle;
                return true;

            case "square":
                listStyleType = LanvoDex.General.Paper.Css.Model.ListStyleType.Square;
                return true;

            case "decimal":
                listStyleType = LanvoDex.General.Paper.Css.Model.ListStyleType.Decimal;
                return true;

            // Only the full hyphenated spelling matches here; "decimal" alone takes the earlier
            // case and yields Decimal.
            case "decimal-leading-zero":
                listStyleType = LanvoDex.General.Paper.Css.Model.ListStyleType.DecimalLeadingZero;
                return true;

            case "lower-roman":
                listStyleType = LanvoDex.General.Paper.Css.Model.ListStyleType.LowerRoman;
                return true;

            case "upper-roman":
                listStyleType = LanvoDex.General.Paper.Css.Model.ListStyleType.UpperRoman;
                return true;

            case "lower-greek":
                listStyleType = LanvoDex.General.Paper.Css.Model.ListStyleType.LowerGreek;
                return true;

            case "lower-latin":
                listStyleType = LanvoDex.General.Paper.Css.Model.ListStyleType.LowerLatin;
                return true;

            case "upper-latin":
                listStyleType = LanvoDex.General.Paper.Css.Model.ListStyleType.UpperLatin;
                return true;

            case "armenian":
                listStyleType = LanvoDex.General.Paper.Css.Model.ListStyleType.Armenian;
                return true;

            case "georgian":
                listStyleType = LanvoDex.General.Paper.Css.Model.ListStyleType.Georgian;
                return true;

            case "lower-alpha":
                listStyleType = LanvoDex.General.Paper.Css.Model.ListStyleType.LowerAlpha;
                return true;

            case "upper-alpha":
                listStyleType = LanvoDex.General.Paper.Css.Model.ListStyleType.UpperAlpha;
                return true;

            // None is matched last here, but "none" is exactly what Format writes for
            // ListStyleType.None, so that value round-trips like the others.
            case "none":
                listStyleType = LanvoDex.General.Paper.Css.Model.ListStyleType.None;
                return true;

            // Text that matches none of the fifteen keywords throws rather than returning false,
            // so this overload returns only true. A null keyword fails earlier, at ToLower.
            default:
                throw new ArgumentException("keyword");
        }
    }
}
