// Other names under which the XML readers and writers call NumberFormatter3's invariant text forms of numbers and
// flags (ValueConverter4 is the name most of them give the class): each forwards to the member of NumberFormatter3.cs.
global using ValueConverter4 = global::NumberFormatter3;

internal static partial class NumberFormatter3
{
  // Integer to text and back.
  internal static string adtj(int value) => IntToString(value);
  internal static string FormatInt(int value) => IntToString(value);
  internal static int adtl(string text) => ParseInt(text);
  internal static int ToInt32(string text) => ParseInt(text);

  // Number to text and back.
  internal static string FormatNumber(double value) => DoubleToString(value);
  internal static double ToDouble(string text) => ParseDouble(text);

  // Flag from its text.
  internal static bool advo(string text) => ParseBool(text);
  internal static bool ToBoolean(string text) => ParseBool(text);
}
