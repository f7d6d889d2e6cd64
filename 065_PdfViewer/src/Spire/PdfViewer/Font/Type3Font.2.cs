/*
 * Represents a font whose glyphs are defined by named character procedures. The constructor
 * gathers glyph names from the encodings, builds glyphTM from the six FontMatrix numbers, and
 * reads CharProcs, the bounding box, Widths and the FirstChar and LastChar codes. GetGlyph then
 * looks up a procedure by glyph name and offsets glyphTM by the bounding-box origin plus the
 * character's width. That offset is stored back into glyphTM, so later calls start from the matrix
 * left by earlier ones.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Spire.PdfViewer.SL.Graphics;

using Spire.PdfViewer.SL.SLSystem.Text;

namespace Spire.PdfViewer.Font
{
    /// <summary>
    /// Type3 Font.
    /// </summary>
    public partial class Type3Font : PDFFontViewer
    {
        #region Constructor
        internal Type3Font(string baseFont, PdfIndirectObject indirfont, PdfObject indirEncoding, PDFFontDescriptor fontDesc)
            : base(baseFont, fontDesc)
        {
            // Names come first from the encoding passed in and then from the font's own Encoding
            // dictionary, both into the same map, so the second pass is applied after the first.
            mGlyphNames = new Dictionary<string, PdfObject>();
            if (indirEncoding != null)
                UpdateGlyphNames(mGlyphNames, (PdfDictionary)indirEncoding);

            // FontMatrix may be direct or a reference, and its first six entries are read as
            // numbers in the order the Matrix constructor takes them.
            PdfIndirectObject fontmatrix = GetFontValue(indirfont, OpenPDFEx.FONTMATRIX);
            if (fontmatrix is PdfReference)
                fontmatrix = ((PdfReference)fontmatrix).GetObject() as PdfArray;
            float[] ma = new float[6];
            for (int index = 0; index < 6; index++)
                ma[index] = ((fontmatrix as PdfArray).GetObject(index) as PdfNumber).FloatValue();
            
            glyphTM = new Matrix(ma[0], ma[1], ma[2], ma[3], ma[4], ma[5]);
            // With a descriptor, the matrix is shifted by minus the descriptor's bounding-box
            // height. The values pass through an XMatrix for the prepend and are then copied back
            // element by element into glyphTM.
            if (Descriptor != null)
            {
                XMatrix m = new XMatrix();
                m.M11 = glyphTM.M11;
                m.M12 = glyphTM.M12;
                m.M21 = glyphTM.M21;
                m.M22 = glyphTM.M22;
                m.OffsetX = glyphTM.OffsetX;
                m.OffsetY = glyphTM.OffsetY;
                m.TranslatePrepend(0, -Descriptor.FontBBox.Height);
                glyphTM.M11 = m.M11;
                glyphTM.M12 = m.M12;
                glyphTM.M21 = m.M21;
                glyphTM.M22 = m.M22;
                glyphTM.OffsetX = m.OffsetX;
                glyphTM.OffsetY = m.OffsetY;
            }

            PdfDictionary dicEncoding = GetFontValue(indirfont, OpenPDFEx.ENCODING) as PdfDictionary;
            if (dicEncoding != null)
                UpdateGlyphNames(mGlyphNames, dicEncoding);

            mCharProcs = GetFontValue(indirfont, OpenPDFEx.CHARPROCS) as PdfDictionary;
            mBBox = GetRectangle(GetFontValue(indirfont, OpenPDFEx.FONTBBOX));

            // Widths may be direct or referenced, and each entry is read as a number, so
            // mWidths[0] belongs to the code given by FirstChar.
            PdfIndirectObject objWidths = GetFontValue(indirfont, OpenPDFEx.WIDTHS);
            PdfArray widths = (objWidths is PdfReference)
                ? ((PdfReference)objWidths).GetObject() as PdfArray
                : objWidths as PdfArray;
            this.mWidths = new float[widths.GetCount()];
            for (int index = 0; index < widths.GetCount(); index++)
                this.mWidths[index] = (widths.GetObject(index) as PdfNumber).FloatValue();
            // GetGlyph uses firstChar to turn a character code into an index into mWidths.
            firstChar = (GetFontValue(indirfont, OpenPDFEx.FIRSTCHAR) as PdfNumber).IntValue();
            lastChar = (GetFontValue(indirfont, OpenPDFEx.LASTCHAR) as PdfNumber).IntValue();
        }
        #endregion

        #region Property
        /// <summary>
        /// Gets the index of the first character defined in font.
        /// </summary>
        public int FirstChar
        {
            get { return firstChar; }
        }

        /// <summary>
        /// Gets the index of the last character defined.
        /// </summary>
        public int LastChar
        {
            get { return lastChar; }
        }
        #endregion

        #region GetGlyph
        /// <summary>
        /// Get glyph.
        /// </summary>
        /// <param name="src">Character.</param>
        /// <param name="name">Default glyph name.</param>
        /// <returns>Glyph.</returns>
        protected internal override PDFGlyph GetGlyph(char src, string name)
        {
            PdfIndirectObject idxCharDef;
            // A name is required because character procedures are looked up by name, and the
            // message carries the character code.
            if (name == null)
                throw new System.ArgumentException(OpenPDFEx.GLYDEFERR + (int)src);

            idxCharDef = mCharProcs.GetValue(name);
            if (idxCharDef != null)
            {
                try
                {
                    // For example, with firstChar 32 and src 'A' (65), widthIndex is 33; if
                    // mWidths has only 10 entries, x falls back to 0 instead of reading past the
                    // array.
                    int widthIndex = (int)src - firstChar;
                    float x = (widthIndex >= 0 && widthIndex < mWidths.Length) ? mWidths[widthIndex] : 0f;
                    Point offset = new Point(this.mBBox.Left + x, this.mBBox.Y);
                    XMatrix m = new XMatrix();
                    m.M11 = glyphTM.M11;
                    m.M12 = glyphTM.M12;
                    m.M21 = glyphTM.M21;
                    m.M22 = glyphTM.M22;
                    m.OffsetX = glyphTM.OffsetX;
                    m.OffsetY = glyphTM.OffsetY;
                    // The result is written back into glyphTM, so each call builds on the matrix
                    // left by the previous one and the offsets add up across calls.
                    m.TranslatePrepend(offset.X, offset.Y);
                    glyphTM.M11 = m.M11;
                    glyphTM.M12 = m.M12;
                    glyphTM.M21 = m.M21;
                    glyphTM.M22 = m.M22;
                    glyphTM.OffsetX = m.OffsetX;
                    glyphTM.OffsetY = m.OffsetY;
                    // The returned offset is the translation part of the updated matrix, not the
                    // raw point of bounding-box origin plus width.
                    offset = new Point(glyphTM.OffsetX, glyphTM.OffsetY);
                    return new PDFGlyph(src, name, offset);
                }
                catch (System.IO.IOException)
                {
                    return null;
                }
            }
            else
            {
                // A name with no character procedure yields a glyph with an empty path at the
                // origin rather than null.
                return new PDFGlyph(src, name, new WPFGraphicsPath(), new Point(0, 0));
            }
        }
        #endregion
    }
}
