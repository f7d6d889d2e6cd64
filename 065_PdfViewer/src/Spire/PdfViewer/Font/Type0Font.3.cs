/*
 * Builds a composite font from the array of descendant fonts in the base object. Glyph lookups
 * always go to the first of those descendants, so the other entries are only reachable through
 * GetDescendantFont.
 */
using System.Windows;
using Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut;
namespace Spire.PdfViewer.Font
{
    public class Type0Font : PDFFontViewer
    {
        internal Type0Font(string key, PDFPrimitive baseObj, PDFFontDescriptor des)
            : base(key, des)
        {
            var fonts = (PDFArrayViewer)null;
            var keyIndex = 8;
            var val = PDFFontViewer.GetRelative(baseObj, LookUpTableFPInterp.b("", keyIndex));
            // The entry may be a dictionary that wraps the array, or the array itself. Either form
            // ends up as the same array before the descendants are built.
            if (val is PDFDictionaryViewer)
            {
                fonts = (val as PDFDictionaryViewer).GetValue() as PDFArrayViewer;
            }
            else
            {
                fonts = val as PDFArrayViewer;
            }
            this.descendantFonts = new PDFFontViewer[fonts.GetCount()];
            var i = 0;
            while (i < fonts.GetCount())
            {
                // Each item is resolved through GetFont with no resource dictionary, in array
                // order, so fontID 0 is the array's first entry.
                this.descendantFonts[i] = GetFont(fonts.GetItem(i), (PDFDictionary)null);
                i++;
            }
        }

        public PDFFontViewer GetDescendantFont(int fontID) { return this.descendantFonts[fontID]; }
        protected internal override PDFGlyph GetGlyph(char src, string name) { return GetDescendantFont(0).GetGlyph(src, name); }
        #region fields
        private PDFFontViewer[] descendantFonts;
        #endregion
    }
}
