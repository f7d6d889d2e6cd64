using System;
using System.Collections.Generic;
using System.Linq;
internal class DocumentFormatHelper {
    private const int CentimeterDigits = 3;
    private const int InchDigits = 4;
    private const double TwipsPerPoint = 20;
    public const double PercentPerUnit = 0.05;
    internal const double PointsPerInch = 72.0;
    internal const double CentimetersPerInch = 2.54;
    private const double CentimetersPerPoint = 0.035277777777777776;
    private const double TwipsPerInch = 1440;
    internal const double ZeroValue = 0;
    internal const int LastPresetIndex = 31;
    internal const char InvisibleSeparator = '\u2061';
    internal const int MaxSafeValue = 500000;
    private static readonly char[] InvalidNameChars = new char[] { };
    private static readonly System.Text.RegularExpressions.Regex DigitPattern =
        new System.Text.RegularExpressions.Regex("[0-9]");
    private static readonly System.Text.RegularExpressions.Regex SpecialCharPattern =
        new System.Text.RegularExpressions.Regex("([^\\d|\\w|\\.])?");
    private static readonly System.Text.RegularExpressions.Regex EscapePattern =
        new System.Text.RegularExpressions.Regex("[^A-Za-z0-9_\\.]+");
    private static readonly char[] PathSeparators = new char[] { '\\', '/' };
    private static double scaleFactor = 1.0;
    private static float degreesPerRadian = 57.2958f;
    internal static bool IsIndexOrTocField(WelriTec.Fields.Field field) {
        return field.Type == WelriTec.FieldType.FieldIndex ||
            field.Type == WelriTec.FieldType.FieldTOC;
    }
#if WELRITEC_DOCUMENTFORMATHELPER_BOOKMARKSTART_UNUSED // HasBookmarkStart: named by no built file (its callers TableReader, RtfSectionHandler are out); NodeCursor is declared nowhere
    internal static bool HasBookmarkStart(NodeCursor cursor) {
        return (cursor.GetName() == WelriTec.BookmarkStart.b("",1)) ||
            (cursor.GetName() == WelriTec.BookmarkStart.b("",1)) ||
            (cursor.GetName() == WelriTec.BookmarkStart.b("",1)) ||
            (cursor.GetName() == WelriTec.BookmarkStart.b("",1)) ||
            (cursor.GetName() == WelriTec.BookmarkStart.b("",1)) ||
            (cursor.GetName() == WelriTec.BookmarkStart.b("",1)) ||
            (cursor.GetName() == WelriTec.BookmarkStart.b("",1));
    }
#endif
    internal static int ScaleByFactor(int value) {
        return (int)(value * ScaleFactor);
    }
    internal static void UpdateScaleFactor(int width, int height) {
        int num;
        if (width < height) {
            num = width;
        } else {
            num = height;
        }
        if (num == 0) {
            scaleFactor = 1.0;
        } else {
            scaleFactor = 1000000 / num;
        }
    }
    internal static bool IsWithinSafeLimit(int width, int height) {
        if (width <= 0 || height <= 0) {
            return false;
        }
        if (width < 500000) {
            return true;
        }
        return height < 500000;
    }
    internal static string FormatRotationDegrees(int value) {
        double num = UnitConverter.FixedToDouble(value) + ((value >= 0) ? 0 : 180);
        return InvariantConverter.FormatDoubleRoundTrip((num % 360) * 10);
    }
    internal static string FormatFixedDecimal(int value) {
        return InvariantConverter.FormatDoubleRoundTrip(UnitConverter.FixedToDouble(value));
    }
    internal static int ParseMeasurementInt(string text) {
        return UnitConverter.DoubleToFixed(InvariantConverter.ParseDoubleOrZero(text));
    }
    internal static int ParseRotationDegrees(string text) {
        if (text.EndsWith(WelriTec.BookmarkStart.b("",4))) {
            return UnitConverter.DoubleToFixed(InvariantConverter.ParseDoubleOrZero(text.Replace(WelriTec.BookmarkStart.b("",4), "")) * 0.9);
        }
        if (text.EndsWith(WelriTec.BookmarkStart.b("",4))) {
            return UnitConverter.DoubleToFixed((InvariantConverter.ParseDoubleOrZero(text.Replace(WelriTec.BookmarkStart.b("",4), "")) * 180.0) / System.Math.PI);
        }
        if (text.EndsWith(WelriTec.BookmarkStart.b("",4))) {
            return ParseMeasurementInt(text.Replace(WelriTec.BookmarkStart.b("",4), ""));
        }
        return ParseMeasurementInt(text);
    }
    internal static string FormatLineSpacing(float spacing, WelriTec.LineSpacingRule rule) {
        if (rule == WelriTec.LineSpacingRule.Multiple) {
            return string.Format(WelriTec.BookmarkStart.b("",0),
                InvariantConverter.FormatDoubleInvariant(System.Math.Round(UnitConverter.PointsToPicas((int)(spacing * 100f)))));
        }
        return FormatPointsAsInches(spacing);
    }
    internal static string ExtractValueAfter(string text, string key) {
        if (!CommonHelper.IsNotNullOrEmpty(text)) {
            return "";
        }
        int num = text.IndexOf(key);
        if (num == -1) {
            return "";
        }
        num = text.IndexOf(key) + key.Length;
        int num2 = text.IndexOf(WelriTec.BookmarkStart.b("",8), num);
        if (num2 == -1) {
            num2 = text.Length;
        }
        return text.Substring(num, num2 - num).Trim(new char[] { ' ' });
    }
    internal static string ExtractLeadingValue(string text) {
        if (!CommonHelper.IsNotNullOrEmpty(text)) {
            return "";
        }
        int num = text.IndexOf(WelriTec.BookmarkStart.b("",15));
        if (num == -1) {
            return "";
        }
        text = text.Substring(num + 3).Trim(new char[] { ' ' });
        int num2 = text.IndexOf(WelriTec.BookmarkStart.b("",15));
        if (num2 == -1) {
            num2 = text.Length;
        }
        return text.Substring(0, num2).Trim(new char[] { ' ' });
    }
    internal static string ExtractTrailingValue(string text) {
        if (!CommonHelper.IsNotNullOrEmpty(text)) {
            return "";
        }
        int num = text.IndexOf(WelriTec.BookmarkStart.b("",6));
        if (num == -1) {
            return "";
        }
        text = text.Substring(num + 11);
        int num2 = text.IndexOf(WelriTec.BookmarkStart.b("",6));
        if (num2 == -1) {
            num2 = text.Length;
        }
        return text.Substring(0, num2).Trim(new char[] { ' ' });
    }
    internal static string ExtractQuotedValue(string text) {
        if (!CommonHelper.IsNotNullOrEmpty(text)) {
            return "";
        }
        int num = text.IndexOf(WelriTec.BookmarkStart.b("",1));
        if (num == -1) {
            return "";
        }
        text = text.Substring(num + 4).Trim(new char[] { ' ' });
        int num2 = text.IndexOf(WelriTec.BookmarkStart.b("",1));
        if (num2 == -1) {
            num2 = text.IndexOf(WelriTec.BookmarkStart.b("",1));
        }
        if (num2 == -1) {
            num2 = text.Length;
        }
        return text.Substring(0, num2).Trim(new char[] { ' ' }).Trim(new char[] { '"' });
    }
    internal static string ExtractBetweenMarkers(string text, string marker) {
        if (!CommonHelper.IsNotNullOrEmpty(text)) {
            return "";
        }
        int i = text.IndexOf(marker);
        if (i == -1) {
            return "";
        }
        i += marker.Length;
        if (text.IndexOf(WelriTec.BookmarkStart.b("",6), i) == -1) {
            i = text.IndexOf(WelriTec.BookmarkStart.b("",6), i);
        } else {
            i = text.IndexOf(WelriTec.BookmarkStart.b("",6), i);
        }
        if (i == -1) {
            return "";
        }
        i++;
        int num = text.IndexOf(WelriTec.BookmarkStart.b("",6), i);
        if (num == -1) {
            num = text.IndexOf(WelriTec.BookmarkStart.b("",6), i);
        }
        if (num == -1) {
            num = text.Length;
        }
        return text.Substring(i, num - i);
    }
    internal static string DetectKeyword(string text) {
        if (text.IndexOf(WelriTec.BookmarkStart.b("",7)) == -1) {
            return null;
        }
        if (text.IndexOf(WelriTec.BookmarkStart.b("",7)) != -1) {
            return WelriTec.BookmarkStart.b("",7);
        }
        if (text.IndexOf(WelriTec.BookmarkStart.b("",7)) != -1) {
            return WelriTec.BookmarkStart.b("",7);
        }
        if (text.IndexOf(WelriTec.BookmarkStart.b("",7)) != -1) {
            return WelriTec.BookmarkStart.b("",7);
        }
        if (text.IndexOf(WelriTec.BookmarkStart.b("",7)) != -1) {
            return WelriTec.BookmarkStart.b("",7);
        }
        return null;
    }
    internal static string NormalizeKeyword(string keyword) {
        if (keyword == null) {
            return null;
        }
        if (keyword == WelriTec.BookmarkStart.b("",14)) {
            return WelriTec.BookmarkStart.b("",14);
        }
        if (keyword == WelriTec.BookmarkStart.b("",14)) {
            return WelriTec.BookmarkStart.b("",14);
        }
        if (keyword == WelriTec.BookmarkStart.b("",14)) {
            return WelriTec.BookmarkStart.b("",14);
        }
        if (keyword == WelriTec.BookmarkStart.b("",14)) {
            return WelriTec.BookmarkStart.b("",14);
        }
        return null;
    }
    internal static string ResolveFallbackKeyword(string text) {
        if (text.IndexOf(WelriTec.BookmarkStart.b("",12)) != -1) {
            return WelriTec.BookmarkStart.b("",12);
        }
        return WelriTec.BookmarkStart.b("",12);
    }
    internal static string LookupPresetName(string name) {
        int value;
        if (name != null) {
            if (KeywordTables.TokenTable110 == null) {
                KeywordTables.TokenTable110 = new Dictionary<string, int>(32) {
                    { WelriTec.BookmarkStart.b("",11), 0 },
                    { WelriTec.BookmarkStart.b("",11), 1 },
                    { WelriTec.BookmarkStart.b("",11), 2 },
                    { WelriTec.BookmarkStart.b("",11), 3 },
                    { WelriTec.BookmarkStart.b("",11), 4 },
                    { WelriTec.BookmarkStart.b("",11), 5 },
                    { WelriTec.BookmarkStart.b("",11), 6 },
                    { WelriTec.BookmarkStart.b("",11), 7 },
                    { WelriTec.BookmarkStart.b("",11), 8 },
                    { WelriTec.BookmarkStart.b("",11), 9 },
                    { WelriTec.BookmarkStart.b("",11), 10 },
                    { WelriTec.BookmarkStart.b("",11), 11 },
                    { WelriTec.BookmarkStart.b("",11), 12 },
                    { WelriTec.BookmarkStart.b("",11), 13 },
                    { WelriTec.BookmarkStart.b("",11), 14 },
                    { WelriTec.BookmarkStart.b("",11), 15 },
                    { WelriTec.BookmarkStart.b("",11), 16 },
                    { WelriTec.BookmarkStart.b("",11), 17 },
                    { WelriTec.BookmarkStart.b("",11), 18 },
                    { WelriTec.BookmarkStart.b("",11), 19 },
                    { WelriTec.BookmarkStart.b("",11), 20 },
                    { WelriTec.BookmarkStart.b("",11), 21 },
                    { WelriTec.BookmarkStart.b("",11), 22 },
                    { WelriTec.BookmarkStart.b("",11), 23 },
                    { WelriTec.BookmarkStart.b("",11), 24 },
                    { WelriTec.BookmarkStart.b("",11), 25 },
                    { WelriTec.BookmarkStart.b("",11), 26 },
                    { WelriTec.BookmarkStart.b("",11), 27 },
                    { WelriTec.BookmarkStart.b("",11), 28 },
                    { WelriTec.BookmarkStart.b("",11), 29 },
                    { WelriTec.BookmarkStart.b("",11), 30 },
                    { WelriTec.BookmarkStart.b("",11), 31 }
                };
            }
            if (KeywordTables.TokenTable110.TryGetValue(name, out value)) {
                switch (value) {
                    case 0:
                        return WelriTec.BookmarkStart.b("",11);
                    case 1:
                        return WelriTec.BookmarkStart.b("",11);
                    case 2:
                        return WelriTec.BookmarkStart.b("",11);
                    case 3:
                        return WelriTec.BookmarkStart.b("",11);
                    case 4:
                        return WelriTec.BookmarkStart.b("",11);
                    case 5:
                        return WelriTec.BookmarkStart.b("",11);
                    case 6:
                        return WelriTec.BookmarkStart.b("",11);
                    case 7:
                        return WelriTec.BookmarkStart.b("",11);
                    case 8:
                        return WelriTec.BookmarkStart.b("",11);
                    case 9:
                        return WelriTec.BookmarkStart.b("",11);
                    case 10:
                        return WelriTec.BookmarkStart.b("",11);
                    case 11:
                        return WelriTec.BookmarkStart.b("",11);
                    case 12:
                        return WelriTec.BookmarkStart.b("",11);
                    case 13:
                        return WelriTec.BookmarkStart.b("",11);
                    case 14:
                        return WelriTec.BookmarkStart.b("",11);
                    case 15:
                        return WelriTec.BookmarkStart.b("",11);
                    case 16:
                        return WelriTec.BookmarkStart.b("",11);
                    case 17:
                        return WelriTec.BookmarkStart.b("",11);
                    case 18:
                        return WelriTec.BookmarkStart.b("",11);
                    case 19:
                        return WelriTec.BookmarkStart.b("",11);
                    case 20:
                        return WelriTec.BookmarkStart.b("",11);
                    case 21:
                        return WelriTec.BookmarkStart.b("",11);
                    case 22:
                        return WelriTec.BookmarkStart.b("",11);
                    case 23:
                        return WelriTec.BookmarkStart.b("",11);
                    case 24:
                        return WelriTec.BookmarkStart.b("",11);
                    case 25:
                        return WelriTec.BookmarkStart.b("",11);
                    case 26:
                        return WelriTec.BookmarkStart.b("",11);
                    case 27:
                        return WelriTec.BookmarkStart.b("",11);
                    case 28:
                        return WelriTec.BookmarkStart.b("",11);
                    case 29:
                        return WelriTec.BookmarkStart.b("",11);
                    case 30:
                        return WelriTec.BookmarkStart.b("",11);
                    case 31:
                        return WelriTec.BookmarkStart.b("",11);
                }
            }
        }
        return "";
    }
    internal static string FormatWithKeyword(string keyword) {
        string value;
        if (keyword != null && (keyword == WelriTec.BookmarkStart.b("",0) || keyword == WelriTec.BookmarkStart.b("",0))) {
            value = WelriTec.BookmarkStart.b("",0);
        } else {
            value = null;
        }
        if (value != null) {
            return string.Format(WelriTec.BookmarkStart.b("",0), value);
        }
        return WelriTec.BookmarkStart.b("",0);
    }
    internal static string ExtractMiddleToken(string text) {
        int num = text.IndexOf(WelriTec.BookmarkStart.b("",9));
        if (num == -1) {
            return null;
        }
        num = text.IndexOf(WelriTec.BookmarkStart.b("",9), num) + 1;
        if (num == -1) {
            return null;
        }
        int num2 = text.IndexOf(WelriTec.BookmarkStart.b("",9), num);
        if (num2 == -1) {
            return null;
        }
        return text.Substring(num, num2 - num);
    }
    internal static double HalveFraction(double value) {
        if (value < 0) {
            throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("",0));
        }
        if (value <= 1) {
            return value / 2;
        }
        return (value - 0.5) / value;
    }
    internal static double InverseSymmetricRatio(double value) {
        if (value < 0 || value > 1) {
            throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("",8));
        }
        if (value <= 0.5) {
            return value * 2;
        }
        if (value < 1) {
            return 0.5 / (1 - value);
        }
        return double.MaxValue;
    }
    internal static string FormatSignedPercent(int value) {
        return FormatPercentText((HalveFraction(UnitConverter.FixedToDouble(value)) - 0.5) * 2.0);
    }
    internal static int ParsePercentToInt(string text) {
        return UnitConverter.DoubleToFixed(InverseSymmetricRatio(ParsePercentText(text) / 2.0 + (0.5)));
    }
    internal static string FormatPercentDouble(int value) {
        return FormatPercentText(UnitConverter.FixedToDouble(value * 2));
    }
    internal static int ParseHalfValue(string text) {
        return UnitConverter.DoubleToFixed(ParsePercentText(text) / 2.0);
    }
    internal static string FormatPercentValue(int value) {
        return FormatPercentText(UnitConverter.FixedToDouble(value));
    }
    internal static int ParsePercentValue(string text) {
        return UnitConverter.DoubleToFixed(ParsePercentText(text));
    }
    private static string FormatPercentText(double value) {
        return InvariantConverter.FormatDoubleInvariant(System.Math.Round(value * 100.0)) + WelriTec.BookmarkStart.b("",4);
    }
    private static double ParsePercentText(string text) {
        return InvariantConverter.ParseDoubleOrZero(text.Replace(WelriTec.BookmarkStart.b("",14), "")) / 100.0;
    }
    internal static string FormatSpacedPoints(int twips, double points) {
        return FormatPointsValue(ComputeSpacingCm(twips, points));
    }
    private static double ComputeSpacingCm(int twips, double points) {
        return ConvertTwipsToCm(twips) - ConvertPointsToCm(points);
    }
    internal static int ConvertCmToTwips(double value) {
        return MathHelper.RoundToInt(value * 1440 / 2.54);
    }
    private static int ConvertInchesToTwips(double value) {
        return MathHelper.RoundToInt(value * 1440);
    }
    internal static string FormatTwipsAsPoints(object value) {
        return FormatFourDecimals(ConvertTwipsToInches(System.Convert.ToSingle(value)) * 20.0);
    }
    internal static int ParseMeasurementToTwips(string text) {
        if (!HasUnitSuffix(text)) {
            return 0;
        }
        double number = GetNumericPart(text);
        string unit = GetUnitSuffix(text);
        if (unit != null) {
            if (unit == WelriTec.BookmarkStart.b("",12)) {
                return ConvertInchesToTwips(number);
            }
            if (unit == WelriTec.BookmarkStart.b("",12)) {
                return UnitConverter.TwentiethPointsRounded(number);
            }
            if (unit == WelriTec.BookmarkStart.b("",12)) {
                return ConvertCmToTwips(number);
            }
        }
        return ConvertCmToTwips(number / 10.0);
    }
    internal static double ParseMeasurementToCm(string text) {
        if (!HasUnitSuffix(text)) {
            return 0;
        }
        double number = GetNumericPart(text);
        string unit = GetUnitSuffix(text);
        if (unit != null) {
            if (unit == WelriTec.BookmarkStart.b("",1)) {
                return number * 2.54;
            }
            if (unit == WelriTec.BookmarkStart.b("",1)) {
                return number * 0.035277777777777776;
            }
            if (unit == WelriTec.BookmarkStart.b("",1)) {
                return number;
            }
        }
        return number / 10.0;
    }
    internal static bool HasUnitSuffix(string text) {
        if (!text.EndsWith(WelriTec.BookmarkStart.b("",6)) && !text.EndsWith(WelriTec.BookmarkStart.b("",6)) && !text.EndsWith(WelriTec.BookmarkStart.b("",6))) {
            return text.EndsWith(WelriTec.BookmarkStart.b("",6));
        }
        return true;
    }
    internal static string GetUnitSuffix(string text) {
        return text.Substring(text.Length - 2, 2);
    }
    internal static double GetNumericPart(string text) {
        return InvariantConverter.ParseDoubleOrZero(text.Substring(0, text.Length - 2));
    }
    internal static double ParseMeasurementToInches(string text) {
        if (!HasUnitSuffix(text)) {
            return 0;
        }
        double number = GetNumericPart(text);
        string unit = GetUnitSuffix(text);
        if (unit != null) {
            if (unit == WelriTec.BookmarkStart.b("",18)) {
                return UnitConverter.InchesToPoints(number);
            }
            if (unit == WelriTec.BookmarkStart.b("",18)) {
                return UnitConverter.MillimetersToPoints(number);
            }
            if (unit == WelriTec.BookmarkStart.b("",18)) {
                return number;
            }
        }
        return ConvertCmToPoints(number);
    }
    internal static string FormatPointsAsInches(double points) {
        return FormatFourDecimals(ConvertPointsToInches(points));
    }
    internal static double ConvertPointsToCm(double points) {
        return System.Math.Round(points * 2.54 / 72.0, 3);
    }
    internal static double ConvertPointsToInches(double points) {
        return System.Math.Round(points / 72.0, 4);
    }
    internal static double ConvertTwipsToCm(int twips) {
        return System.Math.Round(twips * 2.54 / 1440.0, 3);
    }
    internal static double ConvertSingleTwipsToCm(float twips) {
        return System.Math.Round(twips * 2.54 / 1440.0, 3);
    }
    internal static double ConvertTwipsToInches(float twips) {
        return System.Math.Round(twips / 1440.0, 4);
    }
    internal static double ConvertCmToPoints(double centimeters) {
        return centimeters * 72.0 / 2.54;
    }
    internal static int ConvertPointsToTwipsRounded(double points) {
        return MathHelper.RoundToInt(points * 20.0);
    }
    internal static double ScalePercentage(int value) {
        return value * 0.05;
    }
    internal static int ConvertCmToTwipsInt(double centimeters) {
        return UnitConverter.TwipsToEmu(ConvertCmToTwips(centimeters));
    }
    internal static int ParseScaleValue(string text) {
        if (TryParseNumber(text)) {
            return UnitConverter.TwentiethPointsRounded(UnitConverter.PicasToPoints(1.0));
        }
        if (text.EndsWith(WelriTec.BookmarkStart.b("",9))) {
            return UnitConverter.TwentiethPointsRounded(UnitConverter.PicasToPoints(InvariantConverter.ParseDoubleOrZero(text.Replace(WelriTec.BookmarkStart.b("",9), "")) / 100.0));
        }
        return ParseMeasurementToTwips(text);
    }
    internal static string FormatPointsValue(double value) {
        return string.Format(WelriTec.BookmarkStart.b("",19), InvariantConverter.FormatDoubleInvariant(System.Math.Round(value, 3)));
    }
    internal static string FormatFourDecimals(double value) {
        return string.Format(WelriTec.BookmarkStart.b("",17), InvariantConverter.FormatDoubleInvariant(System.Math.Round(value, 4)));
    }
    internal static int ParseDoubleAsInt(string text) {
        return UnitConverter.PointsToEmu(ParseMeasurementToInches(text));
    }
    internal static string FormatIntAsInches(int value) {
        return FormatPointsAsInches(UnitConverter.EmuToPoints(value));
    }
    internal static string FormatBorderSpacing(int twips, WelriTec.Formatting.Border border) {
        double num = ConvertTwipsToCm(twips);
        double num2;
        double num3;
        if (border != null) {
            num2 = ComputeSpacingCm(twips, border.Space);
            num3 = ConvertPointsToCm(border.LineWidth);
        } else {
            num2 = 0.0;
            num3 = 0.0;
        }
        return FormatPointsValue(num - num2 - num3);
    }
    internal static string FormatBorderStyle(WelriTec.Formatting.Border border, bool skipEmpty) {
        if (border == null || border.BorderType == WelriTec.Documents.BorderStyle.None || border.BorderType == WelriTec.Documents.BorderStyle.Cleared) {
            if (skipEmpty) {
                return null;
            }
            return WelriTec.BookmarkStart.b("",17);
        }
        System.Drawing.Color color = border.Color;
        if (color.IsEmpty) {
            color = System.Drawing.Color.Black;
        }
        string colorText = FormatColorHex(color);
        return string.Format(WelriTec.BookmarkStart.b("",17), FormatPointsAsInches(border.LineWidth), DocEnumConverter.BorderStyleToName(border.BorderType), colorText);
    }
    internal static double ComputeBorderSpacing(WelriTec.Documents.BorderStyle style, int width) {
        double num;
        switch (style) {
            case WelriTec.Documents.BorderStyle.Double:
                num = width * 3.0;
                break;
            case WelriTec.Documents.BorderStyle.Triple:
                num = width * 5.0;
                break;
            case WelriTec.Documents.BorderStyle.ThinThickSmallGap:
            case WelriTec.Documents.BorderStyle.ThickThinSmallGap:
                num = width * 2.5;
                break;
            case WelriTec.Documents.BorderStyle.ThinThickThinSmallGap:
                num = width * 1.5;
                break;
            case WelriTec.Documents.BorderStyle.ThinThickMediumGap:
            case WelriTec.Documents.BorderStyle.ThickThinMediumGap:
                num = width * 2.0;
                break;
            case WelriTec.Documents.BorderStyle.ThinThickThinMediumGap:
                num = width * 3.0;
                break;
            case WelriTec.Documents.BorderStyle.ThinThickLargeGap:
            case WelriTec.Documents.BorderStyle.ThickThinLargeGap:
                num = width * 3.25;
                break;
            case WelriTec.Documents.BorderStyle.ThinThickThinLargeGap:
                num = width * 3.0;
                break;
            case WelriTec.Documents.BorderStyle.Wave:
                num = width * 3.0;
                break;
            case WelriTec.Documents.BorderStyle.DoubleWave:
                num = width * 5.0;
                break;
            case WelriTec.Documents.BorderStyle.Emboss3D:
            case WelriTec.Documents.BorderStyle.Engrave3D:
                num = width * 1.5;
                break;
            default:
                num = width;
                break;
        }
        return num;
    }
    internal static int ScaleBorderWidth(WelriTec.Documents.BorderStyle style, double width) {
        double num;
        switch (style) {
            case WelriTec.Documents.BorderStyle.Double:
                num = width / 3.0;
                break;
            case WelriTec.Documents.BorderStyle.Triple:
                num = width / 5.0;
                break;
            case WelriTec.Documents.BorderStyle.ThinThickSmallGap:
            case WelriTec.Documents.BorderStyle.ThickThinSmallGap:
                num = width / 2.5;
                break;
            case WelriTec.Documents.BorderStyle.ThinThickThinSmallGap:
                num = width / 1.5;
                break;
            case WelriTec.Documents.BorderStyle.ThinThickMediumGap:
            case WelriTec.Documents.BorderStyle.ThickThinMediumGap:
                num = width / 2;
                break;
            case WelriTec.Documents.BorderStyle.ThinThickThinMediumGap:
                num = width / 3;
                break;
            case WelriTec.Documents.BorderStyle.ThinThickLargeGap:
            case WelriTec.Documents.BorderStyle.ThickThinLargeGap:
                num = width / 3.25;
                break;
            case WelriTec.Documents.BorderStyle.ThinThickThinLargeGap:
                num = width / 3;
                break;
            case WelriTec.Documents.BorderStyle.Wave:
                num = width / 3.0;
                break;
            case WelriTec.Documents.BorderStyle.DoubleWave:
                num = width / 5.0;
                break;
            case WelriTec.Documents.BorderStyle.Emboss3D:
            case WelriTec.Documents.BorderStyle.Engrave3D:
                num = width / 1.5;
                break;
            default:
                num = width;
                break;
        }
        return ToEighthPoints(num);
    }
    private static int ToEighthPoints(double points) {
        int num = MathHelper.RoundToInt(points * 8.0);
        if (num != 0) {
            return num;
        }
        if (points > 0.0) {
            return 1;
        }
        return num;
    }
    internal static ShadingInfo EnsureShadingInfo(string colorText, ShadingInfo shading) {
        if (colorText == WelriTec.BookmarkStart.b("",4)) {
            shading = ((shading != null) ? shading : (new ShadingInfo()));
            shading.SetPatternColor(System.Drawing.Color.Empty);
        } else {
            shading = ((shading != null) ? shading : (new ShadingInfo()));
            shading.SetPatternColor(ParseHexColor(colorText));
        }
        return shading;
    }
