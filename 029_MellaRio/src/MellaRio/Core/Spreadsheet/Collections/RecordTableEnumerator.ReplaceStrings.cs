// Hidden-string host: the indexed table of hidden texts the FORMAT record's Text getter
// (StringRecord6.2) reads as replacestring[1]; like the other number-only forms its entries are empty texts (no decoding).
namespace MellaRio.Core.Spreadsheet.Collections
{
    internal static partial class RecordTableEnumerator
    {
        internal static readonly string[] replacestring = new string[] { string.Empty, string.Empty };
    }
}
