/*
 * Represents a composite font whose glyphs come from descendant fonts. The constructor reads the
 * descendant array from the font dictionary, follows a reference to it if needed, and builds one
 * font viewer per entry into mFonts. Glyph lookup is always handed to the entry at index zero.
 */
using System;
using System.Windows;
using Spire.PdfViewer.SL.Graphics;
using Spire.PdfViewer.SL.SLSystem.Text;

namespace Spire.PdfViewer.Font
{
    /// <summary>
    /// Type0 Font.
    /// </summary>
    public partial class Type0Font : PDFFontViewer
    {
        #region Constructor
        internal Type0Font(string baseFont, PdfIndirectObject indirfont, PDFFontDescriptor fontDesc)
            : base(baseFont, fontDesc)
        {
            PdfArray desFonts = null;
            PdfIndirectObject idxDesFont;
            // The descendant entry may be stored directly as an array or as a reference to one, so
            // both forms are resolved to the same desFonts array.
            PdfIndirectObject objFont = GetFontValue(indirfont, OpenPDFEx.DESENDATS);
            if (objFont is PdfReference)
                desFonts = ((PdfReference)objFont).GetObject() as PdfArray;
            else
                desFonts = objFont as PdfArray;

            mFonts = new PDFFontViewer[desFonts.GetCount()];
            for (int index = 0; index < desFonts.GetCount(); index++)
            {
                idxDesFont = desFonts.GetObject(index);
                // Each entry becomes a font viewer built with a null descriptor, in array order,
                // so an index into mFonts matches the position in the descendant array.
                mFonts[index] = GetDocFont(idxDesFont, null);
            }
        }
        #endregion
    
        #region GetDescendantFont
        /// <summary>
        /// Get descendant font or CIDfont.
        /// </summary>
        /// <param name="fontID">Index.</param>
        /// <returns>Descendant font.</returns>
        public PDFFontViewer GetDescendantFont(int fontID)
        {
            // No range check is made here, so fontID must lie between zero and the descendant
            // count minus one.
            return this.mFonts[fontID];
        }
        #endregion
    
        #region GetGlyph
        /// <summary>
        /// Get glyph of given character.
        /// </summary>
        /// <param name="src">Character.</param>
        /// <param name="name">Name.</param>
        /// <returns>Glyph of font.</returns>
        protected internal override PDFGlyph GetGlyph(char src, string name)
        {
            // Only the first descendant is consulted, so any further descendants never supply
            // glyphs through this method.
            return GetDescendantFont(0).GetGlyph(src, name);
        }
        #endregion
    }
}
