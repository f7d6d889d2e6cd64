// Hidden-string host: the code passes its hidden strings to these members, which no folder holds.
// Each returns its text argument unchanged (no decoding); the forms that pass only numbers return an empty text.
namespace MellaRio.Core.Converter.Spreadsheet.ExcelStyle
{
    internal partial class CellsColor
    {
        internal static string b(string text, int key) { return text; }
        internal static string Decode(string text, int key) { return text; }
        internal static string Decrypt(string text, int key) { return text; }
        internal static string DecodeText(string text, int key) { return text; }
        internal static string GetText(string text, int key) { return text; }
        internal static string GetString(string text, int key) { return text; }
        internal static string GetColor(string text, int key) { return text; }
        internal static string GetColorRGB(string text, int key) { return text; }
        internal static string Truncate(string text, int key) { return text; }
        internal static string _s0(int index) { return string.Empty; }
        internal static string c(int index, int key) { return string.Empty; }
    }
}
