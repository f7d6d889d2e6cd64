// Number/date text conversions under the names the ValueConverter and DoubleParser callers use (the same class as ValueConverter2;
// DocumentFormatHelper's InvariantConverter calls it by its own names (FormatDoubleInvariant, ParseDoubleOrZero); twins: ByteReader2 = ZZZ.cs HexConverter, ShapeImporter2.4 = ShapeAttributeApplier.5, SupportUtils.GetListSeparators = CommonHelper's).
global using ValueConverter = ValueConverter2;
global using DoubleParser = ValueConverter2;
global using InvariantConverter = ValueConverter2;

internal partial class ValueConverter2
{
    // int / double to text
    public static string ades(int value) { return FormatIntegerInvariant(value); }
    public static string adez(int value) { return FormatIntegerInvariant(value); }
    public static string adeo(double value) { return FormatDoubleInvariant(value); }
    public static string adek(System.DateTime date) { return FormatDateLong(date); }
    // hexadecimal text as HexConverter.IntToHex/FormatColor (see wae(int))
    public static string adeq(int value) { return FormatIntegerPadSeven(value); }
    public static string __n5feceb66ffc86f38d952786c(int value) { return FormatIntegerPadSeven(value); }
    // two-digit and one-digit hex of a colour channel (ColorStringConverter.2 ToHex/ToShortHex)
    public static string ToHexString(int value) { return value.ToString("x2", System.Globalization.CultureInfo.InvariantCulture); }
    public static string ToHexDigit(int value) { return value.ToString("x", System.Globalization.CultureInfo.InvariantCulture); }

    // text to numbers
    public static double ades(string text) { return ParseDoubleInvariant(text); }
    public static double adeu(string text) { return ParseDoubleInvariant(text); }
    public static float adev(string text) { return ParseSingle(text); }
    public static float ParsePercent(string text) { return ParseSingle(text); }
    public static int adek(string text) { return ParseHexInteger(text); }
    public static int __n4b227777d4dd1fc61c6f884f(string text) { return ParseHexInteger(text); }
    public static int adel(string text) { return ParseIntegerStrict(text); }
    public static int __n4e07408562bedb8b60ce05c1(string text) { return ParseIntegerStrict(text); }
    public static int adet(string text) { return ParseIntegerStrict(text); }
    public static int adfc(string text) { return ParseIntegerStrict(text); }
    public static int ParseIndex(string text) { return ParseIntegerStrict(text); }
    public static int adey(string text) { return ParseIntegerOrMin(text); }
    public static int __n4a44dc15364204a80fe80e90(string text) { return ParseIntegerOrMin(text); }
    public static long adfd(string text) { return ParseLongInvariant(text); }
    public static bool IsNumber(string text) { return IsDecimalText(text); }
    public static float ParseFloatOrZero(string text) { return ParseSingleOrZero(text); }
    public static bool TryParseIntInvariant(string text, out int value) { return TryParseInteger(text, out value); }
    public static string FormatDoubleRoundTrip(double value) { return FormatDoubleWidthTen(value); }

    // dates
    public static System.DateTime aden(string text) { return ParseDateUniversal(text); }
    public static System.DateTime adfb(string text) { return ParseDateUniversal(text); }
    public static System.DateTime ToDateTime(string text) { return ParseDateUniversal(text); }
    public static System.DateTime ParseCurrentCultureDateTime(string text) { return ParseDateCurrent(text); }

    // culture separators
    public static char adem() { return GetDecimalSeparatorChar(); }
}
