/*
 * Reads a Type 3 font's dictionary: it gathers glyph resources into one name-keyed map, turns the
 * six-number font matrix into a drawing Matrix, and loads a width table with its first and last
 * character codes. GetGlyph finds the glyph entry by name and picks a width by character code
 * minus FirstChar. It then translates the instance's Matrix and returns that matrix's current
 * offset. The translation changes shared state on every call, so each returned offset depends on
 * the glyphs requested before it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

namespace Spire.PdfViewer.Font
{
    public partial class Type3Font : PDFFontViewer
    {
        internal Type3Font(String baseFont, PdfObject fontDictionary, PdfResource resources, PDFFontDescriptor descriptor) : base(baseFont, descriptor)
        {
            PdfObject matrixObject;
            float[] values;
            int index;
            PdfDictionary resourceDictionary;
            PdfObject widthsObject;
            PdfArray widths;
            int widthIndex;

            this.Glyphs = new Dictionary<String, PdfResource>();

            if (resources != null)
            {
                // Resources passed in are stored first. Entries from the dictionary's own
                // Resources entry go into the same map afterwards.
                StoreResources(this.Glyphs, (PdfDictionary)resources);
            }

            matrixObject = GetFontDictionaryObject(fontDictionary, PdfName.FONTMATRIX);
            if (matrixObject is PdfIndirectReference)
                matrixObject = ((PdfIndirectReference)matrixObject).GetDirectObject() as PdfArray;

            values = new float[6];
            index = 0;
            while (index < 6)
            {
                // The six numbers map in order to Matrix(m11, m12, m21, m22, dx, dy).
                values[index] = ((matrixObject as PdfArray).Get(index) as PdfNumber).FloatValue();
                index++;
            }
            this.Matrix = new Matrix(values[0], values[1], values[2], values[3], values[4], values[5]);

            if (Descriptor != null)
            {
                // Translate prepends by default, so this shift acts in font units before the font
                // matrix. For example, a bounding box 1000 high moves the origin by -1000.
                this.Matrix.Translate(0, -1 * Descriptor.FontBBox.Height);
            }

            resourceDictionary = GetFontDictionaryObject(fontDictionary, PdfName.RESOURCES) as PdfDictionary;
            if (resourceDictionary != null)
            {
                StoreResources(this.Glyphs, resourceDictionary);
            }

            this.GlyphProcs = GetFontDictionaryObject(fontDictionary, PdfName.ENCODING) as PdfDictionary;
            this.Bounds = GetRectangle(GetFontDictionaryObject(fontDictionary, PdfName.FONTBBOX));

            widthsObject = GetFontDictionaryObject(fontDictionary, PdfName.DIFFERENCES);
            if (widthsObject is PdfIndirectReference)
                widths = ((PdfIndirectReference)widthsObject).GetDirectObject() as PdfArray;
            else
                widths = widthsObject as PdfArray;

            // Slot 0 of the width table belongs to FirstChar, not to character code 0.
            this.GlyphWidths = new float[widths.Size()];
            widthIndex = 0;
            while (widthIndex < widths.Size())
            {
                this.GlyphWidths[widthIndex] = (widths.Get(widthIndex) as PdfNumber).FloatValue();
                widthIndex++;
            }

            this.firstChar = (GetFontDictionaryObject(fontDictionary, PdfName.FIRSTCHAR) as PdfNumber).IntValue();
            this.lastChar = (GetFontDictionaryObject(fontDictionary, PdfName.LASTCHAR) as PdfNumber).IntValue();
        }

        public Int32 FirstChar
        {
            get
            {
                return this.firstChar;
            }
        }

        public Int32 LastChar
        {
            get
            {
                return this.lastChar;
            }
        }

        protected internal override PDFGlyph GetGlyph(char src, String name)
        {
            if (name == null)
                throw new ArgumentException("No glyph name for character " + (int)src);

            PdfObject glyph = this.GlyphProcs.Get(name);
            if (glyph == null)
                return new PDFGlyph(src, name, new GraphicsPath(), new PointF(0, 0));

            try
            {
                // The character code is rebased onto the table. For example, with FirstChar 32,
                // 'A' (65) reads GlyphWidths[33].
                float width = this.GlyphWidths[src - this.firstChar];
                PointF offset = new PointF(this.Bounds.Left + width, this.Bounds.Y);
                // This adds to the offset already held in the Matrix, so repeated calls keep
                // moving it. The glyph receives the resulting absolute offset.
                this.Matrix.Translate(offset.X, offset.Y);
                offset = new PointF(this.Matrix.OffsetX, this.Matrix.OffsetY);
                return new PDFGlyph(src, name, offset);
            }
            catch (IOException)
            {
                return null;
            }
        }

    }
}
