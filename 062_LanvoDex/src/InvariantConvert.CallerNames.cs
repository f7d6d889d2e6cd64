// 015 names of the invariant-culture conversions: 015 InvariantConvert.cs is 062 InvariantConvert method for method in the same
// order (same signatures); the names the compiled 015 callers use, forwarded to 062's.
using System;

internal partial class InvariantConvert
{
    public static string FormatDateInvariant(DateTime value) { return FormatDateTimeLong(value); }

    public static string IntToCurrentString(int value) { return FormatIntCurrent(value); }

    public static int ParseIntLenient(string text) { return ParseRoundedInt(text); }

    public static double ParseDoubleOrNaN(string text) { return TryParseDoubleInvariant(text); }

    public static long ParseLongInvariant(string text) { return ParseLong(text); }

    public static string IntToInvariantString(int value) { return FormatIntInvariant(value); }

    public static string FormatIntPatternG(int value) { return FormatIntWithSignPattern(value); }

    public static string FormatIntPatternK(int value) { return FormatIntWithDefaultPattern(value); }

    public static string DoubleToInvariantString(double value) { return FormatDoubleInvariant(value); }

    public static string FormatDoublePatternC(double value) { return FormatDoubleWithSixPattern(value); }

    public static string FormatFloatPatternA(float value) { return FormatFloatWithPattern(value); }

    public static string FormatFloatPatternB(float value) { return FormatFloatWithDigits(value); }

    public static string FormatFloatPatternC(float value) { return FormatFloatWithRoundTrip(value); }

    public static char GetDecimalSeparatorChar() { return GetDecimalSeparator(); }
}
