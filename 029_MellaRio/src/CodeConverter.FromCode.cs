// The error-code helpers under the name most callers give them, ErrorConverter, and the callers' member names: the same
// static class as CodeConverter.cs (file error byte -> ErrorValue2 / error text, error text -> ErrorValue2, ErrorValue2
// -> text, "is an error text"); each forwards to the member of CodeConverter.cs with the same signature and work.
global using ErrorConverter = global::CodeConverter;

internal partial class CodeConverter
{
  // File error byte (0, 7, 15, 23, 29, 36, 42) to the error value, and to its text.
  internal static ErrorValue2 FromCode(byte value) => ByteToToken(value);
  internal static ErrorValue2 vyh(byte value) => ByteToToken(value);
  internal static string vyk(byte value) => ByteToText(value);
  internal static string ToText(byte value) => ByteToText(value);

  // Error value to its text.
  internal static string vyi(ErrorValue2 value) => FormatToken(value);
  internal static string ToText(ErrorValue2 value) => FormatToken(value);

  // Error text to the error value (success false, and the no-error code, for any other text).
  internal static ErrorValue2 vyk(string text, out bool success) => ParseToken(text, out success);
  internal static ErrorValue2 Parse(string text, out bool success) => ParseToken(text, out success);
  internal static ErrorValue2 ParseError(string text, out bool success) => ParseToken(text, out success);
  internal static ErrorValue2 FromText(string text, out bool success) => ParseToken(text, out success);

  // Whether a text is one of the error texts.
  internal static bool vyg(string text) => IsKnownKey(text);
  internal static bool vyh(string text) => IsKnownKey(text);
  internal static bool IsErrorText(string text) => IsKnownKey(text);
  internal static bool IsErrorValue(string text) => IsKnownKey(text);

  // The same with the last (eighth) error text marked.
  internal static bool vyi(string text, ref bool isLast) => TryMatchKey(text, ref isLast);

  internal static ItemKind vyi(int value, bool special) => ResolveSpecial(value, special);

  // Conditional-format operator byte (CF12 record, SheetRecordParser.8) to the operator: codes 0-8 are the enum's values,
  // as FormulaRecord2's own reader of the CF record takes them.
  internal static MellaRio.ComparisonOperatorType vyi(byte value) => (MellaRio.ComparisonOperatorType)value;
}
