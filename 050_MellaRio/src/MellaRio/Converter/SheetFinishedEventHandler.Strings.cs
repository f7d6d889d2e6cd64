// Hidden-string host of the converter: the code passes its hidden strings to b, which no folder holds.
// It returns its text argument unchanged (no decoding).
namespace MellaRio.Converter
{
    partial class SheetFinishedEventHandler
    {
        internal static string b(string text, int key) { return text; }
    }
}
