/*
 * Reads a Type 3 font dictionary into glyph-name mappings, a font matrix, character procedures, a
 * bounding box and a width table indexed from the first character code. The constructor fills
 * _glyphNames from the base font and then from the encoding dictionary. It stores the font matrix
 * in _vmtx, shifted by the descriptor's bounding-box height when a descriptor exists. GetGlyph
 * finds a glyph by name and returns an offset derived from _vmtx. Each GetGlyph call also prepends
 * a further translation to the shared _vmtx, so an offset depends on earlier calls.
 */
namespace Spire.PdfViewer.Font
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;
    using SL.Graphics;
    using Spire.PdfViewer.SL.IO;
    using Spire.PdfViewer.SL.SLSystem.Text;
    using Decode.Jpeg2000.Icc.Lut;

    public class Type3Font : PDFFontViewer
    {
        internal Type3Font(string key, IPdfPrimitive obj, PdfFontObject basefont, Font.PDFFontDescriptor descEntry)
            : base(key, descEntry)
        {
            // dictionary to hold the glyph-chracter map. We need to do this, because type 3 fonts can have
            // custom encodings too, so we can't use Encoding, because it doesn't support custom ones
            _glyphNames = new Dictionary<string, PdfFontObject>();

            // Base font names go in first; the encoding dictionary below is applied to the same
            // map afterwards.
            if (basefont != null)
                PDFFontViewer.FillGlyphNames((IDictionary)_glyphNames, (PDFDictionary)basefont);

            // parse /FontMatrix
            IPdfPrimitive p = GetValue(obj, LookUpTableFPInterp.Decode("\u0061\u0083\u005a", 10));
            if (p is PdfIndirectReference)
                p = (p as PdfIndirectReference).GetObject() as PDFArray;

            // The six entries are the a b c d e f of an affine matrix, copied in order into _vmtx.
            float[] fontMatrix = new float[6];

            for (int i = 0; i < 6; i++)
                fontMatrix[i] = ((p as PDFArray).Get(i) as PDFNumber).FloatValue();

            _vmtx = new Matrix(fontMatrix[0], fontMatrix[1], fontMatrix[2], fontMatrix[3], fontMatrix[4], fontMatrix[5]);

            // Without a descriptor, the font matrix is kept exactly as read.
            if (Descriptor != null)
            {
                 // Translate the font matrix so that it goes from the font's origin to the top left corner.
                XMatrix m = new XMatrix();
                m.M11 = _vmtx.M11;
	            m.M12 = _vmtx.M12;
	            m.M21 = _vmtx.M21;
	            m.M22 = _vmtx.M22;
	            m.OffsetX = _vmtx.OffsetX;
                m.OffsetY = _vmtx.OffsetY;
                // Prepends a shift of zero horizontally and minus the bounding-box height
                // vertically, e.g. a height of 1000 prepends (0, -1000) before the font matrix.
                double x = 0 - 0; System.Drawing.RectangleF tempRect = this.Descriptor.FontBBox; double y = 0 - tempRect.Height;
                m.TranslatePrepend(x, y);
                // The shifted values are copied back field by field because the working copy is an
                // XMatrix while _vmtx is a WPF Matrix.
                _vmtx.M11 = m.M11;
	            _vmtx.M12 = m.M12;
	            _vmtx.M21 = m.M21;
	            _vmtx.M22 = m.M22;
	            _vmtx.OffsetX = m.OffsetX;
                _vmtx.OffsetY = m.OffsetY;
            }

            // encodings can contain Differences
            PDFDictionary fontEncoding = GetValue(obj, LookUpTableFPInterp.Decode("", 10)) as PDFDictionary;
            if (fontEncoding != null)
                PDFFontViewer.FillGlyphNames((IDictionary)_glyphNames, fontEncoding);

            // Glyph procedures keyed by glyph name; GetGlyph looks names up here.
            _charProcs = GetValue(obj, LookUpTableFPInterp.Decode("", 10)) as PDFDictionary;
            _fontBBox = PDFFontViewer.GetRectangle(GetValue(obj, LookUpTableFPInterp.Decode("", 10)));

            IPdfPrimitive widthsPrim = GetValue(obj, LookUpTableFPInterp.Decode("", 10));
            if (widthsPrim is PdfIndirectReference)
                widthsPrim = (widthsPrim as PdfIndirectReference).GetObject();
            PDFArray widths = widthsPrim as PDFArray;
            // Entry i holds the width for character code _firstChar + i.
            _widths = new float[widths.Count()];
            for (int i = 0; i < widths.Count(); i++)
                _widths[i] = (widths.Get(i) as PDFNumber).FloatValue();

            _firstChar = (GetValue(obj, LookUpTableFPInterp.Decode("", 10)) as PDFNumber).IntValue();
            _lastChar = (GetValue(obj, LookUpTableFPInterp.Decode("", 10)) as PDFNumber).IntValue();
        }



        public int FirstChar {
            get {
                return _firstChar;
            }
        }
        public int LastChar {
            get {
                return _lastChar;
            }
        }

        protected internal override PDFGlyph GetGlyph(char src, string name)
        {
            // A glyph can only be found by name, so a missing name throws, with the numeric code
            // appended to the message.
            if (name == null)
                throw new ArgumentException(LookUpTableFPInterp.Decode("\u0070\u0076\n\u001a|\u0070\u0076\u0014k~\u002b", 11) + (int)src);

            // A name with no procedure yields an empty path at the origin, so the glyph draws
            // nothing.
            IPdfPrimitive charProc = _charProcs.Get(name);
            if (charProc == null)
                return new PDFGlyph(src, name, new WPFGraphicsPath(), new Point(0, 0));

            try
            {
                // With _firstChar 32, code 65 reads _widths[33]; codes outside the table get width
                // 0.
                int widthIndex = src - _firstChar;
                float width = (widthIndex >= 0 && widthIndex < _widths.Length) ? _widths[widthIndex] : 0f;
                var xOffset = _fontBBox.Left + width;
                Point pointOffset = new Point(xOffset, _fontBBox.Y);
                var textMatrix = new XMatrix();
                textMatrix.M11 = _vmtx.M11;
                textMatrix.M12 = _vmtx.M12;
                textMatrix.M21 = _vmtx.M21;
                textMatrix.M22 = _vmtx.M22;
                textMatrix.OffsetX = _vmtx.OffsetX;
                textMatrix.OffsetY = _vmtx.OffsetY;

                // The translation is prepended and then written back into _vmtx, so it stays and
                // adds up across calls.
                textMatrix.TranslatePrepend(pointOffset.X, pointOffset.Y);
                _vmtx.M11 = textMatrix.M11;
                _vmtx.M12 = textMatrix.M12;
                _vmtx.M21 = textMatrix.M21;
                _vmtx.M22 = textMatrix.M22;
                _vmtx.OffsetX = textMatrix.OffsetX;
                _vmtx.OffsetY = textMatrix.OffsetY;

                // The returned glyph carries only this offset, not a path.
                Point offsetPoint = new Point(_vmtx.OffsetX, _vmtx.OffsetY);
                return new PDFGlyph(src, name, offsetPoint);
            }
            catch (System.IO.IOException)
            {
                return null;
            }
        }
    }
}
