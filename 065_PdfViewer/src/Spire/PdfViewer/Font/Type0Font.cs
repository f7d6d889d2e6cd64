/*
 * Builds a composite font from the DescendantFonts entry, resolving that entry inline or through a
 * reference and creating one viewer font per array element; glyph lookups then go to the first
 * descendant.
 */
namespace Spire.PdfViewer.Font
{
    /// <summary>This is the central Type0 font class.</summary>
    public class Type0Font : PDFFontViewer
    {
        private long serialVersionUID;
        private int fontFlags;
        private float fontScale;
        private bool[] usedChars;
        private byte[] charBytes;
        private int byteCount;
        internal PDFFontViewer[] descendantFonts;

        internal Type0Font(string fontName, PdfObject dict, PDFFontDescriptor descriptor)
            : base(fontName, descriptor)
        {
            PdfArray descArray = null;
            int i;
            // DescendantFonts may be stored directly or as an indirect reference, so both forms
            // are resolved to an array.
            PdfObject newFont = PDFFontViewer.GetEntry(dict, "DescendantFonts");
            if (newFont is PdfReference)
            {
                descArray = ((PdfReference)newFont).Dereference() as PdfArray;
            }
            else
            {
                descArray = newFont as PdfArray;
            }
            descendantFonts = new PDFFontViewer[descArray.Count()];
            for (i = 0; i < descArray.Count(); i++)
            {
                descendantFonts[i] = PDFFontViewer.CreateFont(descArray.Get(i), null);
            }
        }

        /// <summary>
        /// The index is not range-checked, so an out-of-range fontID throws
        /// IndexOutOfRangeException.
        /// </summary>
        public PDFFontViewer GetDescendantFont(int fontID)
        {
            return descendantFonts[fontID];
        }

        /// <summary>
        /// Only descendant 0 is consulted, so later descendants never supply glyphs here.
        /// </summary>
        protected internal override PDFGlyph GetGlyph(char src, string name)
        {
            return GetDescendantFont(0).GetGlyph(src, name);
        }
    }
}
