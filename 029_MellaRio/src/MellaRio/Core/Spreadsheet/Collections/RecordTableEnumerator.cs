// Hidden-string host: the code passes its hidden strings to these members, which no folder holds.
// Each returns its text argument unchanged (no decoding); the forms that pass only a number return an empty text.
namespace MellaRio.Core.Spreadsheet.Collections
{
    internal static partial class RecordTableEnumerator
    {
        internal static string b(string text, int key) { return text; }
        internal static string b(int index) { return string.Empty; }
        internal static string b(int index, int key) { return string.Empty; }
        internal static string b(int index, uint key) { return string.Empty; }
        internal static string GetString(string text, int key) { return text; }
        internal static string getString(string text, int key) { return text; }
        internal static string getString(int index, int key) { return string.Empty; }
        internal static string DecodeString(string text, int key) { return text; }
        internal static string Decode(string text, int key) { return text; }
        internal static string Decrypt(string text, int key) { return text; }
        internal static string decrypt(string text, int key) { return text; }
        internal static string DecryptString(string text, int key) { return text; }
        internal static string GetText(string text, int key) { return text; }
        internal static string ToSmallString(string text, int key) { return text; }
        internal static string Item(string text, int key) { return text; }
        internal static string SetDefaultValue(string text, int key) { return text; }
        internal static string Convert(string text, int key) { return text; }
        internal static string DecodeText(string text, int key) { return text; }
        internal static string GetResourceString(string text, int key) { return text; }
        internal static string ResolveString(string text, int key) { return text; }
        internal static string Get(int index) { return string.Empty; }
        internal static string my(int index) { return string.Empty; }
        internal static string fTo(int table, int index) { return string.Empty; }
        internal static int f() { return 0; }
        internal static int c() { return 0; }
        // the number-only form under the nested host the page renderer names (ImageRenderer.BuildCellLayout: j_.b(number, key))
        internal static class j_ { internal static string b(int index, int key) { return string.Empty; } }
    }
}
