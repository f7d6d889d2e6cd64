// The font-dictionary lookups under the names 024 TextOperandParser calls them (PDFFontViewer.ᜁ(font, key) for an entry,
// PDFFontViewer.ᜀ(font, key) for a name: string.Format(..., ᜀ(descriptor, ...), ...)): ResolveFontObject / ResolveFontName.
namespace LanvoDex.General.Render.Font
{
    public abstract partial class PDFFontViewer
    {
        internal static PdfObject ᜁ(PdfObject obj, string key)
        {
            return ResolveFontObject(obj, key);
        }

        internal static string ᜀ(PdfObject obj, string key)
        {
            return ResolveFontName(obj, key);
        }

        // 015 OutlineFont / 062 CIDFontType2's name of the same entry lookup (PdfObject entry of a font dictionary).
        internal static PdfObject GetEntry(PdfObject obj, string key)
        {
            return ResolveFontObject(obj, key);
        }

        // 015/062 Type0Font's name of the same lookup (/DescendantFonts, /ToUnicode of the Type 0 font dictionary).
        internal static PdfObject GetDictionaryValue(PdfObject obj, string key)
        {
            return ResolveFontObject(obj, key);
        }

        // 062 PDFFontEncoding's name of the string-valued lookup (a CMap stream's /Filter, the CIDSystemInfo /Registry and
        // /Ordering).
        internal static string GetEntryString(PdfObject obj, string key)
        {
            return ResolveFontName(obj, key);
        }
    }
}
