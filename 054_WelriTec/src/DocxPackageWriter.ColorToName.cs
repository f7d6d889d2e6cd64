/*
 * Converts the document model's colors, numbers, list and page-number formats into the text values
 * the package writer puts in its XML, resolves a paragraph's right-to-left flag through style
 * inheritance, and reads the Normal style's font size. Most helpers are pure lookups that depend
 * only on their arguments. GetLargestIndexText also reads the writer's document field. The four
 * Next*Id helpers advance counter fields on the instance, so every call changes shared state and
 * hands out a new number.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocxPackageWriter : IDisposable
{
        /// <summary>
        /// Converts specified color to XML string.
        /// </summary>
        string ColorToName(Color color)
        {
            // The checks run top to bottom and the first match wins, so the order decides the name
            // when a color could match more than one entry. Black and White both map to "auto".
            if (ColorsEqual(color, Color.Black)) return "auto";
            if (ColorsEqual(color, Color.White)) return "auto";
            if (ColorsEqual(color, Color.Cyan)) return "cyan";
            if (ColorsEqual(color, Color.Blue)) return "blue";
            if (ColorsEqual(color, Color.Magenta)) return "magenta";
            if (ColorsEqual(color, Color.DarkGray)) return "darkGray";
            if (ColorsEqual(color, Color.LightGray)) return "lightGray";
            if (ColorsEqual(color, Color.Green)) return "green";
            if (ColorsEqual(color, Color.Red)) return "red";
            if (ColorsEqual(color, Color.Yellow)) return "yellow";
            if (ColorsEqual(color, Color.YellowGreen)) return "yellowGreen";

            if (ColorsEqual(color, Color.DarkBlue)) return "darkBlue";
            if (ColorsEqual(color, Color.DarkCyan)) return "darkCyan";
            if (ColorsEqual(color, Color.DarkGreen)) return "darkGreen";
            if (ColorsEqual(color, Color.DarkMagenta)) return "darkMagenta";
            if (ColorsEqual(color, Color.DarkRed)) return "darkRed";
            // Gold is the color that is written as "darkYellow".
            if (ColorsEqual(color, Color.Gold)) return "darkYellow";

            // Any color that matches no entry, including ones near a listed color, falls through
            // to "none".
            return "none";
        }

        /// <summary>
        /// Converts floating point value to XML value.
        /// </summary>
        public string RoundToIntegerText(float value)
        {
            // Math.Round uses its default midpoint rule, round-half-to-even, so 2.5 gives "2" and
            // 3.5 gives "4". The invariant culture keeps the digits free of locale formatting.
            return ((int)Math.Round(value)).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts specified color to XML string.
        /// </summary>
        string ColorToHex(Color color)
        {
            // An empty Color yields an empty string rather than "000000", so callers can tell "no
            // color" apart from black.
            if (color.IsEmpty)
                return String.Empty;

            // This writes six uppercase hex digits in RRGGBB order and drops alpha. For example,
            // R=255, G=128, B=0 becomes "FF8000".
            return color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
        }

        /// <summary>
        /// Resolves the bidi flag in order of precedence. The paragraph's own format wins, then the
        /// style's format, then each ancestor of the style's format. Property 1560 is the key
        /// checked at every level, and the first level that holds a value decides. If no level
        /// holds it, the result is false.
        /// </summary>
        bool IsBidiParagraphStyle(IParagraphStyle paragraphStyle, ParagraphFormat format)
        {
            if (format.HasValue(1560))
                return format.IsBidi;

            // With no style and no direct value there is nothing to inherit from, so the result is
            // left-to-right.
            if (paragraphStyle == null)
                return false;

            if (paragraphStyle.ParagraphFormat.HasValue(1560))
                return paragraphStyle.ParagraphFormat.IsBidi;

            // The walk follows BaseFormat links and stops when a link is null or is not a
            // ParagraphFormat. In either case the method falls through to false.
            for (ParagraphFormat baseFormat = paragraphStyle.ParagraphFormat.BaseFormat as ParagraphFormat;
                 baseFormat != null;
                 baseFormat = baseFormat.BaseFormat as ParagraphFormat)
            {
                if (baseFormat.HasValue(1560))
                    return baseFormat.IsBidi;
            }

            return false;
        }

        /// <summary>
        /// Try get particular property value from styles
        /// </summary>
        float GetStyleFontSize(Document document, short property)
        {
            Style defaultStyle = document.Styles.FindByName("Normal");
            Style h1Style = document.Styles.FindByName("Heading 1");

            // The result stays 0 when the "Normal" style is missing or its character format holds
            // no value for the given property.
            float result = 0;

            if (defaultStyle != null)
                if (defaultStyle.CharacterFormat.HasValue(property))
                    result = defaultStyle.CharacterFormat.FontSize;

            return result;
        }

        string ListPatternToText(ListPatternType patternType)
        {
            string res;
            // Each supported pattern maps to its numbering-format keyword. Special is written as
            // "chosung" and LeadingZero as "decimalZero".
            switch (patternType)
            {
                case ListPatternType.Arabic:
                    res = "decimal";
                    break;
                case ListPatternType.UpRoman:
                    res = "upperRoman";
                    break;
                case ListPatternType.LowRoman:
                    res = "lowerRoman";
                    break;
                case ListPatternType.UpLetter:
                    res = "upperLetter";
                    break;
                case ListPatternType.LowLetter:
                    res = "lowerLetter";
                    break;
                case ListPatternType.Ordinal:
                    res = "ordinal";
                    break;
                case ListPatternType.CardinalText:
                    res = "cardinalText";
                    break;
                case ListPatternType.OrdinalText:
                    res = "ordinalText";
                    break;
                case ListPatternType.IdeographDigital:
                    res = "ideographDigital";
                    break;
                case ListPatternType.JapaneseCounting:
                    res = "japaneseCounting";
                    break;
                case ListPatternType.Aiueo:
                    res = "aiueo";
                    break;
                case ListPatternType.Iroha:
                    res = "iroha";
                    break;
                case ListPatternType.JapaneseLegal:
                    res = "japaneseLegal";
                    break;
                case ListPatternType.JapaneseDigitalTenThousand:
                    res = "japaneseDigitalTenThousand";
                    break;
                case ListPatternType.DecimalEnclosedCircle:
                    res = "decimalEnclosedCircle";
                    break;
                case ListPatternType.AiueoFullWidth:
                    res = "aiueoFullWidth";
                    break;
                case ListPatternType.IrohaFullWidth:
                    res = "irohaFullWidth";
                    break;
                case ListPatternType.LeadingZero:
                    res = "decimalZero";
                    break;
                case ListPatternType.Bullet:
                    res = "bullet";
                    break;
                case ListPatternType.DecimalEnclosedFullstop:
                    res = "decimalEnclosedFullstop";
                    break;
                case ListPatternType.DecimalEnclosedCircleChinese:
                    res = "decimalEnclosedCircleChinese";
                    break;
                case ListPatternType.IdeographTraditional:
                    res = "ideographTraditional";
                    break;
                case ListPatternType.IdeographZodiac:
                    res = "ideographZodiac";
                    break;
                case ListPatternType.IdeographZodiacTraditional:
                    res = "ideographZodiacTraditional";
                    break;
                case ListPatternType.TaiwaneseCounting:
                    res = "taiwaneseCounting";
                    break;
                case ListPatternType.IdeographLegalTraditional:
                    res = "ideographLegalTraditional";
                    break;
                case ListPatternType.TaiwaneseCountingThousand:
                    res = "taiwaneseCountingThousand";
                    break;
                case ListPatternType.TaiwaneseDigital:
                    res = "taiwaneseDigital";
                    break;
                case ListPatternType.ChineseCounting:
                    res = "chineseCounting";
                    break;
                case ListPatternType.ChineseLegalSimplified:
                    res = "chineseLegalSimplified";
                    break;
                case ListPatternType.ChineseCountingThousand:
                    res = "chineseCountingThousand";
                    break;
                case ListPatternType.KoreanDigital:
                    res = "koreanDigital";
                    break;
                case ListPatternType.KoreanCounting:
                    res = "koreanCounting";
                    break;
                case ListPatternType.KoreanLegal:
                    res = "koreanLegal";
                    break;
                case ListPatternType.KoreanDigital2:
                    res = "koreanDigital2";
                    break;
                case ListPatternType.Hebrew1:
                    res = "hebrew1";
                    break;
                case ListPatternType.Special:
                    res = "chosung";
                    break;
                // These named patterns and any unlisted value all fall into the default branch and
                // are written as "none".
                case ListPatternType.Chicago:
                case ListPatternType.DecimalFullWidth:
                case ListPatternType.DecimalHalfWidth:
                case ListPatternType.IdeographEnclosedCircle:
                case ListPatternType.ArabicAlpha:
                case ListPatternType.Hebrew2:
                case ListPatternType.ArabicAbjad:
                default:
                    res = "none";
                    break;
            }
            return res;
        }

        char IndexToLetter(int index)
        {
            switch (index)
            {
                case 1:
                    return '\0';
                case 2:
                    return '\u0001';
                case 3:
                    return '\u0002';
                case 4:
                    return '\u0003';
                case 5:
                    return '\u0004';
                case 6:
                    return '\u0005';
                case 7:
                    return '\u0006';
                case 8:
                    return '\u0007';
                default:
                    return '\u0008';
            }
        }

        string GetLargestIndexText()
        {
            // Without a document there is no version to compare, so the fixed text "arabic" is
            // returned instead of a number.
            if (document != null)
            {
                int svr; int sx;
                svr = document.Settings.GetCompatibilityMode();
                sx = document.GetWordVersion();
                // Returns the larger of the compatibility mode and the Word version as invariant
                // text. For example, 14 and 15 give "15". When the two are equal, the
                // compatibility mode is returned, which is the same number.
                if (svr < sx)
                {
                    return sx.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    return svr.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            else
                return "arabic";
        }

        string ReplaceSymbols(string text)
        {
            string s;
            // The replacements run in sequence on the running result, so each one sees the output
            // of the ones before it. A later pattern could therefore match a character produced by
            // an earlier one.
            s = text;
            s = s.Replace("m", "\u25a1");
            s = s.Replace("n", "\u25a0");
            s = s.Replace("", "\u25b6");
            s = s.Replace("L", "\u25bc");
            s = s.Replace("", "\ufb00");
            s = s.Replace("", "\u2022");
            s = s.Replace("", "\u25c6");
            s = s.Replace("", "\u2666");
            s = s.Replace("", "\u25d7");
            return s;
        }

        string PageNumberStyleToText(PageNumberStyle style)
        {
            // Only the four Roman and letter styles have their own keywords. Every other style,
            // including any value added later, is written as "decimal".
            switch (style)
            {
                case PageNumberStyle.RomanUpper:
                    return "upperRoman";
                case PageNumberStyle.RomanLower:
                    return "lowerRoman";
                case PageNumberStyle.LetterUpper:
                    return "upperLetter";
                case PageNumberStyle.LetterLower:
                    return "lowerLetter";
                default:
                    return "decimal";
            }
        }

        int NextBookmarkId()
        {
            // Pre-increment means the returned id is one more than the field's value before the
            // call, and the field keeps that new value. Bookmark ids come from idCounter.
            return ++idCounter;
        }

        int NextListId()
        {
            // List ids come from the relationshipIndex field, so anything else that advances that
            // field shares this sequence.
            return ++relationshipIndex;
        }

        int NextTableId()
        {
            // Table ids come from tableCounter, one higher on each call.
            return ++tableCounter;
        }

        int NextSectionId()
        {
            // Section ids come from the nextListId field, so they share that counter with any
            // other code that advances it.
            return ++nextListId;
        }
}
