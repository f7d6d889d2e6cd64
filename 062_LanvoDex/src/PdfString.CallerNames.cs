// The PDF string (062 copy) under the member names its callers in the other renderings use;
// each forwards to the member of this copy doing that work (Text, GetBytes, ForcedEncoding,
// Compare, RequiresUnicode, FormatDate).
using System;

internal partial class PdfString
{
    internal string Value { get { return Text; } set { Text = value; } }
    internal static string DateToString(System.DateTime dateTime) { return FormatDate(dateTime); }
    internal string GetText() { return Text; }
    internal string GetValue() { return Text; }
    internal string ReadText() { return Text; }
    internal void SetText(string value) { Text = value; }
    internal void SetValue(string value) { Text = value; }
    internal byte[] GetCachedBytes() { return GetBytes(); }
    internal void SetEncoding(ForceEncoding encoding) { ForcedEncoding = encoding; }
    internal static int CompareBytes(PdfString first, PdfString second) { return Compare(first, second); }
    internal static bool HasNonAsciiChars(string value) { return RequiresUnicode(value); }
    internal static string FromDate(DateTime date) { return FormatDate(date); }
    // The FDF import/export of the loaded form (PdfFormWidget): hex text to bytes (ToBytes), bytes to text
    // (BytesToString) and bytes to hex text (EscapeString).
    internal byte[] HexToBytes(string hex) { return ToBytes(hex); }
    internal static string ByteToString(byte[] bytes) { return BytesToString(bytes); }
    internal static string BytesToHex(byte[] bytes) { return EscapeString(bytes); }
}
