// Number/date text conversions under the names the NumberParser callers use (NumberParser = ValueConverter2; plain rendering FormatHelper.2.cs).
global using NumberParser = ValueConverter2;
global using sprẬ = ValueConverter2;

internal partial class ValueConverter2
{
    // int from text
    public static int ParseInt(string text) { return ParseIntegerStrict(text); }
    public static int ParseInteger(string text) { return ParseIntegerOrMin(text); }
    public static int Parse(string text) { return ParseIntegerStrict(text); }
    public static int ToInt32(string text) { return ParseIntegerStrict(text); }
    public static int ParseInt32(string text) { return ParseIntegerStrict(text); }
    public static int Convert(string text) { return ParseIntegerStrict(text); }
    public static int ToInteger(string text) { return ParseIntegerStrict(text); }
    public static int waq(string text) { return ParseIntegerStrict(text); }
    public static int adfs(string text) { return ParseIntegerStrict(text); }
    public static int adfw(string text) { return ParseIntegerStrict(text); }
    public static int wah(string text) { return ParseIntegerStrict(text); }
    public static int adfn(string text) { return ParseIntegerStrict(text); }
    public static int adfg(string text) { return ParseIntegerStrict(text); }
    public static int vzz(string text) { return ParseHexOrMin(text); }
    public static int __ne7f6c011776e8db7cd330b54(string text) { return ParseIntegerStrict(text); }
    public static int __nb17ef6d19c7a5b1ee83b907c(string text) { return ParseIntegerStrict(text); }
    public static bool IsInteger(string text) { return IsDecimalText(text); }
    public static bool wal(string text) { return IsDecimalText(text); }
    public static bool adfr(string text) { return IsDecimalText(text); }
    public static bool __n4fc82b26aecb47d2868c4efb(string text) { return IsDecimalText(text); }
    public static long ParseLong(string text) { return ParseLongInvariant(text); }
    public static long war(string text) { return ParseLongInvariant(text); }
    public static long __nef2d127de37b942baad06145(string text) { return ParseLongInvariant(text); }
    public static int ParseHex(string text) { return ParseHexInteger(text); }
    public static int ParseHexInt(string text) { return ParseHexInteger(text); }
    public static int vzy(string text) { return ParseHexInteger(text); }
    public static int adfe(string text) { return ParseHexInteger(text); }
    public static bool waa(string text) { return ParseBoolean(text); }

    // double / float from text
    public static double ParseDouble(string text) { return ParseDoubleInvariant(text); }
    public static double ParseDoubleOrNaN(string text) { return ParseDoubleInvariant(text); }
    public static double ToDouble(string text) { return ParseDoubleInvariant(text); }
    public static double adfm(string text) { return ParseDoubleInvariant(text); }
    public static double adfo(string text) { return ParseDoubleInvariant(text); }
    public static double wai(string text) { return ParseDoubleInvariant(text); }
    public static double waj(string text) { return ParseDoubleInvariant(text); }
    public static double __ne629fa6598d732768f7c726b(string text) { return ParseDoubleInvariant(text); }
    public static float ParseFloat(string text) { return ParseSingle(text); }
    public static float ParseLength(string text) { return ParseSingle(text); }
    public static float ParseValue(string text) { return ParseSingle(text); }
    public static float ParseDistance(string text) { return ParseSingle(text); }
    public static float ParseNumber(string text) { return ParseSingle(text); }
    public static float adfp(string text) { return ParseSingle(text); }

    // dates
    public static System.DateTime ParseDateTime(string text) { return ParseDateUniversal(text); }
    public static System.DateTime adfh(string text) { return ParseDateUniversal(text); }
    public static System.DateTime adfv(string text) { return ParseDateUniversal(text); }
    public static System.DateTime wab(string text) { return ParseDateUniversal(text); }
    public static string FormatDateTime(System.DateTime date) { return FormatDateLong(date); }
    public static string FormatDate(System.DateTime date) { return FormatDateLong(date); }
    public static int adfk(System.DateTime date) { return PackDateTime(date); }

