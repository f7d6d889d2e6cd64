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

  // Numbers to their invariant text (the XML writers' attribute values).
  internal static string adru(int value) => IntToString(value);
  internal static string adru(uint value) => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
  internal static string adru(double value) => DoubleToString(value);

  // Number from its text (the XML readers' attribute values).
  internal static double adtk(string text) => ParseDouble(text);

  // The general number form of a cell too narrow for all digits (CellRecordWriter4.5, as ToGeneralString): scientific
  // and fixed forms of a number, fitted to a width; built-in date patterns 14 and 22.
  internal static string ardn(double value, int digits) => ToScientificString(value, digits);
  internal static string ardm(double value, int digits) => ToFixedString(value, digits);
  internal static string ardm(int width, string text, int charWidth, char fill) => FitScientificToWidth(width, text, charWidth, fill);
  internal static string ardn(int width, string text, int charWidth, char fill) => FitToWidth(width, text, charWidth, fill);
  internal static string ardn(int formatIndex, int country) => GetBuiltInFormat(formatIndex, country);

  // ARGB as eight hex digits (callers drop the first two for RRGGBB), and one colour byte as two.
  internal static string ardm(int argb) => argb.ToString("X8", System.Globalization.CultureInfo.InvariantCulture);
  internal static string ToHexPair(byte value) => value.ToString("X2", System.Globalization.CultureInfo.InvariantCulture);

  // An attribute's value, null when the node has no such attribute (StyleReader.7 tests both null and ""): the
  // attribute lookup of CellTokenMapper.GetCategoryKey.cs.
  internal static string adrv(System.Xml.XmlNode node, string name) => CellTokenMapper.GetAttributeValue(node, name);

  // Flag from its text.
  internal static bool advo(string text) => ParseBool(text);
  internal static bool ToBoolean(string text) => ParseBool(text);

  // One colour byte as two hex digits (CellReferenceHelper.ColorToHex's "#RRGGBB").
  internal static string ardt(byte value) => ToHexPair(value);

  // Formula text as the XML keeps it (no leading '='; CellTokenMapper.ParseTokenKind.cs) and cell/validation text with the
  // characters XML cannot hold written as _xHHHH_ (CellTokenMapper.cs).
  internal static string adtq(string formula) => CellTokenMapper.NormalizeFormula(formula);
  internal static string adrw(string text) => CellTokenMapper.EncodeName(text);

  // A range reference ("A1:B2", or one cell) read into a CellRange5 (StyleSheetReader4.2/4.4).
  internal static CellRange5 adsb(string reference)
  {
    int colon = reference.IndexOf(':');
    if (colon < 0)
      return CellRange5.Parse(reference, reference);
    return CellRange5.Parse(reference.Substring(0, colon), reference.Substring(colon + 1));
  }
  internal static CellRange5 ParseRange(string reference) => adsb(reference);

  // Integer as invariant text (SheetXmlWriter8.2's calculation attributes).
  internal static string ToInvariantString(int value) => IntToString(value);
}