#if WELRITEC_DOCUMENTFORMATHELPER_ARROW_UNUSED // BuildArrowStyle/CreateArrowInfo: named by no built file (the twin DocumentFormatHelper.2 is out); ArrowInfo and ToArrowName are declared nowhere
    internal static ArrowInfo BuildArrowStyle(ShapeAttributes properties, WelriTec.Fields.Shape.ArrowType arrowType, bool isStart) {
        WelriTec.StrokeArrowLength length = WelriTec.StrokeArrowLength.Medium;
        if (properties.HasValue(isStart ? 467 : 469)) {
            length = (WelriTec.StrokeArrowLength)properties.GetValue(isStart ? 467 : 469);
        }
        string text = string.Format(WelriTec.BookmarkStart.b("",19), ValueConverter2.ToArrowName(arrowType), length);
        if (text == null) {
            return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
        }
        if (KeywordTables.TokenTable111 == null) {
            KeywordTables.TokenTable111 = new Dictionary<string, int>(45) {
                { WelriTec.BookmarkStart.b("",19), 0 },
                { WelriTec.BookmarkStart.b("",19), 1 },
                { WelriTec.BookmarkStart.b("",19), 2 },
                { WelriTec.BookmarkStart.b("",19), 3 },
                { WelriTec.BookmarkStart.b("",19), 4 },
                { WelriTec.BookmarkStart.b("",19), 5 },
                { WelriTec.BookmarkStart.b("",19), 6 },
                { WelriTec.BookmarkStart.b("",19), 7 },
                { WelriTec.BookmarkStart.b("",19), 8 },
                { WelriTec.BookmarkStart.b("",19), 9 },
                { WelriTec.BookmarkStart.b("",19), 10 },
                { WelriTec.BookmarkStart.b("",19), 11 },
                { WelriTec.BookmarkStart.b("",19), 12 },
                { WelriTec.BookmarkStart.b("",19), 13 },
                { WelriTec.BookmarkStart.b("",19), 14 },
                { WelriTec.BookmarkStart.b("",19), 15 },
                { WelriTec.BookmarkStart.b("",19), 16 },
                { WelriTec.BookmarkStart.b("",19), 17 },
                { WelriTec.BookmarkStart.b("",19), 18 },
                { WelriTec.BookmarkStart.b("",19), 19 },
                { WelriTec.BookmarkStart.b("",19), 20 },
                { WelriTec.BookmarkStart.b("",19), 21 },
                { WelriTec.BookmarkStart.b("",19), 22 },
                { WelriTec.BookmarkStart.b("",19), 23 },
                { WelriTec.BookmarkStart.b("",19), 24 },
                { WelriTec.BookmarkStart.b("",19), 25 },
                { WelriTec.BookmarkStart.b("",19), 26 },
                { WelriTec.BookmarkStart.b("",19), 27 },
                { WelriTec.BookmarkStart.b("",19), 28 },
                { WelriTec.BookmarkStart.b("",19), 29 },
                { WelriTec.BookmarkStart.b("",19), 30 },
                { WelriTec.BookmarkStart.b("",19), 31 },
                { WelriTec.BookmarkStart.b("",19), 32 },
                { WelriTec.BookmarkStart.b("",19), 33 },
                { WelriTec.BookmarkStart.b("",19), 34 },
                { WelriTec.BookmarkStart.b("",19), 35 },
                { WelriTec.BookmarkStart.b("",19), 36 },
                { WelriTec.BookmarkStart.b("",19), 37 },
                { WelriTec.BookmarkStart.b("",19), 38 },
                { WelriTec.BookmarkStart.b("",19), 39 },
                { WelriTec.BookmarkStart.b("",19), 40 },
                { WelriTec.BookmarkStart.b("",19), 41 },
                { WelriTec.BookmarkStart.b("",19), 42 },
                { WelriTec.BookmarkStart.b("",19), 43 },
                { WelriTec.BookmarkStart.b("",19), 44 }
            };
        }
        int index;
        if (KeywordTables.TokenTable111.TryGetValue(text, out index)) {
            switch (index) {
                case 0:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 1:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 2:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 3:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 4:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 5:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 6:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 7:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 8:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 9:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 10:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 11:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 12:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 13:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 14:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 15:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 16:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 17:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 18:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 19:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 20:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 21:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 22:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 23:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 24:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 25:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 26:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 27:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 28:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 29:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 30:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 31:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 32:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 33:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 34:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 35:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 36:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 37:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 38:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 39:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 40:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 41:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 42:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 43:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
                case 44:
                    return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
            }
        }
        return CreateArrowInfo(WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19), WelriTec.BookmarkStart.b("",19));
    }
    private static ArrowInfo CreateArrowInfo(string style, string width, string length, string shape) {
        ArrowInfo obj = new ArrowInfo();
        obj.SetArrowStyle(style);
        obj.SetArrowWidth(width);
        obj.SetArrowLength(length);
        obj.SetArrowShape(shape);
        return obj;
    }