    // text from numbers
    public static string ToText(int value) { return FormatIntegerInvariant(value); }
    public static string FormatInt32(int value) { return FormatIntegerInvariant(value); }
    public static string FormatInt(int value) { return FormatIntegerInvariant(value); }
    public static string FormatNumber(int value) { return FormatIntegerInvariant(value); }
    public static string FormatNumber(double value) { return FormatDoubleInvariant(value); }
    public static string FormatUInt32(uint value) { return FormatUnsignedDefault(value); }
    public static string FormatDouble(double value) { return FormatDoubleInvariant(value); }
    public static string wag(int value) { return FormatIntegerInvariant(value); }
    public static string wag(double value) { return FormatDoubleInvariant(value); }
    public static string wan(int value) { return FormatIntegerInvariant(value); }
    public static string wak(int value) { return FormatIntegerInvariant(value); }
    public static string adfq(int value) { return FormatIntegerInvariant(value); }
    public static string adfv(int value) { return FormatIntegerInvariant(value); }
    public static string adfg(int value) { return FormatIntegerInvariant(value); }
    public static string adfi(double value) { return FormatDoubleInvariant(value); }
    public static string adfk(double value) { return FormatDoubleInvariant(value); }
    public static string adfm(double value) { return FormatDoubleInvariant(value); }
    public static string ToFixedText(int value) { return FormatIntegerInvariant(value); }
    public static string ToFixedText(double value) { return FormatDoubleInvariant(value); }
    public static string __n3fdba35f04dc8c462986c992(int value) { return FormatIntegerInvariant(value); }
    public static string __n3fdba35f04dc8c462986c992(double value) { return FormatDoubleInvariant(value); }
    public static string __n6b86b273ff34fce19d6b804e(double value) { return FormatDoubleInvariant(value); }
    public static string __n5feceb66ffc86f38d952786c(double value) { return FormatDoubleInvariant(value); }
    public static string __n19581e27de7ced00ff1ce50b(int value) { return FormatIntegerInvariant(value); }
    public static string __n19581e27de7ced00ff1ce50b(double value) { return FormatDoubleInvariant(value); }
    public static string __nd4735e3a265e16eee03f5971(double value) { return FormatDoubleInvariant(value); }
    public static string wae(bool value) { return FormatBoolean(value); }
    public static string adfk(bool value) { return FormatBoolean(value); }

    // hexadecimal text: the HexConverter copy HtmlColorCodec.cs formats IntToHex/ColorToHex with FormatIntegerPadSeven
    public static string wae(int value) { return FormatIntegerPadSeven(value); }

    public static int wam(string text) { return ParseIntegerStrict(text); }

    // names of the same class as WelriTec.9.cs FormatHelper, NmlPropertyReader and FieldValueWriter call it (sprẬ)
    public static string FormatDateTimeCompact(System.DateTime date) { return FormatDateLong(date); }
    public static System.DateTime ParseInvariantDateTime(string text) { return ParseDateUniversal(text); }
    public static int ParseIntegerInvariant(string text) { return ParseIntegerOrMin(text); }
    public static int ParseIntFromFloat(string text) { return ParseRoundedInt(text); }
    public static string FormatDoubleThreeDecimals(double value) { return FormatDoubleWidthFour(value); }
    public static string ᜍ(int value) { return FormatIntegerInvariant(value); }
    public static double ᜍ(string text) { return ParseDoubleInvariant(text); }
    public static string ᜉ(int value) { return FormatIntegerInvariant(value); }
    public static int ᜑ(string text) { return ParseIntegerStrict(text); }
    public static int ᜊ(string text) { return ParseIntegerStrict(text); }
    public static int ᜃ(string text) { return ParseHexOrMin(text); }
    public static string ᜃ(double value) { return FormatDoubleInvariant(value); }
    public static double ᜏ(string text) { return ParseDoubleInvariant(text); }
    public static double ᜐ(string text) { return ParseDoubleInvariant(text); }
    public static int ᜄ(string text) { return ParseHexInteger(text); }
    public static long ᜅ(string text) { return ParseLongInvariant(text); }
    public static string ᜀ(int value) { return wae(value); }

    // culture separators
    public static char adfg() { return GetDecimalSeparatorChar(); }
}
