/*
 * Converts lengths, angles, percentages, border widths and colors between the numeric forms the
 * document model stores and their text forms, and cuts keyword- or quote-delimited pieces out of
 * instruction strings. Length strings share one pipeline: HasMeasureUnit gates the input,
 * GetNumericPart and GetUnitSuffix split it at its last two characters, and a suffix test picks
 * the conversion. Several methods come in inverse pairs, such as ToCurveValue and ToCurveInverse,
 * ComputeBorderStyleSpacing and ComputeBorderStyleWidth, and the Format and Parse percent methods,
 * so a change to one side has to be mirrored in the other. The static scale is the state shared
 * between calls: SetZoomRatio or the Scale setter writes it and ApplyScale reads it, for every
 * caller in the process.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;

internal class DocumentFormatHelper
{
    /// <summary>
    /// Matches the 3 decimal places that the centimeter conversions below pass to Math.Round as a
    /// literal.
    /// </summary>
    private const int CentimeterPrecision = 3;

    /// <summary>
    /// Matches the 4 decimal places that the inch conversions below pass to Math.Round as a
    /// literal.
    /// </summary>
    private const int InchPrecision = 4;

    /// <summary>
    /// PointsToTwips multiplies by this same factor, so 12 points become 240 twips.
    /// </summary>
    private const double TwipsPerPoint = 20.0;

    /// <summary>
    /// Equals 1 / TwipsPerPoint; ScaleHundredths multiplies by it, so 40 becomes 2.0.
    /// </summary>
    public const double HundredthsFactor = 0.05;

    internal const double PointsPerInch = 72.0;

    internal const double CentimetersPerInch = 2.54;

    /// <summary>
    /// Equals 2.54 / 72; ParseLengthToCentimeters uses the literal, so 72 points give 2.54 cm.
    /// </summary>
    private const double CentimetersPerPoint = 0.035277777777777776;

    /// <summary>
    /// Equals PointsPerInch × TwipsPerPoint (72 × 20); the inch and centimeter conversions divide
    /// or multiply by the literal 1440.
    /// </summary>
    private const double TwipsPerInch = 1440.0;

    internal const double ZeroValue = 0.0;

    internal const int LastSymbolIndex = 31;

    internal const char InvisibleSeparator = '\u2061';

    /// <summary>
    /// IsSizeInRange compares against the literal 500000 rather than this constant, so both need to
    /// change together.
    /// </summary>
    internal const int MaxDimensionLimit = 500000;

    /// <summary>
    /// Because the array is empty, IndexOfAny in IsValidReference finds nothing, and validity
    /// depends on Utilities2.HasText alone.
    /// </summary>
    private static readonly char[] ForbiddenChars = new char[0];

    /// <summary>
    /// Captures a run of characters that are neither digits nor the three listed marks, provided it
    /// directly follows a digit or one of those marks.
    /// </summary>
    private static readonly Regex LeadingCharRegex = new Regex("(?<=\\d|№|Ұ|●)([^\\d№Ұ●]+)");

    /// <summary>
    /// Matches a run of digits, optionally surrounded by single spaces, that follows a digit, sign
    /// or one of the listed marks and is followed by a marker, whitespace, a sign or the end of the
    /// string; EncodeLeadingCharacter rewrites each match.
    /// </summary>
    private static readonly Regex SymbolRegex = new Regex("(?<=\\d|\\+|\\-|№|®|(| №|№ *|?| ?)(-|\\+)?)(?<=№|®|\\d| ) ?\\d+ ?(?=●|Ұ|\\s|$|№|A|-|\\+|¹)");

    /// <summary>
    /// Matches an optional sign and space, an optional numero sign, then digits with an optional
    /// dot or comma; ReplaceUnderscoreCodes turns each match into one character.
    /// </summary>
    private static readonly Regex UnderscoreCodeRegex = new Regex("[-+]? ?№?\\d*\\.?,?\\d+,?");

    /// <summary>
    /// Stripped from the front of a relative reference in ResolveDisplayValue before it is resolved
    /// against the base.
    /// </summary>
    private static readonly char[] PathSeparators = new char[2]
    {
        '\\',
        '/'
    };

    /// <summary>
    /// Process-wide zoom factor, 1.0 until SetZoomRatio or the Scale setter changes it; ApplyScale
    /// reads it for every caller.
    /// </summary>
    private static double scale = 1.0;

    /// <summary>
    /// Approximately 180 / π; ParseRegexDegrees multiplies the absolute captured value by it.
    /// </summary>
    private static float radiansToDegrees = 57.2958f;

    /// <summary>
    /// The setter accepts any value, including zero or negative, with no check; ApplyScale then
    /// multiplies by whatever is stored.
    /// </summary>
    public static double Scale
    {
        get
        {
            return scale;
        }
        set
        {
            scale = value;
        }
    }

    /// <summary>
    /// Returns true for the two field types FieldIndex and FieldTOC; every other type gives false.
    /// </summary>
    internal static bool IsIndexOrTocField(Field A_0)
    {
        if (A_0.Type != FieldType.FieldIndex)
        {
            return A_0.Type == FieldType.FieldTOC;
        }
        return true;
    }

    /// <summary>
    /// Calls A_0.ᜭ() once for each comparison and returns true when the result equals any of seven
    /// fixed strings, the last of which is the same character as InvisibleSeparator.
    /// </summary>
    internal static bool MatchesBookmarkStart(AttributeReader A_0)
    {
        if (A_0.ᜭ() == "\u2062" || A_0.ᜭ() == "\u2063" || A_0.ᜭ() == "\u2064" || A_0.ᜭ() == "?1" || A_0.ᜭ() == "?2" || A_0.ᜭ() == "?3")
        {
            return true;
        }
        return A_0.ᜭ() == "\u2061";
    }

    /// <summary>
    /// Multiplies by the shared scale and truncates toward zero: 150 with scale 2.5 gives 375, and
    /// 3 with scale 0.5 gives 1.
    /// </summary>
    internal static int ApplyScale(int A_0)
    {
        return (int)((double)A_0 * Scale);
    }

    /// <summary>
    /// Uses the smaller of the two values as the divisor. The division is done in integers before
    /// the result is stored, so 300 and 400 give 1000000 / 300 = 3333 exactly, not 3333.33. A zero
    /// minimum resets scale to 1.0 instead of dividing by zero.
    /// </summary>
    internal static void SetZoomRatio(int A_0, int A_1)
    {
        int num = ((A_0 < A_1) ? A_0 : A_1);
        if (num != 0)
        {
            scale = 1000000 / num;
        }
        else
        {
            scale = 1.0;
        }
    }

    /// <summary>
    /// Both sides must be positive; beyond that, one side below 500000 is enough. For example,
    /// 600000 × 100 passes, while 600000 × 600000 fails.
    /// </summary>
    internal static bool IsSizeInRange(int A_0, int A_1)
    {
        if (A_0 <= 0 || A_1 <= 0)
        {
            return false;
        }
        if (A_0 < 500000)
        {
            return true;
        }
        return A_1 < 500000;
    }

    /// <summary>
    /// Converts the fixed-point value to a double, adds 180 when the raw integer is negative, wraps
    /// with % 360 and scales by 10 before handing it to sprẩ.ᜀ. A value of 370 becomes 10, then
    /// 100; C# % keeps the sign of the dividend.
    /// </summary>
    internal static string FormatRotation(int A_0)
    {
        double d = UnitConverter.FixedPointToDouble(A_0) + ((A_0 >= 0) ? 0 : 180);
        return sprẩ.ᜀ(d % 360.0 * 10.0);
    }

    internal static string FormatInches(int A_0)
    {
        return sprẩ.ᜀ(UnitConverter.FixedPointToDouble(A_0));
    }

    /// <summary>
    /// Sends the text through sprẩ.ᜐ, then DoubleToFixedPoint packs the double into the fixed-point
    /// integer the model stores.
    /// </summary>
    internal static int ParseTwipsValue(string A_0)
    {
        return UnitConverter.DoubleToFixedPoint(sprẩ.ᜐ(A_0));
    }

    /// <summary>
    /// The suffixes are tested in order: degree sign, then "rad", then a third suffix, and
    /// otherwise the whole string is handed to ParseTwipsValue. The degree branch scales its number
    /// by 0.9; the radian branch multiplies by 180 / π, so a value near 3.14159 becomes about 180
    /// before packing.
    /// </summary>
    internal static int ParseAngleValue(string A_0)
    {
        if (A_0.EndsWith("°"))
        {
            return UnitConverter.DoubleToFixedPoint(sprẩ.ᜐ(A_0.Replace("°", "")) * 0.9);
        }
        if (A_0.EndsWith("rad"))
        {
            return UnitConverter.DoubleToFixedPoint(sprẩ.ᜐ(A_0.Replace("rad", "")) * 180.0 / Math.PI);
        }
        if (A_0.EndsWith("?1"))
        {
            return ParseTwipsValue(A_0.Replace("?2", ""));
        }
        return ParseTwipsValue(A_0);
    }

    /// <summary>
    /// For the Multiple rule, the value is scaled by 100, truncated to int, run through
    /// PointsToPicas, rounded and suffixed with "%". Every other rule formats the value as points
    /// converted to inches, so 36 becomes 0.5.
    /// </summary>
    internal static string FormatLineSpacing(float A_0, LineSpacingRule A_1)
    {
        if (A_1 == LineSpacingRule.Multiple)
        {
            return string.Format("{0}%", sprẩ.ᜃ(Math.Round(UnitConverter.PointsToPicas((int)(A_0 * 100f)))));
        }
        return FormatPointsAsInches(A_0);
    }

    /// <summary>
    /// Takes the text after the first occurrence of A_1, up to the next double quote or the end,
    /// trimmed of spaces. For A_0 = x name=abc" y and A_1 = name=, the result is abc. Empty when
    /// A_0 has no text or A_1 is absent.
    /// </summary>
    internal static string ExtractBetween(string A_0, string A_1)
    {
        if (!Utilities2.HasText(A_0))
        {
            return "";
        }
        int num = A_0.IndexOf(A_1);
        if (num == -1)
        {
            return "";
        }
        num = A_0.IndexOf(A_1) + A_1.Length;
        int num2 = A_0.IndexOf("\"", num);
        if (num2 == -1)
        {
            num2 = A_0.Length;
        }
        return A_0.Substring(num, num2 - num).Trim(' ');
    }

    /// <summary>
    /// Skips the first double quote plus the two characters after it (num + 3), trims, then cuts at
    /// the next quote or the end. Substring throws when fewer than two characters follow that
    /// quote.
    /// </summary>
    internal static string ExtractLeadingValue(string A_0)
    {
        if (!Utilities2.HasText(A_0))
        {
            return "";
        }
        int num = A_0.IndexOf("\"");
        if (num == -1)
        {
            return "";
        }
        A_0 = A_0.Substring(num + 3).Trim(' ');
        int num2 = A_0.IndexOf("\"");
        if (num2 == -1)
        {
            num2 = A_0.Length;
        }
        return A_0.Substring(0, num2).Trim(' ');
    }

    /// <summary>
    /// Skips 11 characters from the start of the 8-character keyword, so the three characters after
    /// "toplevel" are dropped too. "toplevel = abc" yields abc, or the text up to the next
    /// "toplevel".
    /// </summary>
    internal static string ExtractAfterKeyword(string A_0)
    {
        if (!Utilities2.HasText(A_0))
        {
            return "";
        }
        int num = A_0.IndexOf("toplevel");
        if (num == -1)
        {
            return "";
        }
        A_0 = A_0.Substring(num + 11);
        int num2 = A_0.IndexOf("toplevel");
        if (num2 == -1)
        {
            num2 = A_0.Length;
        }
        return A_0.Substring(0, num2).Trim(' ');
    }

    /// <summary>
    /// Skips four characters from the start of the first "instr", then takes text up to a later
    /// "instr" or the end.
    /// </summary>
    internal static string ExtractQuotedValue(string A_0)
    {
        if (!Utilities2.HasText(A_0))
        {
            return "";
        }
        int num = A_0.IndexOf("instr");
        if (num == -1)
        {
            return "";
        }
        A_0 = A_0.Substring(num + 4).Trim(' ');
        int num2 = A_0.IndexOf("instr");
        if (num2 == -1)
        {
            num2 = A_0.IndexOf("instr");
        }
        if (num2 == -1)
        {
            num2 = A_0.Length;
        }
        // Trims spaces first, then any surrounding double quotes, so a value written as " \"x\" "
        // comes back as x.
        return A_0.Substring(0, num2).Trim(' ').Trim('"');
    }

    /// <summary>
    /// After the marker A_1, the section starts one character past the first character of the next
    /// "instr", or of the next "toplevel" when no "instr" follows. It ends at the next "instr",
    /// "toplevel" or the end of the string. The result is returned untrimmed, and is empty if the
    /// marker or both keywords are absent.
    /// </summary>
    internal static string ExtractSection(string A_0, string A_1)
    {
        if (!Utilities2.HasText(A_0))
        {
            return "";
        }
        int num = A_0.IndexOf(A_1);
        if (num == -1)
        {
            return "";
        }
        num += A_1.Length;
        if (A_0.IndexOf("instr", num) == -1)
        {
            num = A_0.IndexOf("toplevel", num);
        }
        else
        {
            num = A_0.IndexOf("instr", num);
        }
        if (num == -1)
        {
            return "";
        }
        num++;
        int num2 = A_0.IndexOf("instr", num);
        if (num2 == -1)
        {
            num2 = A_0.IndexOf("toplevel", num);
        }
        if (num2 == -1)
        {
            num2 = A_0.Length;
        }
        return A_0.Substring(num, num2 - num);
    }

    /// <summary>
    /// Returns null unless "borders" occurs somewhere. Otherwise the first keyword found, in the
    /// priority order shd, foreground, tdho, tdvo, wins even if another also appears; null when
    /// none of the four occurs.
    /// </summary>
    internal static string DetectSwitchKeyword(string A_0)
    {
        if (A_0.IndexOf("borders") == -1)
        {
            return null;
        }
        if (A_0.IndexOf("shd") != -1)
        {
            return "shd";
        }
        if (A_0.IndexOf("foreground") != -1)
        {
            return "foreground";
        }
        if (A_0.IndexOf("tdho") != -1)
        {
            return "tdho";
        }
        if (A_0.IndexOf("tdvo") != -1)
        {
            return "tdvo";
        }
        return null;
    }

    /// <summary>
    /// Matches the whole string exactly, so "author " with a trailing space falls to the default
    /// and yields null.
    /// </summary>
    internal static string DetectFirstKeyword(string A_0)
    {
        switch (A_0)
        {
            case "author":
                return "\\s";
            case "p":
                return "\\l";
            case "\"":
                return "\",";
            case "*MERGEFORMAT":
                return "\\*";
            default:
                return null;
        }
    }

    /// <summary>
    /// Any occurrence of "left" wins; every other input, including an empty string, yields "right".
    /// </summary>
    internal static string NormalizeKeyword(string A_0)
    {
        if (A_0.IndexOf("left") != -1)
        {
            return "left";
        }
        return "right";
    }

    /// <summary>
    /// Exact-match lookup over 32 keys; two different keys both map to PAGE, and an unknown key
    /// yields an empty string rather than null.
    /// </summary>
    internal static string LookupNamedSymbol(string A_0)
    {
        switch (A_0)
        {
            case "?1":
                return "AUTHOR";
            case "?2":
                return "COMMENTS";
            case "?3":
                return "DATE";
            case "?4":
                return "EDITTIME";
            case "?5":
                return "FILENAME";
            case "?6":
                return "FILESIZE";
            case "?7":
                return "KEYWORDS";
            case "?8":
                return "LASTSAVEDBY";
            case "?9":
                return "NUMCHARS";
            case "?10":
                return "NUMPAGES";
            case "?11":
                return "NUMWORDS";
            case "?12":
                return "PAGE";
            case "?13":
                return "PAGEREF";
            case "?14":
                return "PRINTDATE";
            case "?15":
                return "REVNUM";
            case "?16":
                return "SAVEDATE";
            case "?17":
                return "SUBJECT";
            case "?18":
                return "TEMPLATE";
            case "?19":
                return "TIME";
            case "?20":
                return "TITLE";
            case "?21":
                return "TOC";
            case "?22":
                return "SECTIONPAGES";
            case "?23":
                return "SECTION";
            case "?24":
                return "INCLUDEPICTURE";
            case "?25":
                return "INCLUDETEXT";
            case "?26":
                return "PAGE";
            case "?27":
                return "HYPERLINK";
            case "?28":
                return "MERGEFIELD";
            case "?29":
                return "LISTNUM";
            case "?30":
                return "EQ";
            case "?31":
                return "SYMBOL";
            case "?32":
                return "USERNAME";
            default:
                return "";
        }
    }

    /// <summary>
    /// The inputs "30" and "29" both give the same value wrapped in double quotes; every other
    /// input gives an empty string, never null.
    /// </summary>
    internal static string FormatWithValue(string A_0)
    {
        string value;
        switch (A_0)
        {
            case "30":
            case "29":
                value = "-0x___-";
                break;
            default:
                value = null;
                break;
        }
        if (value == null)
        {
            return "";
        }
        return string.Format("\"{0}\"", value);
    }

    /// <summary>
    /// Finds "date", then the next "0x0000" after it, and starts one character past that marker's
    /// first character. The substring runs to the following "0x0000"; null is returned when "date"
    /// or the closing marker is missing.
    /// </summary>
    internal static string ExtractBetweenMarkers(string A_0)
    {
        int num = A_0.IndexOf("date");
        if (num == -1)
        {
            return null;
        }
        num = A_0.IndexOf("0x0000", num) + 1;
        if (num == -1)
        {
            return null;
        }
        int num2 = A_0.IndexOf("0x0000", num);
        if (num2 == -1)
        {
            return null;
        }
        return A_0.Substring(num, num2 - num);
    }

    /// <summary>
    /// Piecewise mapping: values in [0, 1] are halved (0.8 gives 0.4), and larger values map to (x
    /// − 0.5) / x (2 gives 0.75). Negative input throws.
    /// </summary>
    internal static double ToCurveInverse(double A_0)
    {
        if (A_0 < 0.0)
        {
            throw new ArgumentOutOfRangeException("percent");
        }
        if (A_0 <= 1.0)
        {
            return A_0 / 2.0;
        }
        return (A_0 - 0.5) / A_0;
    }

    /// <summary>
    /// Inverse of ToCurveInverse on [0, 1]: up to 0.5 it doubles (0.4 gives 0.8), and between 0.5
    /// and 1 it returns 0.5 / (1 − x) (0.75 gives 2, which ToCurveInverse maps back to 0.75).
    /// Exactly 1 gives double.MaxValue; input outside [0, 1] throws.
    /// </summary>
    internal static double ToCurveValue(double A_0)
    {
        if (A_0 > 1.0)
        {
            throw new ArgumentOutOfRangeException("percent");
        }
        if (A_0 < 0.0)
        {
            throw new ArgumentOutOfRangeException("percent");
        }
        if (A_0 <= 0.5)
        {
            return A_0 * 2.0;
        }
        if (A_0 < 1.0)
        {
            return 0.5 / (1.0 - A_0);
        }
        return double.MaxValue;
    }

    /// <summary>
    /// Passes the fixed-point value through ToCurveInverse, then recentres it with (x − 0.5) × 2
    /// before formatting. A value of 2 becomes 0.75, then 0.5, then "50%"; a value of 1 gives "0%".
    /// </summary>
    internal static string FormatCurvePercent(int A_0)
    {
        double a_ = ToCurveInverse(UnitConverter.FixedPointToDouble(A_0));
        return FormatPercentValue((a_ - 0.5) * 2.0);
    }

    /// <summary>
    /// Reverses FormatCurvePercent: a 50 percent value becomes 0.5, then 0.25 + 0.5 = 0.75, then 2
    /// through ToCurveValue. Percentages outside −100 to 100 push the argument out of [0, 1], and
    /// ToCurveValue throws.
    /// </summary>
    internal static int ParseCurveTwips(string A_0)
    {
        return UnitConverter.DoubleToFixedPoint(ToCurveValue(ParsePercentFraction(A_0) / 2.0 + 0.5));
    }

    /// <summary>
    /// Doubles the raw integer before conversion, the inverse of ParseHalfTwips, which halves the
    /// fraction: 50 percent is stored as 0.25 and formatted back as 50%.
    /// </summary>
    internal static string FormatDoubledTwipsPercent(int A_0)
    {
        return FormatPercentValue(UnitConverter.FixedPointToDouble(A_0 * 2));
    }

    internal static int ParseHalfTwips(string A_0)
    {
        return UnitConverter.DoubleToFixedPoint(ParsePercentFraction(A_0) / 2.0);
    }

    internal static string FormatTwipsAsPercent(int A_0)
    {
        return FormatPercentValue(UnitConverter.FixedPointToDouble(A_0));
    }

    internal static int ParsePercentTwips(string A_0)
    {
        return UnitConverter.DoubleToFixedPoint(ParsePercentFraction(A_0));
    }

    /// <summary>
    /// Rounds to a whole percent with Math.Round's default to-even rule, so 0.125 gives 12.5, which
    /// rounds to 12, and the result is "12%".
    /// </summary>
    private static string FormatPercentValue(double A_0)
    {
        return sprẩ.ᜃ(Math.Round(A_0 * 100.0)) + "%";
    }

    /// <summary>
    /// Removes every "%" in the string, not only a trailing one, then divides by 100, so a value of
    /// 25 gives 0.25.
    /// </summary>
    private static double ParsePercentFraction(string A_0)
    {
        return sprẩ.ᜐ(A_0.Replace("%", "")) / 100.0;
    }

    internal static string FormatAdjustedTwips(int A_0, double A_1)
    {
        return FormatRoundedValue3(SubtractPointsFromTwips(A_0, A_1));
    }

    /// <summary>
    /// Each side is rounded to 3 places before subtracting: 1440 twips and 72 points both give 2.54
    /// cm, so the result is 0.
    /// </summary>
    private static double SubtractPointsFromTwips(int A_0, double A_1)
    {
        return TwipsToCentimeters(A_0) - PointsToCentimeters(A_1);
    }

    /// <summary>
    /// The product is computed before dividing, so 2.54 cm gives 1440 × 2.54 / 2.54 = 1440 before
    /// sprἎ.ᜂ produces the int.
    /// </summary>
    internal static int CentimetersToTwips(double A_0)
    {
        return sprἎ.ᜂ(A_0 * 1440.0 / 2.54);
    }

    private static int InchesToTwips(double A_0)
    {
        return sprἎ.ᜂ(A_0 * 1440.0);
    }

    /// <summary>
    /// A_0 must be convertible by Convert.ToSingle. It is treated as twips, converted to inches at
    /// 4 places and multiplied by 20, so 1440 gives 20.
    /// </summary>
    internal static string FormatObjectPercent(object A_0)
    {
        return FormatRoundedValue4(TwipsToInches(Convert.ToSingle(A_0)) * 20.0);
    }

    /// <summary>
    /// Input without one of the four recognised suffixes yields 0. The first three suffixes go
    /// through InchesToTwips, PointsToTwipsRounded and CentimetersToTwips. The fourth falls through
    /// to the last line, which divides by 10 before the centimeter conversion, so 25 becomes 2.5
    /// cm, about 1417.3 before sprἎ.ᜂ.
    /// </summary>
    internal static int ParseLengthToTwips(string A_0)
    {
        if (!HasMeasureUnit(A_0))
        {
            return 0;
        }
        double num = GetNumericPart(A_0);
        string unitSuffix = GetUnitSuffix(A_0);
        if (unitSuffix == "?1")
        {
            return InchesToTwips(num);
        }
        if (unitSuffix == "?2")
        {
            return UnitConverter.PointsToTwipsRounded(num);
        }
        if (unitSuffix == "?3")
        {
            return CentimetersToTwips(num);
        }
        return CentimetersToTwips(num / 10.0);
    }

    /// <summary>
    /// Same suffix dispatch with a centimeter result: the first suffix multiplies by 2.54, the
    /// second by CentimetersPerPoint (72 gives 2.54), the third returns the number as is, and the
    /// fourth divides by 10.
    /// </summary>
    internal static double ParseLengthToCentimeters(string A_0)
    {
        if (!HasMeasureUnit(A_0))
        {
            return 0.0;
        }
        double num = GetNumericPart(A_0);
        string unitSuffix = GetUnitSuffix(A_0);
        if (unitSuffix == "?1")
        {
            return num * 2.54;
        }
        if (unitSuffix == "?2")
        {
            return num * 0.035277777777777776;
        }
        if (unitSuffix == "?3")
        {
            return num;
        }
        return num / 10.0;
    }

    /// <summary>
    /// Accepts exactly four endings. Every accepted ending is two characters, which GetUnitSuffix
    /// and GetNumericPart rely on when they cut at Length − 2.
    /// </summary>
    internal static bool HasMeasureUnit(string A_0)
    {
        if (A_0.EndsWith("?1") || A_0.EndsWith("?2") || A_0.EndsWith("?3"))
        {
            return true;
        }
        return A_0.EndsWith("?4");
    }

    /// <summary>
    /// Throws ArgumentOutOfRangeException for strings shorter than two characters, so callers check
    /// HasMeasureUnit first.
    /// </summary>
    internal static string GetUnitSuffix(string A_0)
    {
        return A_0.Substring(A_0.Length - 2, 2);
    }

    /// <summary>
    /// Hands everything except the two-character suffix to sprẩ.ᜐ.
    /// </summary>
    internal static double GetNumericPart(string A_0)
    {
        return sprẩ.ᜐ(A_0.Substring(0, A_0.Length - 2));
    }

    /// <summary>
    /// Point result: the first suffix uses InchesToPoints, the second MillimetersToPoints, the
    /// third returns the number unchanged, and the fourth goes through CentimetersToPoints without
    /// dividing by 10.
    /// </summary>
    internal static double ParseLengthToPoints(string A_0)
    {
        if (!HasMeasureUnit(A_0))
        {
            return 0.0;
        }
        double num = GetNumericPart(A_0);
        string unitSuffix = GetUnitSuffix(A_0);
        if (unitSuffix == "?1")
        {
            return UnitConverter.InchesToPoints(num);
        }
        if (unitSuffix == "?2")
        {
            return UnitConverter.MillimetersToPoints(num);
        }
        if (unitSuffix == "?3")
        {
            return num;
        }
        return CentimetersToPoints(num);
    }

    /// <summary>
    /// Points are divided by 72 and rounded to 4 places, then rounded again to 4 places when
    /// formatted, so 36 points become 0.5.
    /// </summary>
    internal static string FormatPointsAsInches(double A_0)
    {
        return FormatRoundedValue4(RoundPointsToInches(A_0));
    }

    /// <summary>
    /// Rounds to 3 places: 72 points give 2.54, and 1 point gives 0.035.
    /// </summary>
    internal static double PointsToCentimeters(double A_0)
    {
        return Math.Round(A_0 * 2.54 / 72.0, 3);
    }

    internal static double RoundPointsToInches(double A_0)
    {
        return Math.Round(A_0 / 72.0, 4);
    }

    /// <summary>
    /// 567 twips give 567 × 2.54 / 1440 = 1.000125, which rounds to 1.0.
    /// </summary>
    internal static double TwipsToCentimeters(int A_0)
    {
        return Math.Round(A_0 * 2.54 / 1440.0, 3);
    }

    /// <summary>
    /// Same computation as TwipsToCentimeters, taking a float so fractional twips keep their
    /// fraction until rounding.
    /// </summary>
    internal static double SingleTwipsToCentimeters(float A_0)
    {
        return Math.Round(A_0 * 2.54 / 1440.0, 3);
    }

    /// <summary>
    /// Rounds to 4 places: 1440 gives 1.0, and 100 gives 0.0694.
    /// </summary>
    internal static double TwipsToInches(float A_0)
    {
        return Math.Round(A_0 / 1440.0, 4);
    }

    /// <summary>
    /// Unlike the other converters here, this one does not round: 2.54 gives exactly 72, and 1
    /// gives 28.3464...
    /// </summary>
    internal static double CentimetersToPoints(double A_0)
    {
        return A_0 * 72.0 / 2.54;
    }

    internal static int PointsToTwips(double A_0)
    {
        return sprἎ.ᜂ(A_0 * 20.0);
    }

    /// <summary>
    /// Scales by 0.05, so 40 becomes 2.0 and 1 becomes 0.05.
    /// </summary>
    internal static double ScaleHundredths(int A_0)
    {
        return A_0 * 0.05;
    }

    /// <summary>
    /// Converts centimeters to integer twips first, then passes that integer to TwipsToEmusRounded,
    /// so the first conversion's result is what gets scaled.
    /// </summary>
    internal static int CentimetersToTwipsValue(double A_0)
    {
        return UnitConverter.TwipsToEmusRounded(CentimetersToTwips(A_0));
    }

    /// <summary>
    /// Any string IsNumericString accepts gives the same fixed result, PicasToPoints(1.0) converted
    /// with PointsToTwipsRounded. Strings with the checked suffix are divided by 100 and treated as
    /// picas; everything else goes to ParseLengthToTwips.
    /// </summary>
    internal static int ParseMeasurementToInt(string A_0)
    {
        if (IsNumericString(A_0))
        {
            return UnitConverter.PointsToTwipsRounded(UnitConverter.PicasToPoints(1.0));
        }
        if (!A_0.EndsWith("?1"))
        {
            return ParseLengthToTwips(A_0);
        }
        return UnitConverter.PointsToTwipsRounded(UnitConverter.PicasToPoints(sprẩ.ᜐ(A_0.Replace("?2", "")) / 100.0));
    }

    /// <summary>
    /// Rounds to 3 decimal places before sprẩ.ᜃ formats the value.
    /// </summary>
    internal static string FormatRoundedValue3(double A_0)
    {
        return string.Format("", sprẩ.ᜃ(Math.Round(A_0, 3)));
    }

    /// <summary>
    /// Rounds to 4 decimal places before sprẩ.ᜃ formats the value.
    /// </summary>
    internal static string FormatRoundedValue4(double A_0)
    {
        return string.Format("", sprẩ.ᜃ(Math.Round(A_0, 4)));
    }

    /// <summary>
    /// Reuses ParseLengthToPoints, so input without a recognised suffix gives 0 points before
    /// PointsToEmusRounded.
    /// </summary>
    internal static int ParseLengthToTwipsValue(string A_0)
    {
        return UnitConverter.PointsToEmusRounded(ParseLengthToPoints(A_0));
    }

    /// <summary>
    /// Converts with EmusToPoints, then formats the points as inches to 4 places.
    /// </summary>
    internal static string FormatLengthFromTwips(int A_0)
    {
        return FormatPointsAsInches(UnitConverter.EmusToPoints(A_0));
    }

    /// <summary>
    /// The result is the distance, minus the distance minus the border space, minus the line width,
    /// all in centimeters. With A_0 = 1440, Space 36 and LineWidth 1, that is 2.54 − 1.27 − 0.035 =
    /// 1.235. A null border leaves the full distance.
    /// </summary>
    internal static string ComputeBorderInset(int A_0, Border A_1)
    {
        double num = TwipsToCentimeters(A_0);
        double num2 = 0.0;
        double num3 = 0.0;
        if (A_1 != null)
        {
            num2 = SubtractPointsFromTwips(A_0, A_1.Space);
            num3 = PointsToCentimeters(A_1.LineWidth);
        }
        return FormatRoundedValue3(num - num2 - num3);
    }

    /// <summary>
    /// Only a non-null border whose type is neither None nor Cleared is described, with an empty
    /// color replaced by black. Otherwise A_1 chooses between null (true) and an empty string
    /// (false).
    /// </summary>
    internal static string FormatBorderDescription(Border A_0, bool A_1)
    {
        if (A_0 != null && A_0.BorderType != BorderStyle.None && A_0.BorderType != BorderStyle.Cleared)
        {
            Color color = A_0.Color;
            if (color.IsEmpty)
            {
                color = Color.Black;
            }
            string text = FormatColor(color);
            return string.Format("", FormatPointsAsInches(A_0.LineWidth), EnumConverter2.ᜀ(A_0.BorderType), text);
        }
        if (A_1)
        {
            return null;
        }
        return "";
    }

    /// <summary>
    /// Multiplies the base width by a style-specific factor: Double times 3, so 4 gives 12; Triple
    /// times 5; the small-gap pairs times 2.5. Styles not listed, including single and dashed
    /// lines, keep the base width.
    /// </summary>
    internal static double ComputeBorderStyleSpacing(BorderStyle A_0, int A_1)
    {
        double num = A_1;
        double result;
        switch (A_0)
        {
            case BorderStyle.Double:
                result = num * 3.0;
                break;
            case (BorderStyle)4:
            case BorderStyle.Hairline:
            case BorderStyle.Dot:
            case BorderStyle.DashLargeGap:
            case BorderStyle.DotDash:
            case BorderStyle.DotDotDash:
                result = num;
                break;
            case BorderStyle.Triple:
                result = num * 5.0;
                break;
            case BorderStyle.ThinThickSmallGap:
            case BorderStyle.ThickThinSmallGap:
                result = num * 2.5;
                break;
            case BorderStyle.ThinThickThinSmallGap:
                result = num * 1.5;
                break;
            case BorderStyle.ThinThickMediumGap:
            case BorderStyle.ThickThinMediumGap:
                result = num * 2.0;
                break;
            case BorderStyle.ThinThickThinMediumGap:
                result = num * 3.0;
                break;
            case BorderStyle.ThinThickLargeGap:
            case BorderStyle.ThickThinLargeGap:
                result = num * 3.25;
                break;
            case BorderStyle.ThinThickThinLargeGap:
                result = num * 3.0;
                break;
            case BorderStyle.Wave:
                result = num * 3.0;
                break;
            case BorderStyle.DoubleWave:
                result = num * 5.0;
                break;
            case BorderStyle.DashSmallGap:
            case BorderStyle.DashDotStroker:
                result = num;
                break;
            case BorderStyle.Emboss3D:
            case BorderStyle.Engrave3D:
                result = num * 1.5;
                break;
            default:
                result = num;
                break;
        }
        return result;
    }

    /// <summary>
    /// Divides by the same factors ComputeBorderStyleSpacing multiplies by, then converts to
    /// eighths, so Triple with 10 gives 2, which becomes 16. Any change to a factor has to be made
    /// in both tables.
    /// </summary>
    internal static int ComputeBorderStyleWidth(BorderStyle A_0, double A_1)
    {
        double result;
        switch (A_0)
        {
            case BorderStyle.Double:
                result = A_1 / 3.0;
                break;
            case (BorderStyle)4:
            case BorderStyle.Hairline:
            case BorderStyle.Dot:
            case BorderStyle.DashLargeGap:
            case BorderStyle.DotDash:
            case BorderStyle.DotDotDash:
                result = A_1;
                break;
            case BorderStyle.Triple:
                result = A_1 / 5.0;
                break;
            case BorderStyle.ThinThickSmallGap:
            case BorderStyle.ThickThinSmallGap:
                result = A_1 / 2.5;
                break;
            case BorderStyle.ThinThickThinSmallGap:
                result = A_1 / 1.5;
                break;
            case BorderStyle.ThinThickMediumGap:
            case BorderStyle.ThickThinMediumGap:
                result = A_1 / 2.0;
                break;
            case BorderStyle.ThinThickThinMediumGap:
                result = A_1 / 3.0;
                break;
            case BorderStyle.ThinThickLargeGap:
            case BorderStyle.ThickThinLargeGap:
                result = A_1 / 3.25;
                break;
            case BorderStyle.ThinThickThinLargeGap:
                result = A_1 / 3.0;
                break;
            case BorderStyle.Wave:
                result = A_1 / 3.0;
                break;
            case BorderStyle.DoubleWave:
                result = A_1 / 5.0;
                break;
            case BorderStyle.DashSmallGap:
            case BorderStyle.DashDotStroker:
                result = A_1;
                break;
            case BorderStyle.Emboss3D:
            case BorderStyle.Engrave3D:
                result = A_1 / 1.5;
                break;
            default:
                result = A_1;
                break;
        }
        return ToEighthPoints(result);
    }

    /// <summary>
    /// Multiplies by 8 before sprἎ.ᜂ. A positive width whose result comes out as 0 is raised to 1,
    /// so a thin border keeps a non-zero width; zero and negative inputs are not adjusted.
    /// </summary>
    private static int ToEighthPoints(double A_0)
    {
        int num = sprἎ.ᜂ(A_0 * 8.0);
        if (num == 0 && A_0 > 0.0)
        {
            return 1;
        }
        return num;
    }

    /// <summary>
    /// Creates a CellBorders when none is passed, so the result is never null. One fixed string
    /// passes Color.Empty to ᜁ; anything else goes through ParseHexColor first.
    /// </summary>
    internal static CellBorders EnsureShadingForColor(string A_0, CellBorders A_1)
    {
        if (A_1 == null)
        {
            A_1 = new CellBorders();
        }
        if (A_0 == "?1")
        {
            A_1.ᜁ(Color.Empty);
        }
        else
        {
            A_1.ᜁ(ParseHexColor(A_0));
        }
        return A_1;
    }

    /// <summary>
    /// A_2 chooses which of the two property keys, 467 or 469, supplies the arrow length; Medium is
    /// used when that key has no value. The key string built from the arrow type and length selects
    /// one of 45 cases, and the default also returns a new entry from CreateMarkerStyle.
    /// </summary>
    internal static MarkerStyleEntry BuildArrowStyle(sprᷰ A_0, ArrowType A_1, bool A_2)
    {
        StrokeArrowLength strokeArrowLength = StrokeArrowLength.Medium;
        if (A_0.HasValue(A_2 ? 467 : 469))
        {
            strokeArrowLength = (StrokeArrowLength)A_0.ᜐ(A_2 ? 467 : 469);
        }
        string key = string.Format("", EnumConverter2.ᜀ(A_1), strokeArrowLength);
        switch (key)
        {
            case "?1":
                return CreateMarkerStyle("", "", "", "");
            case "?2":
                return CreateMarkerStyle("", "", "", "");
            case "?3":
                return CreateMarkerStyle("", "", "", "");
            case "?4":
                return CreateMarkerStyle("", "", "", "");
            case "?5":
                return CreateMarkerStyle("", "", "", "");
            case "?6":
                return CreateMarkerStyle("", "", "", "");
            case "?7":
                return CreateMarkerStyle("", "", "", "");
            case "?8":
                return CreateMarkerStyle("", "", "", "");
            case "?9":
                return CreateMarkerStyle("", "", "", "");
            case "?10":
                return CreateMarkerStyle("", "", "", "");
            case "?11":
                return CreateMarkerStyle("", "", "", "");
            case "?12":
                return CreateMarkerStyle("", "", "", "");
            case "?13":
                return CreateMarkerStyle("", "", "", "");
            case "?14":
                return CreateMarkerStyle("", "", "", "");
            case "?15":
                return CreateMarkerStyle("", "", "", "");
            case "?16":
                return CreateMarkerStyle("", "", "", "");
            case "?17":
                return CreateMarkerStyle("", "", "", "");
            case "?18":
                return CreateMarkerStyle("", "", "", "");
            case "?19":
                return CreateMarkerStyle("", "", "", "");
            case "?20":
                return CreateMarkerStyle("", "", "", "");
            case "?21":
                return CreateMarkerStyle("", "", "", "");
            case "?22":
                return CreateMarkerStyle("", "", "", "");
            case "?23":
                return CreateMarkerStyle("", "", "", "");
            case "?24":
                return CreateMarkerStyle("", "", "", "");
            case "?25":
                return CreateMarkerStyle("", "", "", "");
            case "?26":
                return CreateMarkerStyle("", "", "", "");
            case "?27":
                return CreateMarkerStyle("", "", "", "");
            case "?28":
                return CreateMarkerStyle("", "", "", "");
            case "?29":
                return CreateMarkerStyle("", "", "", "");
            case "?30":
                return CreateMarkerStyle("", "", "", "");
            case "?31":
                return CreateMarkerStyle("", "", "", "");
            case "?32":
                return CreateMarkerStyle("", "", "", "");
            case "?33":
                return CreateMarkerStyle("", "", "", "");
            case "?34":
                return CreateMarkerStyle("", "", "", "");
            case "?35":
                return CreateMarkerStyle("", "", "", "");
            case "?36":
                return CreateMarkerStyle("", "", "", "");
            case "?37":
                return CreateMarkerStyle("", "", "", "");
            case "?38":
                return CreateMarkerStyle("", "", "", "");
            case "?39":
                return CreateMarkerStyle("", "", "", "");
            case "?40":
                return CreateMarkerStyle("", "", "", "");
            case "?41":
                return CreateMarkerStyle("", "", "", "");
            case "?42":
                return CreateMarkerStyle("", "", "", "");
            case "?43":
                return CreateMarkerStyle("", "", "", "");
            case "?44":
                return CreateMarkerStyle("", "", "", "");
            case "?45":
                return CreateMarkerStyle("", "", "", "");
            default:
                return CreateMarkerStyle("", "", "", "");
        }
    }

    /// <summary>
    /// Returns a fresh entry on each call and passes the four arguments, in order, to its ᜊ, ᜉ, ᜀ
    /// and ᜁ members.
    /// </summary>
    private static MarkerStyleEntry CreateMarkerStyle(string A_0, string A_1, string A_2, string A_3)
    {
        MarkerStyleEntry markerStyleEntry = new MarkerStyleEntry();
        markerStyleEntry.ᜊ(A_0);
        markerStyleEntry.ᜉ(A_1);
        markerStyleEntry.ᜀ(A_2);
        markerStyleEntry.ᜁ(A_3);
        return markerStyleEntry;
    }

    internal static string FormatObjectValue(object A_0)
    {
        // A_0 must be a boxed float; unboxing any other type, such as a boxed double or int,
        // throws InvalidCastException.
        return string.Format("", sprẩ.ᜃ((double)(float)A_0));
    }

    /// <summary>
    /// Values ending in the checked suffix go to A_1.ᜄ after sprẩ.ᜐ. Everything else is converted
    /// to points by ParseMeasureToFloat and stored on A_2 under the attribute key A_3.
    /// </summary>
    internal static void ApplyScaledAttribute(string A_0, ParagraphHolder A_1, CharacterFormat A_2, int A_3)
    {
        if (A_0.EndsWith("?1"))
        {
            A_1.ᜄ(sprẩ.ᜐ(A_0.Replace("?2", "")));
            return;
        }
        A_2.SetAttr(A_3, ParseMeasureToFloat(A_0));
    }

    /// <summary>
    /// Calls sprẩ.ᜀ with an out int and returns its boolean result; the int result is discarded.
    /// </summary>
    internal static bool IsNumericString(string A_0)
    {
        int result;
        return sprẩ.ᜀ(A_0, out result);
    }

    /// <summary>
    /// Mirrors ParseLengthToPoints, except that the second suffix keeps the number unchanged and
    /// the fourth divides by 10 before CentimetersToPoints. Input without a recognised suffix
    /// yields 0.
    /// </summary>
    internal static float ParseMeasureToFloat(string A_0)
    {
        if (IsNumericString(A_0))
        {
            A_0 = string.Format("", A_0);
        }
        if (!HasMeasureUnit(A_0))
        {
            return 0f;
        }
        double num = GetNumericPart(A_0);
        string unitSuffix = GetUnitSuffix(A_0);
        double result;
        if (unitSuffix == "?1")
        {
            result = UnitConverter.InchesToPoints(num);
        }
        else if (unitSuffix == "?2")
        {
            result = num;
        }
        else if (unitSuffix == "?3")
        {
            result = CentimetersToPoints(num);
        }
        else
        {
            result = CentimetersToPoints(num / 10.0);
        }
        return (float)result;
    }

    /// <summary>
    /// True for exactly two strings; every other value, including null, is false.
    /// </summary>
    internal static bool IsAutoValue(string A_0)
    {
        if (A_0 == "?1")
        {
            return true;
        }
        return A_0 == "?2";
    }

    /// <summary>
    /// The first key is explicitly false, the same as the default; ten keys return true.
    /// </summary>
    internal static bool IsKnownCodeName(string A_0)
    {
        switch (A_0)
        {
            case "?1":
                return false;
            case "?2":
            case "?3":
            case "?4":
            case "?5":
            case "?6":
            case "?7":
            case "?8":
            case "?9":
            case "?10":
            case "?11":
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Both arguments must be boxed floats. The ratio is scaled to percent and clamped to ±100, so
    /// 3 and 2 give 150, then 100, and −1 and 4 give −25. A zero denominator gives infinity, which
    /// is clamped; 0 / 0 gives NaN, which is not clamped.
    /// </summary>
    internal static string FormatRatioPercent(object A_0, object A_1)
    {
        float num = (float)A_0 * 100f / (float)A_1;
        if (Math.Abs(num) > 100f)
        {
            num = Math.Sign(num) * 100;
        }
        return string.Format("", sprẩ.ᜃ((double)num));
    }

    /// <summary>
    /// A non-zero A_1 makes ParseFraction take the complement (1 − value) before conversion.
    /// </summary>
    internal static int ParseNumberToInt(string A_0, int A_1)
    {
        return sprἎ.ᜂ(ParseFraction(A_0, A_1 != 0));
    }

    /// <summary>
    /// Two prefixes return 0 with no change. With several space-separated tokens, a second-token
    /// value above 67 makes the method return the first-token value × A_2 / 100 (30 with A_2 = 12
    /// gives 3.6) and leave A_0 alone. Otherwise the sign of the first token sets attribute 210:
    /// positive for SuperScript, zero or negative for SubScript, and 0 is returned.
    /// </summary>
    internal static float ApplyScriptPosition(CharacterFormat A_0, string A_1, float A_2)
    {
        if (A_1.StartsWith("?1"))
        {
            return 0f;
        }
        if (A_1.StartsWith("?2"))
        {
            return 0f;
        }
        string[] array = A_1.Split(' ');
        if (array.Length > 1)
        {
            if (sprẩ.ᜐ(array[1].Replace("?3", string.Empty)) > 67.0)
            {
                return sprẩ.ᜏ(array[0].Replace("?4", string.Empty)) * A_2 / 100f;
            }
            if (sprẩ.ᜐ(array[0].Replace("?5", string.Empty).Replace("?6", string.Empty)) > 0.0)
            {
                A_0.SetAttr(210, SubSuperScript.SuperScript);
            }
            else
            {
                A_0.SetAttr(210, SubSuperScript.SubScript);
            }
            return 0f;
        }
        if (array.Length != 1)
        {
            return 0f;
        }
        if (sprẩ.ᜐ(array[0].Replace("?7", string.Empty)) > 0.0)
        {
            A_0.SetAttr(210, SubSuperScript.SuperScript);
        }
        else
        {
            A_0.SetAttr(210, SubSuperScript.SubScript);
        }
        return 0f;
    }

    /// <summary>
    /// With A_1 true, an empty color becomes black; with A_1 false, empty and Transparent give an
    /// empty string. One specific ARGB value also gives an empty string. The alpha component is
    /// included in the output only when it is neither 255 nor 0.
    /// </summary>
    internal static string FormatColorValue(Color A_0, bool A_1)
    {
        if (A_1 && A_0.IsEmpty)
        {
            A_0 = Color.Black;
        }
        else
        {
            if (A_0 == Color.Transparent)
            {
                return "";
            }
            if (A_0.IsEmpty)
            {
                return "";
            }
        }
        if (A_0 == Color.FromArgb(239, 240, 2, 0))
        {
            return "";
        }
        return string.Format("", (A_0.A == 255 || A_0.A == 0) ? "" : sprẩ.ᜃ((int)A_0.A), sprẩ.ᜃ((int)A_0.R), sprẩ.ᜃ((int)A_0.G), sprẩ.ᜃ((int)A_0.B));
    }

    internal static string FormatColor(Color A_0)
    {
        return FormatColorValue(A_0, true);
    }

    /// <summary>
    /// One fixed string gives Transparent, and text not starting with '#' gives Empty. An empty
    /// string throws on A_0[0]. TrimStart removes every leading '#'; six characters are read as
    /// RGB, eight as alpha first then RGB, and any other length gives Empty.
    /// </summary>
    internal static Color ParseHexColor(string A_0)
    {
        if (A_0 == "?1")
        {
            return Color.Transparent;
        }
        if (A_0[0] != '#')
        {
            return Color.Empty;
        }
        A_0 = A_0.TrimStart('#');
        if (A_0.Length == 6)
        {
            return Color.FromArgb(sprẩ.ᜄ(A_0.Substring(0, 2)), sprẩ.ᜄ(A_0.Substring(2, 2)), sprẩ.ᜄ(A_0.Substring(4, 2)));
        }
        if (A_0.Length != 8)
        {
            return Color.Empty;
        }
        return Color.FromArgb(sprẩ.ᜄ(A_0.Substring(0, 2)), sprẩ.ᜄ(A_0.Substring(2, 2)), sprẩ.ᜄ(A_0.Substring(4, 2)), sprẩ.ᜄ(A_0.Substring(6, 2)));
    }

    /// <summary>
    /// A trailing percent sign divides by 100, so 25 percent gives 0.25; A_1 then takes the
    /// complement, giving 0.75, before DoubleToFixedPoint.
    /// </summary>
    private static int ParseFraction(string A_0, bool A_1)
    {
        double num;
        if (!A_0.EndsWith("%"))
        {
            num = sprẩ.ᜐ(A_0);
        }
        else
        {
            num = sprẩ.ᜐ(A_0.Replace("%", "")) / 100.0;
        }
        if (A_1)
        {
            num = 1.0 - num;
        }
        return UnitConverter.DoubleToFixedPoint(num);
    }

    internal static int ParseLengthValue(string A_0)
    {
        return ParseFraction(A_0, false);
    }

    internal static int ParseComplementLength(string A_0)
    {
        return ParseFraction(A_0, true);
    }

    /// <summary>
    /// Rounds to a whole percent before any complement, so a fraction of 0.3 gives 30 and, with A_1
    /// set, 70%.
    /// </summary>
    private static string FormatFractionPercent(int A_0, bool A_1)
    {
        double num = Math.Round(UnitConverter.FixedPointToDouble(A_0) * 100.0);
        return string.Format("{0}%", sprẩ.ᜃ(A_1 ? (100.0 - num) : num));
    }

    internal static string FormatPercent(int A_0)
    {
        return FormatFractionPercent(A_0, false);
    }

    internal static string FormatComplementPercent(int A_0)
    {
        return FormatFractionPercent(A_0, true);
    }

    /// <summary>
    /// With no texture, or the nil texture, only the color from ᜉ is used, and null is returned
    /// when it is empty or transparent. Otherwise the texture's factor from EnumConverter2.ᜀ blends
    /// each channel of the ᜈ and ᜉ colors. An alpha part is added only when the first color's alpha
    /// is partial.
    /// </summary>
    internal static string FormatShadingColor(CellBorders A_0)
    {
        Color color = A_0.ᜈ();
        Color color2 = A_0.ᜉ();
        if (A_0.ᜐ() == TextureStyle.TextureNone || A_0.ᜐ() == TextureStyle.TextureNil)
        {
            if (color2.IsEmpty || color2 == Color.Transparent)
            {
                return null;
            }
            return FormatColor(color2);
        }
        double c = EnumConverter2.ᜀ(A_0.ᜐ());
        string text = "";
        if (color.A != 255 && color.A != 0)
        {
            text = BlendColorComponent(color.A, color2.A, c);
        }
        return string.Format("#{0}{1}{2}{3}", text, BlendColorComponent(color.R, color2.R, c), BlendColorComponent(color.G, color2.G, c), BlendColorComponent(color.B, color2.B, c));
    }

    /// <summary>
    /// A factor of 1 keeps the first component. Two zero components give 255 − 255 × factor (0.25
    /// gives 191). A first component of 255 yields the second. Otherwise the result is max −
    /// |difference| × factor, cast to byte, so 200 and 100 at 0.5 give 150.
    /// </summary>
    private static string BlendColorComponent(int A_0, int A_1, double A_2)
    {
        if (A_2 == 1.0)
        {
            return sprẩ.ᜃ(A_0);
        }
        if (A_0 == 0 && A_1 == 0)
        {
            return sprẩ.ᜃ((int)(byte)(255.0 - 255.0 * A_2));
        }
        if (A_0 == 255)
        {
            return sprẩ.ᜃ(A_1);
        }
        int num = Math.Max(A_0, A_1);
        int num2 = Math.Abs(A_0 - A_1);
        int b = (byte)((double)num - (double)num2 * A_2);
        return sprẩ.ᜃ(b);
    }

    /// <summary>
    /// Passes null as the default, so a false attribute also resolves to null.
    /// </summary>
    internal static string ResolveRunAttribute(bool A_0, IRunAttrSource A_1, int A_2, string A_3)
    {
        return ResolveRunAttributeWithDefault(A_0, A_1, A_2, A_3, null);
    }

    /// <summary>
    /// Wraps A_0 in ou and asks its ᜀ for the attribute A_2 of A_1. Null yields null, true yields
    /// A_3 and false yields A_4. A non-null result that is not a bool makes the cast throw.
    /// </summary>
    internal static string ResolveRunAttributeWithDefault(bool A_0, IRunAttrSource A_1, int A_2, string A_3, string A_4)
    {
        ou attributeSource = new ou(A_0);
        object obj = attributeSource.ᜀ(A_1, A_2);
        if (obj != null)
        {
            if ((bool)obj)
            {
                return A_3;
            }
            return A_4;
        }
        return null;
    }

    internal static string ReplaceUnderscoreCodes(string A_0)
    {
        if (!Utilities2.HasText(A_0))
        {
            return A_0;
        }
        string text = A_0;
        // Matches are found in the original string, while String.Replace rewrites every occurrence
        // in the working copy, so a repeated code is replaced everywhere on its first match.
        foreach (Match item in UnderscoreCodeRegex.Matches(A_0))
        {
            string value = item.Value;
            if (Utilities2.HasText(value))
            {
                // The match is trimmed of underscores, converted by sprẩ.ᜄ to an integer, and that
                // integer is cast to a single char.
                text = text.Replace(value, ((char)sprẩ.ᜄ(value.Trim('_'))).ToString());
            }
        }
        return text;
    }

    internal static string EncodeLeadingCharacter(string A_0)
    {
        if (!Utilities2.HasText(A_0))
        {
            return A_0;
        }
        string text = A_0;
        // Only the first character is tested against LeadingCharRegex; on a match, that character
        // is rewritten as "#(" plus sprẩ.ᜆ of its code plus ")" and the rest is appended.
        MatchCollection matchCollection = LeadingCharRegex.Matches(A_0.Substring(0, 1));
        if (matchCollection.Count > 0)
        {
            Match match = matchCollection[0];
            string text4 = sprẩ.ᜆ((int)match.Value[0]);
            text = string.Format("#{0}{1}", string.Format("({0})", text4), A_0.Substring(1));
        }
        string text2 = A_0.Substring(1);
        // Symbols are searched for in the text after the first character, but the replacement runs
        // over the whole working text. Each match becomes "#" followed by sprẩ.ᜆ of the code of
        // its first character.
        foreach (Match item3 in SymbolRegex.Matches(text2))
        {
            string text3 = sprẩ.ᜆ((int)item3.Value[0]);
            text = text.Replace(item3.Value, string.Format("#{0}", text3));
        }
        return text;
    }

    /// <summary>
    /// A value that starts with a separator is returned as is, and an invalid one gives an empty
    /// string. A value with a scheme is escaped by UrlHelper. Any other value has its leading
    /// slashes removed, is resolved against the base A_1 and is prefixed with "#".
    /// </summary>
    internal static string ResolveDisplayValue(string A_0, string A_1, bool A_2)
    {
        string text = A_0;
        if (UrlHelper.StartsWithSeparator(text))
        {
            return text;
        }
        if (!IsValidReference(text))
        {
            return "";
        }
        if (UrlHelper.HasScheme(text))
        {
            text = UrlHelper.EscapeIfNeeded(text);
        }
        else
        {
            text = text.TrimStart(PathSeparators);
            text = UrlHelper.ResolveRelative(A_1, text);
            text = string.Format("#{0}", text);
        }
        text = text.Replace("#", "#");
        return text;
    }

    internal static int ParseRegexDegrees(string A_0, sprᷰ A_1)
    {
        float num = 0f;
        // Captures the characters after "!mul " that are digits, minus signs or pipes.
        Regex regex = new Regex("\\!mul ([-|0-9]*)");
        Match match = regex.Match(A_0);
        if (match != null && match.Groups[1] != null)
        {
            // Groups[1] is never null, even without a match; its empty or pipe-containing capture
            // makes Convert.ToSingle throw, so the input has to contain the pattern with a plain
            // number.
            num = Convert.ToSingle(match.Groups[1].Value);
        }
        // Uses the absolute value and truncates, so a captured 1 gives 57 and −2 gives 114.
        return (int)(radiansToDegrees * Math.Abs(num));
    }

    /// <summary>
    /// Any input other than "EMBED" needs at least one space; the second space-separated token goes
    /// to ParseLengthToTwips, and Split leaves no index 1 when there is no space, which throws.
    /// </summary>
    internal static bool HasPositiveValueField(string A_0)
    {
        if (A_0 != "EMBED")
        {
            return ParseLengthToTwips(A_0.Split(' ')[1]) > 0;
        }
        return false;
    }

    internal static string RemoveCarriageReturns(string A_0)
    {
        // Removes every occurrence of the literal text \ShapeType=t, backslash included; no other
        // characters are changed.
        return A_0.Replace("\\ShapeType=t", "");
    }

    /// <summary>
    /// Requires text per Utilities2.HasText and no character from ForbiddenChars; since that array
    /// is empty, only the text check can fail.
    /// </summary>
    private static bool IsValidReference(string A_0)
    {
        if (Utilities2.HasText(A_0))
        {
            return A_0.IndexOfAny(ForbiddenChars) == -1;
        }
        return false;
    }
}
