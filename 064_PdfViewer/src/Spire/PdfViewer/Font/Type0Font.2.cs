/*
 * Builds a composite font whose descendant font viewers come from the DescendantFonts entry of the
 * font dictionary. GetGlyph hands every request to the first descendant.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Spire.PdfViewer.Font
{
    /// <summary> Type0 font. </summary>
    public partial class Type0Font : PDFFontViewer
    {
        internal Type0Font(String baseFont, PdfObject fontDictionary, PDFFontDescriptor descriptor) : base(baseFont, descriptor)
        {
            PdfArray descendants;
            PdfObject descendantsObject = GetFontDictionaryObject(fontDictionary, PdfName.DESCENDANTFONTS);

            // The entry may be stored inline or behind an indirect reference. It is resolved here
            // so that the loop below reads the array itself.
            if (descendantsObject is PdfIndirectReference)
                descendants = (((PdfIndirectReference)descendantsObject).GetDirectObject()) as PdfArray;
            else
                descendants = descendantsObject as PdfArray;

            this.DescendantFonts = new PDFFontViewer[descendants.Size()];
            int i = 0;
            while (i < descendants.Size())
            {
                // Each descendant viewer is created without resources and keeps its position from
                // the array.
                this.DescendantFonts[i] = GetFontViewer(descendants.Get(i), null);
                i++;
            }
        }

        public PDFFontViewer GetDescendantFont(int fontID)
        {
            return this.DescendantFonts[fontID];
        }

        protected internal override PDFGlyph GetGlyph(char src, string name)
        {
            // Only descendant 0 is used, whatever the character or name.
            return GetDescendantFont(0).GetGlyph(src, name);
        }
    }
}
