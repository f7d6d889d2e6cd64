/*
 * Static helpers that turn enum values and image formats into text and back, and convert lengths
 * between EMU, points and pixels. Every enum has at least one writer that switches over its
 * members and a parser that compares input text. The parsers come in two kinds: ParseLabel and
 * ParseKeyword throw CriteriaException on null or unknown text, while ParseValueFormat,
 * ParseFormatName and ParseCode return a default member. The two marker parsers build their
 * text-to-index dictionaries on first use, keep them in shared LookupTables fields, and map the
 * stored index to a ChartMarkerKind through a switch. FormatFileName wraps a numeric index between
 * SanitizeFileName and GetImageExtension, and the unit methods share the factors 12700 EMU per
 * point and 72 points per inch.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class EnumTextConverter2
{
    /// <summary>
    /// Joins the sanitized name, the index in decimal and the extension, so index 3 puts "3"
    /// directly before the extension. When GetImageExtension returns null for an unlisted format,
    /// string concatenation treats the null as empty and the result has no extension. A null
    /// fileName fails inside SanitizeFileName.
    /// </summary>
    internal static string FormatFileName(string fileName, int index, ImageFormat format)
    {
        return SanitizeFileName(fileName) + index + GetImageExtension(format);
    }

    /// <summary>
    /// Applies eight Replace calls in sequence. Each one replaces every occurrence in the output of
    /// the call before it, so text produced by one pair can be matched again by a later pair, and
    /// reordering the chain can change the result. A null fileName throws NullReferenceException on
    /// the first call.
    /// </summary>
    internal static string SanitizeFileName(string fileName)
    {
        return fileName.Replace(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4)).Replace(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4)).Replace(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4)).Replace(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4)).Replace(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4)).Replace(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4)).Replace(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4)).Replace(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
    }

    /// <summary>
    /// Tests the format against six GDI+ formats in turn with ImageFormat.Equals, which compares
    /// the formats' Guid values, so an ImageFormat built from the same Guid also matches. Any other
    /// format, such as Tiff or Icon, returns null, and a null format throws NullReferenceException.
    /// </summary>
    internal static string GetImageExtension(ImageFormat format)
    {
        if (format.Equals(ImageFormat.Jpeg))
        {
            return RecordTableEnumerator.b("", 2);
        }
        if (format.Equals(ImageFormat.Png))
        {
            return RecordTableEnumerator.b("", 2);
        }
        if (format.Equals(ImageFormat.Emf))
        {
            return RecordTableEnumerator.b("", 2);
        }
        if (format.Equals(ImageFormat.Wmf))
        {
            return RecordTableEnumerator.b("", 2);
        }
        if (format.Equals(ImageFormat.Bmp))
        {
            return RecordTableEnumerator.b("", 2);
        }
        if (format.Equals(ImageFormat.Gif))
        {
            return RecordTableEnumerator.b("", 2);
        }
        return null;
    }

    /// <summary>
    /// Divides by 12700 EMU per point and 72 points per inch to get inches, then scales by dpi.
    /// Adding 0.5 before the int cast truncates rounds to the nearest pixel for non-negative input.
    /// Example: 914400 EMU at 96 dpi gives 914400 / 12700 = 72 points, / 72 = 1 inch, * 96 = 96, +
    /// 0.5 = 96.5, which truncates to 96.
    /// </summary>
    internal static int EmuToPixels(int emu, int dpi)
    {
        return (int)(emu / 12700.0 / 72.0 * dpi + 0.5);
    }

    /// <summary>
    /// Exact division with no rounding: 25400 EMU gives 2.0 points and 6350 EMU gives 0.5.
    /// </summary>
    internal static double EmuToPoints(int emu)
    {
        return (emu / 12700.0);
    }

    /// <summary>
    /// Inverse of EmuToPixels: converts pixels to points through 72 / dpi, then points to EMU
    /// through 12700, and rounds by adding 0.5 before truncation. Example: 96 pixels at 96 dpi
    /// gives 72 points and 914400 EMU. dpi must be non-zero, because a zero divisor yields infinity
    /// or NaN, and C# gives no defined int for those.
    /// </summary>
    internal static int PixelsToEmu(int pixels, int dpi)
    {
        return (int)(pixels * 72.0 / dpi * 12700.0 + 0.5);
    }

    /// <summary>
    /// Example: 1.5 points * 12700 = 19050, + 0.5 = 19050.5, which truncates to 19050. For negative
    /// input, truncation moves toward zero, so -1.5 points gives -19049.5 and then -19049.
    /// </summary>
    internal static int PointsToEmu(double points)
    {
        return (int)(points * 12700.0 + 0.5);
    }

    /// <summary>
    /// Maps each of the three ScaleMode members to its own text. Any other value, such as an
    /// integer cast to ScaleMode, skips the switch and reaches the throw.
    /// </summary>
    internal static string ToLabel(ScaleMode mode)
    {
        switch (mode)
        {
            case ScaleMode.Default:
                {
                    return RecordTableEnumerator.b("", 2);
                }
            case ScaleMode.Single:
                {
                    return RecordTableEnumerator.b("", 2);
                }
            case ScaleMode.Duoble:
                {
                    return RecordTableEnumerator.b("", 2);
                }
        }
        throw new CriteriaException(StatusCode.SECONDTABLENOTCONTINUE_OR_TABLENOTFOLLOWTABLE3, RecordTableEnumerator.b("", 2));
    }

    /// <summary>
    /// Strict reverse of ToLabel: compares the text with ordinal, case-sensitive == against each
    /// label in order and returns the first match. Null or unmatched text throws CriteriaException
    /// with the same status code ToLabel uses.
    /// </summary>
    internal static ScaleMode ParseLabel(string text)
    {
        if (text != null)
        {
            if (text == RecordTableEnumerator.b("", 16))
            {
                return ScaleMode.Default;
            }
            if (text == RecordTableEnumerator.b("", 16))
            {
                return ScaleMode.Single;
            }
            if (text == RecordTableEnumerator.b("", 16))
            {
                return ScaleMode.Duoble;
            }
        }
        throw new CriteriaException(StatusCode.SECONDTABLENOTCONTINUE_OR_TABLENOTFOLLOWTABLE3, RecordTableEnumerator.b("", 16));
    }

    /// <summary>
    /// Covers the five DashStyle2 members handled here. An out-of-range value throws rather than
    /// falling back, unlike ToFormatName.
    /// </summary>
    internal static string ToTypeName(DashStyle2 style)
    {
        switch (style)
        {
            case DashStyle2.Solid:
                {
                    return RecordTableEnumerator.b("", 5);
                }
            case DashStyle2.Dash:
                {
                    return RecordTableEnumerator.b("", 5);
                }
            case DashStyle2.Dot:
                {
                    return RecordTableEnumerator.b("", 5);
                }
            case DashStyle2.DashDot:
                {
                    return RecordTableEnumerator.b("", 5);
                }
            case DashStyle2.DashDotDot:
                {
                    return RecordTableEnumerator.b("", 5);
                }
        }
        throw new CriteriaException(StatusCode.SECONDTABLENOTCONTINUE_OR_TABLENOTFOLLOWTABLE3, RecordTableEnumerator.b("", 5));
    }

    /// <summary>
    /// Lenient parser paired with ToTypeName. The checks run from DashDotDot down to Solid, and the
    /// first equal text wins. Null or unknown text falls back to Solid instead of throwing, so bad
    /// input is treated as a solid line.
    /// </summary>
    internal static DashStyle2 ParseValueFormat(string text)
    {
        if (text != null)
        {
            if (text == RecordTableEnumerator.b("", 14))
            {
                return DashStyle2.DashDotDot;
            }
            if (text == RecordTableEnumerator.b("", 14))
            {
                return DashStyle2.DashDot;
            }
            if (text == RecordTableEnumerator.b("", 14))
            {
                return DashStyle2.Dot;
            }
            if (text == RecordTableEnumerator.b("", 14))
            {
                return DashStyle2.Dash;
            }
            if (text == RecordTableEnumerator.b("", 14))
            {
                return DashStyle2.Solid;
            }
        }
        return DashStyle2.Solid;
    }

    /// <summary>
    /// Second text form for DashStyle2, read back by ParseFormatName. Unlike ToTypeName, a value
    /// outside the five cases returns the final fallback text instead of throwing.
    /// </summary>
    internal static string ToFormatName(DashStyle2 style)
    {
        switch (style)
        {
            case DashStyle2.Solid:
                {
                    return RecordTableEnumerator.b("", 18);
                }
            case DashStyle2.Dash:
                {
                    return RecordTableEnumerator.b("", 18);
                }
            case DashStyle2.Dot:
                {
                    return RecordTableEnumerator.b("", 18);
                }
            case DashStyle2.DashDot:
                {
                    return RecordTableEnumerator.b("", 18);
                }
            case DashStyle2.DashDotDot:
                {
                    return RecordTableEnumerator.b("", 18);
                }
        }
        return RecordTableEnumerator.b("", 18);
    }

    /// <summary>
    /// Same shape as ParseValueFormat but compares against the ToFormatName texts. The comparison
    /// is ordinal and case-sensitive, and null or unmatched text yields Solid.
    /// </summary>
    internal static DashStyle2 ParseFormatName(string text)
    {
        if (text != null)
        {
            if (text == RecordTableEnumerator.b("", 18))
            {
                return DashStyle2.DashDotDot;
            }
            if (text == RecordTableEnumerator.b("", 18))
            {
                return DashStyle2.DashDot;
            }
            if (text == RecordTableEnumerator.b("", 18))
            {
                return DashStyle2.Dot;
            }
            if (text == RecordTableEnumerator.b("", 18))
            {
                return DashStyle2.Dash;
            }
            if (text == RecordTableEnumerator.b("", 18))
            {
                return DashStyle2.Solid;
            }
        }
        return DashStyle2.Solid;
    }

    /// <summary>
    /// Writes the marker text that ParseKeyword reads back. Each of the eight ChartMarkerKind
    /// members handled here has a case, and any other value throws.
    /// </summary>
    internal static string ToKeyword(ChartMarkerKind kind)
    {
        switch (kind)
        {
            case ChartMarkerKind.None:
                {
                    return RecordTableEnumerator.b("", 13);
                }
            case ChartMarkerKind.Square:
                {
                    return RecordTableEnumerator.b("", 13);
                }
            case ChartMarkerKind.Diamond:
                {
                    return RecordTableEnumerator.b("", 13);
                }
            case ChartMarkerKind.Triangle:
                {
                    return RecordTableEnumerator.b("", 13);
                }
            case ChartMarkerKind.Star:
                {
                    return RecordTableEnumerator.b("", 13);
                }
            case ChartMarkerKind.Circle:
                {
                    return RecordTableEnumerator.b("", 13);
                }
            case ChartMarkerKind.Auto:
                {
                    return RecordTableEnumerator.b("", 13);
                }
            case ChartMarkerKind.Dot:
                {
                    return RecordTableEnumerator.b("", 13);
                }
        }
        throw new CriteriaException(StatusCode.SECONDTABLENOTCONTINUE_OR_TABLENOTFOLLOWTABLE3, RecordTableEnumerator.b("", 13));
    }

    /// <summary>
    /// Converts marker text to ChartMarkerKind with a dictionary lookup followed by a switch on the
    /// stored index. Null or text missing from the dictionary throws CriteriaException, which makes
    /// this parser strict, unlike ParseCode.
    /// </summary>
    internal static ChartMarkerKind ParseKeyword(string text)
    {
        if (text != null)
        {
            // The dictionary is built on the first non-null call and kept in the shared
            // LookupTables.LookupTable147 field, so later calls only look up. Dictionary.Add
            // throws ArgumentException on a repeated key, so the eight texts must stay distinct.
            if (LookupTables.LookupTable147 == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
                dictionary.Add(RecordTableEnumerator.b("", 19), 0);
                dictionary.Add(RecordTableEnumerator.b("", 19), 1);
                dictionary.Add(RecordTableEnumerator.b("", 19), 2);
                dictionary.Add(RecordTableEnumerator.b("", 19), 3);
                dictionary.Add(RecordTableEnumerator.b("", 19), 4);
                dictionary.Add(RecordTableEnumerator.b("", 19), 5);
                dictionary.Add(RecordTableEnumerator.b("", 19), 6);
                dictionary.Add(RecordTableEnumerator.b("", 19), 7);
                LookupTables.LookupTable147 = dictionary;
            }
            int num;
            // The lookup uses the default ordinal, case-sensitive comparer. The switch maps
            // indices in the order of the Add calls, for example 0 to Circle and 7 to Auto, so
            // both must change together.
            if (LookupTables.LookupTable147.TryGetValue(text, out num))
            {
                switch (num)
                {
                    case 0:
                        {
                            return ChartMarkerKind.Circle;
                        }
                    case 1:
                        {
                            return ChartMarkerKind.Dot;
                        }
                    case 2:
                        {
                            return ChartMarkerKind.None;
                        }
                    case 3:
                        {
                            return ChartMarkerKind.Square;
                        }
                    case 4:
                        {
                            return ChartMarkerKind.Triangle;
                        }
                    case 5:
                        {
                            return ChartMarkerKind.Star;
                        }
                    case 6:
                        {
                            return ChartMarkerKind.Diamond;
                        }
                    case 7:
                        {
                            return ChartMarkerKind.Auto;
                        }
                }
            }
        }
        throw new CriteriaException(StatusCode.SECONDTABLENOTCONTINUE_OR_TABLENOTFOLLOWTABLE3, RecordTableEnumerator.b("", 19));
    }

    /// <summary>
    /// Writes the second marker text form, the one ParseCode reads. Each of the eight members has a
    /// case, and any other value throws.
    /// </summary>
    internal static string ToCode(ChartMarkerKind kind)
    {
        switch (kind)
        {
            case ChartMarkerKind.None:
                {
                    return RecordTableEnumerator.b("", 15);
                }
            case ChartMarkerKind.Square:
                {
                    return RecordTableEnumerator.b("", 15);
                }
            case ChartMarkerKind.Diamond:
                {
                    return RecordTableEnumerator.b("", 15);
                }
            case ChartMarkerKind.Triangle:
                {
                    return RecordTableEnumerator.b("", 15);
                }
            case ChartMarkerKind.Star:
                {
                    return RecordTableEnumerator.b("", 15);
                }
            case ChartMarkerKind.Circle:
                {
                    return RecordTableEnumerator.b("", 15);
                }
            case ChartMarkerKind.Auto:
                {
                    return RecordTableEnumerator.b("", 15);
                }
            case ChartMarkerKind.Dot:
                {
                    return RecordTableEnumerator.b("", 15);
                }
        }
        throw new CriteriaException(StatusCode.SECONDTABLENOTCONTINUE_OR_TABLENOTFOLLOWTABLE3, RecordTableEnumerator.b("", 15));
    }

    /// <summary>
    /// Lenient counterpart of ParseKeyword: null, unknown text and index 7 all give Auto rather
    /// than an exception.
    /// </summary>
    internal static ChartMarkerKind ParseCode(string text)
    {
        if (text == null)
        {
            return ChartMarkerKind.Auto;
        }
        // Lowercases with the current culture before the lookup, so matching ignores case only as
        // far as that culture's lowercasing goes. The dictionary keys have to be in lowercase form
        // to match.
        string key = text.ToLower();
        // Built once into LookupTables.LookupTable148, which is separate from the table
        // ParseKeyword uses, and follows the same index order 0 to 7.
        if (LookupTables.LookupTable148 == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
            dictionary.Add(RecordTableEnumerator.b("", 5), 0);
            dictionary.Add(RecordTableEnumerator.b("", 5), 1);
            dictionary.Add(RecordTableEnumerator.b("", 5), 2);
            dictionary.Add(RecordTableEnumerator.b("", 5), 3);
            dictionary.Add(RecordTableEnumerator.b("", 5), 4);
            dictionary.Add(RecordTableEnumerator.b("", 5), 5);
            dictionary.Add(RecordTableEnumerator.b("", 5), 6);
            dictionary.Add(RecordTableEnumerator.b("", 5), 7);
            LookupTables.LookupTable148 = dictionary;
        }
        int num;
        if (LookupTables.LookupTable148.TryGetValue(key, out num))
        {
            // The switch has no case for index 7, so that key falls through to the Auto return
            // below, the same result ParseKeyword gives for its index 7.
            switch (num)
            {
                case 0:
                    {
                        return ChartMarkerKind.Circle;
                    }
                case 1:
                    {
                        return ChartMarkerKind.Dot;
                    }
                case 2:
                    {
                        return ChartMarkerKind.None;
                    }
                case 3:
                    {
                        return ChartMarkerKind.Square;
                    }
                case 4:
                    {
                        return ChartMarkerKind.Triangle;
                    }
                case 5:
                    {
                        return ChartMarkerKind.Star;
                    }
                case 6:
                    {
                        return ChartMarkerKind.Diamond;
                    }
            }
        }
        return ChartMarkerKind.Auto;
    }

    /// <summary>
    /// Parses hex digits with optional surrounding white space, and a leading sign is not allowed.
    /// Eight digits fill all 32 bits, so "FFFFFFFF" gives -1. Nine or more significant digits throw
    /// OverflowException, bad characters throw FormatException and null throws
    /// ArgumentNullException.
    /// </summary>
    internal static int ParseHexInt(string text)
    {
        return int.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Color.FromArgb reads the parsed 32-bit value as ARGB with alpha in the top byte. So
    /// "FFFF0000" is opaque red, while the six digits "FF0000" give alpha 0, a fully transparent
    /// red.
    /// </summary>
    internal static Color ParseHexColor(string text)
    {
        return Color.FromArgb(int.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
    }
}