#endif
    internal static string FormatSinglePoints(object value) {
        return string.Format(WelriTec.BookmarkStart.b("",18), InvariantConverter.FormatDoubleInvariant((float)value));
    }
#if WELRITEC_DOCUMENTFORMATHELPER_LENGTHATTRIBUTE_UNUSED // ApplyLengthAttribute: named by no built file; CharacterNode is declared nowhere
    internal static void ApplyLengthAttribute(string text, CharacterNode node, WelriTec.Formatting.CharacterFormat format, int attributeKey) {
        if (text.EndsWith(WelriTec.BookmarkStart.b("",10))) {
            node.SetScaleValue(InvariantConverter.ParseDoubleOrZero(text.Replace(WelriTec.BookmarkStart.b("",10), "")));
        } else {
            format.SetAttr(attributeKey, ParseFloatValue(text));
        }
    }
#endif
    internal static bool TryParseNumber(string text) {
        return InvariantConverter.TryParseIntInvariant(text, out int _);
    }
    internal static float ParseFloatValue(string text) {
        if (TryParseNumber(text)) {
            text = string.Format(WelriTec.BookmarkStart.b("",15), text);
        }
        if (!HasUnitSuffix(text)) {
            return 0f;
        }
        double number = GetNumericPart(text);
        string unit = GetUnitSuffix(text);
        double result;
        if (unit == null) {
            result = ConvertCmToPoints(number / 10.0);
        } else if (unit == WelriTec.BookmarkStart.b("",15)) {
            result = UnitConverter.InchesToPoints(number);
        } else if (unit == WelriTec.BookmarkStart.b("",15)) {
            result = number;
        } else if (unit == WelriTec.BookmarkStart.b("",15)) {
            result = ConvertCmToPoints(number);
        } else {
            result = ConvertCmToPoints(number / 10.0);
        }
        return (float)result;
    }
    internal static bool IsAutoValue(string text) {
        if (!(text == WelriTec.BookmarkStart.b("",10))) {
            return text == WelriTec.BookmarkStart.b("",10);
        }
        return true;
    }
    internal static bool IsKnownPresetName(string name) {
        if (name == null) {
            return false;
        }
        if (KeywordTables.TokenTable112 == null) {
            KeywordTables.TokenTable112 = new Dictionary<string, int>(11) {
                { WelriTec.BookmarkStart.b("",15), 0 },
                { WelriTec.BookmarkStart.b("",15), 1 },
                { WelriTec.BookmarkStart.b("",15), 2 },
                { WelriTec.BookmarkStart.b("",15), 3 },
                { WelriTec.BookmarkStart.b("",15), 4 },
                { WelriTec.BookmarkStart.b("",15), 5 },
                { WelriTec.BookmarkStart.b("",15), 6 },
                { WelriTec.BookmarkStart.b("",15), 7 },
                { WelriTec.BookmarkStart.b("",15), 8 },
                { WelriTec.BookmarkStart.b("",15), 9 },
                { WelriTec.BookmarkStart.b("",15), 10 }
            };
        }
        int value;
        if (KeywordTables.TokenTable112.TryGetValue(name, out value)) {
            switch (value) {
                case 0:
                    return false;
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                    return true;
            }
        }
        return false;
    }
    internal static string FormatRatioPercent(object numerator, object denominator) {
        float num = (float)numerator * 100f / (float)denominator;
        if (System.Math.Abs(num) > 100f) {
            num = System.Math.Sign(num) * 100;
        }
        return string.Format(WelriTec.BookmarkStart.b("",13), InvariantConverter.FormatDoubleInvariant(num));
    }
    internal static int ParseScaledInt(string text, int scale) {
        return MathHelper.RoundToInt(ParseScaledInt(text, scale));
    }
    internal static float ApplyScriptPosition(WelriTec.Formatting.CharacterFormat format, string position, float fontSize) {
        if (position.StartsWith(WelriTec.BookmarkStart.b("",3))) {
            return 0f;
        }
        if (position.StartsWith(WelriTec.BookmarkStart.b("",3))) {
            return 0f;
        }
        string[] array = position.Split(' ');
        if (array.Length > 1) {
            if (InvariantConverter.ParseDoubleOrZero(array[1].Replace(WelriTec.BookmarkStart.b("",3), string.Empty)) > 67.0) {
                return InvariantConverter.ParseFloatOrZero(array[0].Replace(WelriTec.BookmarkStart.b("",3), string.Empty)) * fontSize / 100f;
            }
            if (InvariantConverter.ParseDoubleOrZero(array[0].Replace(WelriTec.BookmarkStart.b("",3), string.Empty).Replace(WelriTec.BookmarkStart.b("",3), string.Empty)) > 0.0) {
                format.SetAttr(210, WelriTec.Documents.SubSuperScript.SuperScript);
            } else {
                format.SetAttr(210, WelriTec.Documents.SubSuperScript.SubScript);
            }
            return 0f;
        }
        if (array.Length == 1) {
            if (InvariantConverter.ParseDoubleOrZero(array[0].Replace(WelriTec.BookmarkStart.b("",3), string.Empty)) > 0.0) {
                format.SetAttr(210, WelriTec.Documents.SubSuperScript.SuperScript);
            } else {
                format.SetAttr(210, WelriTec.Documents.SubSuperScript.SubScript);
            }
        }
        return 0f;
    }
    internal static string FormatColor(System.Drawing.Color color, bool emptyAsBlack) {
        if (emptyAsBlack && color.IsEmpty) {
            color = System.Drawing.Color.Black;
        } else {
            if (color == System.Drawing.Color.Transparent) {
                return WelriTec.BookmarkStart.b("",1);
            }
            if (color.IsEmpty) {
                return "";
            }
        }
        if (color == System.Drawing.Color.FromArgb(239, 240, 2, 0)) {
            return WelriTec.BookmarkStart.b("",1);
        }
        return string.Format(WelriTec.BookmarkStart.b("",1), color.A == byte.MaxValue || color.A == 0 ? "" : InvariantConverter.ToHexString(color.A), InvariantConverter.ToHexString(color.R), InvariantConverter.ToHexString(color.G), InvariantConverter.ToHexString(color.B));
    }
    internal static string FormatColorHex(System.Drawing.Color color) {
        return FormatColor(color, true);
    }
    internal static System.Drawing.Color ParseHexColor(string text) {
        if (text == WelriTec.BookmarkStart.b("",5)) {
            return System.Drawing.Color.Transparent;
        }
        if (text[0] != '#') {
            return System.Drawing.Color.Empty;
        }
        text = text.TrimStart('#');
        if (text.Length == 6) {
            return System.Drawing.Color.FromArgb(InvariantConverter.ParseHexInt(text.Substring(0, 2)), InvariantConverter.ParseHexInt(text.Substring(2, 2)), InvariantConverter.ParseHexInt(text.Substring(4, 2)));
        }
        if (text.Length == 8) {
            return System.Drawing.Color.FromArgb(InvariantConverter.ParseHexInt(text.Substring(0, 2)), InvariantConverter.ParseHexInt(text.Substring(2, 2)), InvariantConverter.ParseHexInt(text.Substring(4, 2)), InvariantConverter.ParseHexInt(text.Substring(6, 2)));
        }
        return System.Drawing.Color.Empty;
    }
    private static int ParsePercentFraction(string text, bool inverse) {
        double num;
        if (text.EndsWith(WelriTec.BookmarkStart.b("",2))) {
            num = InvariantConverter.ParseDoubleOrZero(text.Replace(WelriTec.BookmarkStart.b("",2), "")) / 100.0;
        } else {
            num = InvariantConverter.ParseDoubleOrZero(text);
        }
        return UnitConverter.DoubleToFixed(inverse ? (1.0 - num) : num);
    }
    internal static int ParsePercentInt(string text) {
        return ParsePercentFraction(text, false);
    }
    internal static int ParsePercentIntSigned(string text) {
        return ParsePercentFraction(text, true);
    }
    private static string FormatPercentFraction(int value, bool inverse) {
        double num = System.Math.Round(UnitConverter.FixedToDouble(value) * 100.0);
        return string.Format(WelriTec.BookmarkStart.b("",4), InvariantConverter.FormatDoubleInvariant(inverse ? (100.0 - num) : num));
    }
    internal static string FormatPercentOf(int value) {
        return FormatPercentFraction(value, false);
    }
    internal static string FormatPercentInverse(int value) {
        return FormatPercentFraction(value, true);
    }
    internal static string FormatShadingColor(ShadingInfo shading) {
        System.Drawing.Color foreColor = shading.ForeColor();
        System.Drawing.Color backColor = shading.PatternColor();
        if (shading.Texture() != WelriTec.TextureStyle.TextureNone && shading.Texture() != WelriTec.TextureStyle.TextureNil) {
            double fraction = DocEnumConverter.TextureStyleToDensity(shading.Texture());
            string alpha;
            if (foreColor.A == 255 || foreColor.A == 0) {
                alpha = "";
            } else {
                alpha = BlendComponent(foreColor.A, backColor.A, fraction);
            }
            string red = BlendComponent(foreColor.R, backColor.R, fraction);
            string green = BlendComponent(foreColor.G, backColor.G, fraction);
            string blue = BlendComponent(foreColor.B, backColor.B, fraction);
            return string.Format(WelriTec.BookmarkStart.b("",12), alpha, red, green, blue);
        }
        if (backColor.IsEmpty || backColor == System.Drawing.Color.Transparent) {
            return null;
        }
        return FormatColorHex(backColor);
    }
    private static string BlendComponent(int foreValue, int backValue, double fraction) {
        if (fraction == 1.0) {
            return InvariantConverter.ToHexString(foreValue);
        }
        if (foreValue == 0 && backValue == 0) {
            return InvariantConverter.ToHexString((byte)(255.0 - 255.0 * fraction));
        }
        if (foreValue == 255) {
            return InvariantConverter.ToHexString(backValue);
        }
        int max = System.Math.Max(foreValue, backValue);
        int difference = System.Math.Abs(foreValue - backValue);
        int value = (byte)(max - difference * fraction);
        return InvariantConverter.ToHexString(value);
    }
