/*
 * Helpers that turn document-model values (underline styles, colors, numbers, list patterns, small
 * integers) into strings or characters for the writer's output. Two of them also look up paragraph
 * and font settings through the style chain. Each method reads only its arguments and the document
 * it is given, and none touches fields of the writer. So no shared state is involved, and they can
 * be called in any order.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Tables;
using WelriTec.Collections;

partial class XamlWriter : IDisposable
{
    /// <summary>
    /// Every branch, including default, returns "None". Any underline style given to this method,
    /// set or not, therefore produces the same name.
    /// </summary>
    private string UnderlineStyleToName(UnderlineStyle underlineStyle)
    {
        switch (underlineStyle)
        {
            case UnderlineStyle.None:
            case UnderlineStyle.Single:
            case UnderlineStyle.Words:
            case UnderlineStyle.Thick:
            case UnderlineStyle.DotDot:
            case UnderlineStyle.Dash:
            case UnderlineStyle.DashHeavy:
            case UnderlineStyle.DashLongHeavy:
            case UnderlineStyle.DashLong:
            case UnderlineStyle.DotDash:
            case UnderlineStyle.DotDashHeavy:
            case UnderlineStyle.DotDotDash:
            case UnderlineStyle.DotDotDashHeavy:
            case UnderlineStyle.Dotted:
            case UnderlineStyle.DottedHeavy:
            case UnderlineStyle.Double:
            case UnderlineStyle.Wavy:
            case UnderlineStyle.WavyHeavy:
            case UnderlineStyle.WavyDouble:
            default:
                return "None";
        }  
    }

    /// <summary>
    /// Checks the color against a fixed list of colors and returns the first name that matches,
    /// falling back to "Black" when nothing matches. The == operator of System.Drawing.Color also
    /// compares whether a value is a named known color. A color built with FromArgb from the same
    /// channel values as a named color does not match that named color.
    /// </summary>
    private string ResolveColorName(Color color)
    {
        if (color == Color.Black)
            return "Black";
        if (color == Color.Blue)
            return "Blue";
        if (color == Color.Cyan)
            return "Cyan";
        if (color == Color.DarkBlue)
            return "DarkBlue";
        if (color == Color.DarkCyan)
            return "DarkCyan";
        if (color == Color.DarkGray)
            return "DarkGray";
        // This check compares against a color built with FromArgb, whose first argument is the
        // alpha value. Only a color with exactly these four channel values matches it.
        if (color == Color.FromArgb(0, 128, 128, 128))
            return "Gray";
        if (color == Color.DarkGreen)
            return "DarkGreen";
        if (color == Color.DarkMagenta)
            return "DarkMagenta";
        if (color == Color.DarkRed)
            return "DarkRed";
        if (color == Color.Green)
            return "Green";
        if (color == Color.Gold)
            return "Gold";
        if (color == Color.LightGray)
            return "LightGray";
        if (color == Color.Magenta)
            return "Magenta";
        if (color == Color.Red)
            return "Red";
        if (color == Color.White)
            return "White";
        if (color == Color.Yellow)
            return "Yellow";
        return "Black";
    }

    /// <summary>
    /// Math.Round with no mode rounds halves to the nearest even number before the int cast. For
    /// example, 12.5f gives "12", 13.5f gives "14" and 12.6f gives "13". The invariant culture
    /// keeps the digits free of culture-specific formatting.
    /// </summary>
    public string FormatWholeNumber(float number)
    {
        return ((int)Math.Round((double)number)).ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Builds a six-digit uppercase RGB hex string and drops alpha. For example, R=10, G=200, B=255
    /// gives "0AC8FF".
    /// </summary>
    private string ColorToHexString(Color color)
    {
        // An empty color yields "" rather than "000000", so callers can tell "no color" apart from
        // black.
        if (color.IsEmpty)
        {
            return string.Empty;
        }

        string R = color.R.ToString("X2");
        string G = color.G.ToString("X2");
        string B = color.B.ToString("X2");
        return R + G + B;
    }

    /// <summary>
    /// Resolves IsBidi with a fixed order of precedence: the paragraph's merged format first, then
    /// the style's own format, then each BaseFormat up the chain. At each level, HasValue(31)
    /// decides whether that level's value counts. The first level with the value set wins. If no
    /// level has it, the result is false.
    /// </summary>
    private bool IsBidiParagraph(IParagraphStyle style, ParagraphFormat mergedFormat)
    {
        if (mergedFormat.HasValue(31))
            return mergedFormat.IsBidi;
        // Without a style, only the merged format can supply the value, so an unset merged format
        // gives false.
        if (style == null)
            return false;
        if (style.ParagraphFormat.HasValue(31))
            return style.ParagraphFormat.IsBidi;

        ParagraphFormat paragraphFormat = style.ParagraphFormat.BaseFormat as ParagraphFormat;
        // The walk stops when BaseFormat is null or is not a ParagraphFormat. In that case the
        // chain ends without an explicit value.
        while (paragraphFormat != null)
        {
            if (paragraphFormat.HasValue(31))
                return paragraphFormat.IsBidi;
            paragraphFormat = paragraphFormat.BaseFormat as ParagraphFormat;
        }
        return false;
    }

    /// <summary>
    /// Returns 0 when the document has no style named "Normal" or when that style's character
    /// format does not have propertyIdentifier set. The identifier only decides whether the value
    /// is read. The value returned is CharacterFormat.FontSize in every case.
    /// </summary>
    private float GetStyleFontSize(Document document, short propertyIdentifier)
    {
       //if Normal style exist, then get the default font from style
       Style normal = document.Styles.FindByName("Normal");
       float fontSize = 0;
       if (normal != null && normal.CharacterFormat.HasValue(propertyIdentifier))
       {
          fontSize = normal.CharacterFormat.FontSize;
       }
        return fontSize;
    }

    /// <summary>
    /// Maps the level's numbering pattern to a marker name. Several patterns share a name: for
    /// example, JapaneseCounting, KoreanCounting and LeadingZero all give "Decimal". Bullet, any
    /// pattern mapped to "None" and any pattern without a case all give "None".
    /// </summary>
    private string GetListNumberFormat(ListLevel level)
    {
        // This initial value is never returned, because every branch of the switch, default
        // included, assigns marker.
        string marker = "";
        ListPatternType patternType = level.PatternType;
        switch (patternType)
        {

               case ListPatternType.LowRoman:
                    marker = "LowerRoman";
                    break;
                case ListPatternType.UpRoman:
                    marker = "UpperRoman";
                    break;
                case ListPatternType.Arabic:
                    marker = "Decimal";
                    break;
                case ListPatternType.LowLetter:
                    marker = "LowerLatin";
                    break;
                case ListPatternType.UpLetter:
                    marker = "UpperLatin";
                    break;
               case ListPatternType.Bullet:
                    marker = "None";
                    break;
                case ListPatternType.Ordinal:
                    marker = "None";
                    break;
                case ListPatternType.OrdinalText:
                    marker = "None";
                    break;
                case ListPatternType.CardinalText:
                    marker = "None";
                    break;
                case ListPatternType.Special:
                    marker = "None";
                    break;
                case ListPatternType.JapaneseCounting:
                    marker = "Decimal";
                    break;
                case ListPatternType.ChineseCounting:
                    marker = "Decimal";
                    break;
                case ListPatternType.ChineseCountingThousand:
                    marker = "LowerLatin";
                    break;
                case ListPatternType.ChineseLegalSimplified:
                    marker = "None";
                    break;
                case ListPatternType.KoreanCounting:   
                    marker = "Decimal";
                    break;
                case ListPatternType.KoreanLegal:
                    marker = "UpperLatin";
                    break;
                case ListPatternType.KoreanDigital:
                    marker = "UpperRoman";
                    break;
                case ListPatternType.KoreanDigital2:
                    marker = "UpperRoman";
                    break;
                case ListPatternType.LeadingZero:
                    marker = "Decimal";
                    break;
                case ListPatternType.TaiwaneseCounting:
                    marker = "None";
                    break;
                case ListPatternType.TaiwaneseCountingThousand:
                    marker = "None";
                    break;
                case ListPatternType.TaiwaneseDigital:
                    marker = "LowerRoman";
                    break;
                case ListPatternType.IdeographTraditional:
                    marker = "None";
                    break;
                case ListPatternType.IdeographZodiac:
                    marker = "None";
                    break;
                case ListPatternType.IdeographZodiacTraditional:
                    marker = "None";
                    break;
                case ListPatternType.IdeographLegalTraditional:
                    marker = "None";
                    break;
                case ListPatternType.DecimalEnclosedCircle:
                    marker = "None";
                    break;
                case ListPatternType.DecimalEnclosedFullstop:
                    marker = "Decimal";
                    break;
                case ListPatternType.DecimalEnclosedCircleChinese:
                    marker = "LowerLatin";
                    break;
                case ListPatternType.JapaneseDigitalTenThousand:
                    marker = "Decimal";
                    break;
                case ListPatternType.JapaneseLegal:
                    marker = "None";
                    break;
                case ListPatternType.AiueoFullWidth:
                    marker = "LowerLatin";
                    break;
                default:
                    marker = "None";
                    break;

        }
        return marker;
    }

    /// <summary>
    /// For inputs 1 through 8, returns the character whose code is one less than the input; for
    /// example, 3 gives the character with code 2. Every other input, including 0, negatives and 9
    /// or more, gives the character with code 8.
    /// </summary>
    private char GetSpecialCharacter(int number)
    {
        switch (number)
        {
            case 1:
                return (char)0;
            case 2:
                return (char)1;
            case 3:
                return (char)2;
            case 4:
                return (char)3;
            case 5:
                return (char)4;
            case 6:
                return (char)5;
            case 7:
                return (char)6;
            case 8:
                return (char)7;
            default:
                return (char)8;
        }
    }
}
