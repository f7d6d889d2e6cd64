// Hidden-string host: the number-only form with a computed float index (RangeBounds.ToString in
// MellaRio.Wpf.16 passes ((float)key + n) * -1f); like the other number-only forms it returns an empty text (no decoding).
namespace MellaRio.Core.Spreadsheet.Collections
{
    internal static partial class RecordTableEnumerator
    {
        internal static string b(float index, int key) { return string.Empty; }
    }
}