#if WELRITEC_DOCUMENTFORMATHELPER_RUNATTRIBUTE_UNUSED // ResolveRunAttribute(OrDefault): named by no built file (the twin 055 MeasurementHelper is out); OnOffState is the on/off enum, not the resolver class its twin names (RunAttributeResolver, declared nowhere)
    internal static string ResolveRunAttribute(bool defaultValue, WelriTec.Documents.IRunAttrSource source, int attributeKey, string trueText) {
        return ResolveRunAttributeOrDefault(defaultValue, source, attributeKey, trueText, null);
    }
    internal static string ResolveRunAttributeOrDefault(bool defaultValue, WelriTec.Documents.IRunAttrSource source, int attributeKey, string trueText, string falseText) {
        OnOffState obj = new OnOffState(defaultValue);
        object value = obj.GetValue(source, attributeKey);
        if (value != null) {
            if ((bool)value) {
                return trueText;
            }
            return falseText;
        }
        return null;
    }
#endif
    internal static string SanitizeIdentifier(string text) {
        if (!CommonHelper.IsNotNullOrEmpty(text)) {
            return text;
        }
        string result = text;
        foreach (System.Text.RegularExpressions.Match item in EscapePattern.Matches(text)) {
            string value = item.Value;
            if (CommonHelper.IsNotNullOrEmpty(value)) {
                result = result.Replace(value, ((char)InvariantConverter.ParseHexInt(value.Trim(new char[] { '_' }))).ToString());
            }
        }
        return result;
    }
    internal static string EscapeSpecialChars(string text) {
        if (!CommonHelper.IsNotNullOrEmpty(text)) {
            return text;
        }
        string result = text;
        System.Text.RegularExpressions.MatchCollection matchCollection = DigitPattern.Matches(text.Substring(0, 1));
        if (matchCollection.Count > 0) {
            string code = InvariantConverter.FormatIntegerSixDigits(matchCollection[0].Value[0]);
            result = string.Format(WelriTec.BookmarkStart.b("",4), string.Format(WelriTec.BookmarkStart.b("",4), code), text.Substring(1));
        }
        foreach (System.Text.RegularExpressions.Match item in SpecialCharPattern.Matches(text.Substring(1))) {
            string code = InvariantConverter.FormatIntegerSixDigits(item.Value[0]);
            result = result.Replace(item.Value, string.Format(WelriTec.BookmarkStart.b("",4), code));
        }
        return result;
    }
    internal static string TrimAndReplaceName(string name, string basePath, bool unused) {
        string text = name;
        if (UrlHelper.StartsWithSeparator(text)) {
            return text;
        }
        if (!IsPlainName(text)) {
            return "";
        }
        if (UrlHelper.HasScheme(text)) {
            text = UrlHelper.EscapeIfNeeded(text);
        } else {
            text = text.TrimStart(PathSeparators);
            text = UrlHelper.ResolveRelative(basePath, text);
            text = string.Format(WelriTec.BookmarkStart.b("",15), text);
        }
        text = text.Replace(WelriTec.BookmarkStart.b("",15), WelriTec.BookmarkStart.b("",15));
        return text;
    }
    internal static int ParseMatchedSize(string text, ShapeProperties properties) {
        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("([0-9.]+)");
        float num = 0f;
        System.Text.RegularExpressions.Match match = regex.Match(text);
        if (match != null && match.Success && match.Groups[1] != null) {
            num = System.Convert.ToSingle(match.Groups[1].Value);
        }
        return (int)(degreesPerRadian * System.Math.Abs(num));
    }
    internal static bool IsNonEmptyWithNumber(string text) {
        if (text != WelriTec.BookmarkStart.b("",0)) {
            string[] array = text.Split(new char[1] { ' ' });
            return ParseMeasurementToTwips(array[1]) > 0;
        }
        return false;
    }
    internal static string StripLeadingMarker(string text) {
        return text.Replace(WelriTec.BookmarkStart.b("",3), "");
    }
    private static bool IsPlainName(string text) {
        return CommonHelper.IsNotNullOrEmpty(text) && text.IndexOfAny(InvalidNameChars) == -1;
    }
    public static double ScaleFactor {
        get {
            return scaleFactor;
        }
        set {
            scaleFactor = value;
        }
    }
}
