/*
 * Builds a font whose glyphs come from per-character procedures looked up by glyph name. The
 * constructor reads the font matrix, resources, procedure dictionary, bounding box, widths and
 * character range from the base object. When a descriptor exists, it also shifts the matrix by the
 * descriptor box height. GetGlyph then finds a glyph's procedure by name, picks its width by
 * character code and places the glyph at the matrix offset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media;
using Spire.PdfViewer.SL.SLSystem.Text;
using Spire.PdfViewer.SL.Graphics;
using Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut;
namespace Spire.PdfViewer.Font
{
    public class Type3Font : PDFFontViewer
    {
        internal Type3Font(string key, PDFPrimitive baseObj, PDFDictionary dict, PDFFontDescriptor des)
            : base(key, des)
        {
            var keyIndex = 9;
            this.resources = new Dictionary<string, PDFDictionary>();
            // Resources from the passed dictionary are merged first. The font's own resources are
            // merged into the same map afterwards.
            if (dict != null)
            {
                PDFFontViewer.MergeResources(this.resources, (PDFDictionaryObject)dict);
            }
            var matrixObj = PDFFontViewer.GetRelative(baseObj, LookUpTableFPInterp.b("", keyIndex));
            // A dictionary wrapper is unwrapped to its array. The six numbers then fill a WPF
            // Matrix in M11, M12, M21, M22, OffsetX, OffsetY order.
            if (matrixObj is PDFDictionaryViewer)
            {
                matrixObj = (matrixObj as PDFDictionaryViewer).GetValue() as PDFArrayViewer;
            }
            var matrix = new float[6];
            for (int i = 0; i < 6; ++i)
            {
                matrix[i] = ((matrixObj as PDFArrayViewer).GetItem(i) as PDFNumberViewer).ToFloat();
            }
            this.fontMatrix = new Matrix((double)matrix[0], matrix[1], matrix[2], matrix[3], matrix[4], matrix[5]);
            if (Descriptor != null)
            {
                // The matrix is copied into an XMatrix so a translation of (0, -box height) can be
                // prepended. The result is then copied back into fontMatrix one element at a time.
                var xm = new XMatrix();
                xm.M11 = this.fontMatrix.M11;
                xm.M12 = this.fontMatrix.M12;
                xm.M21 = this.fontMatrix.M21;
                xm.M22 = this.fontMatrix.M22;
                xm.OffsetX = this.fontMatrix.OffsetX;
                xm.OffsetY = this.fontMatrix.OffsetY;
                var offsetX = 0d;
                var bbox = Descriptor.FontBBox;
                xm.TranslatePrepend(offsetX, -bbox.Height);
                this.fontMatrix.M11 = xm.M11;
                this.fontMatrix.M12 = xm.M12;
                this.fontMatrix.M21 = xm.M21;
                this.fontMatrix.M22 = xm.M22;
                this.fontMatrix.OffsetX = xm.OffsetX;
                this.fontMatrix.OffsetY = xm.OffsetY;
            }
            var fontResources = PDFFontViewer.GetRelative(baseObj, LookUpTableFPInterp.b("", keyIndex)) as PDFDictionaryObject;
            if (fontResources != null)
            {
                PDFFontViewer.MergeResources(this.resources, fontResources);
            }
            this.charProcs = PDFFontViewer.GetRelative(baseObj, LookUpTableFPInterp.b("", keyIndex)) as PDFDictionaryObject;
            this.fontBBox = PDFFontViewer.GetRectangle(PDFFontViewer.GetRelative(baseObj, LookUpTableFPInterp.b("", keyIndex)));
            // Widths keep their array order, so widths[k] is the width of character code firstChar
            // + k.
            var widthArray = (PDFFontViewer.GetRelative(baseObj, LookUpTableFPInterp.b("", keyIndex)) as PDFDictionaryViewer).GetValue() as PDFArrayViewer;
            this.widths = new float[widthArray.GetCount()];
            var w = 0;
            while (w < widthArray.GetCount())
            {
                this.widths[w] = (widthArray.GetItem(w) as PDFNumberViewer).ToFloat();
                w++;
            }
            this.firstChar = (PDFFontViewer.GetRelative(baseObj, LookUpTableFPInterp.b("", keyIndex)) as PDFNumberViewer).ToInt();
            this.lastChar = (PDFFontViewer.GetRelative(baseObj, LookUpTableFPInterp.b("", keyIndex)) as PDFNumberViewer).ToInt();
        }

        public int FirstChar { get { return this.firstChar; } }
        public int LastChar { get { return this.lastChar; } }
        protected internal override PDFGlyph GetGlyph(char src, string name)
        {
            var messageIndex = 16;
            var proc = (PDFPrimitive)null;
            var pDFGlyph = (PDFGlyph)null;
            float width;
            // Procedures are found only by name, so a null name raises an exception whose message
            // ends with the numeric character code.
            if (name == null)
            {
                throw new ArgumentException(string.Concat(LookUpTableFPInterp.b("", messageIndex), (int)src));
            }
            proc = this.charProcs.Lookup(name);
            // A name with no procedure gives a glyph with an empty path at (0, 0) instead of an
            // exception.
            if (proc == null)
            {
                return new PDFGlyph(src, name, new WPFGraphicsPath(), new Point(0, 0));
            }
            try
            {
                // The width index is the code minus firstChar. For example, with firstChar 32, 'A'
                // (65) reads widths[33]. A code below firstChar or past the array's end gets width
                // 0.
                var widthIndex = src - this.firstChar;
                width = (widthIndex >= 0 && widthIndex < this.widths.Length) ? this.widths[widthIndex] : 0f;
                // The translation point is the box's left edge plus the character width, at the
                // box's Y. For example, with Left 0 and width 500, the point is (500, Y).
                Point p = new Point(this.fontBBox.Left + width, this.fontBBox.Y);
                XMatrix xs = new XMatrix();
                xs.M11 = this.fontMatrix.M11;
                xs.M12 = this.fontMatrix.M12;
                xs.M21 = this.fontMatrix.M21;
                xs.M22 = this.fontMatrix.M22;
                xs.OffsetX = this.fontMatrix.OffsetX;
                xs.OffsetY = this.fontMatrix.OffsetY;
                xs.TranslatePrepend(p.X, p.Y);
                this.fontMatrix.M11 = xs.M11;
                this.fontMatrix.M12 = xs.M12;
                this.fontMatrix.M21 = xs.M21;
                this.fontMatrix.M22 = xs.M22;
                this.fontMatrix.OffsetX = xs.OffsetX;
                this.fontMatrix.OffsetY = xs.OffsetY;
                // The glyph is positioned at the matrix offset as it stands after the prepended
                // translation.
                p = new Point(this.fontMatrix.OffsetX, this.fontMatrix.OffsetY);
                pDFGlyph = new PDFGlyph(src, name, p);
            }
            catch (IOException)
            {
                // An IOException while building the glyph makes the method return null instead of
                // a glyph.
                pDFGlyph = null;
            }
            return pDFGlyph;
        }
        #region fields
        /// <summary>
        /// Merged resource map, filled from both the passed dictionary and the font's own
        /// resources.
        /// </summary>
        private Dictionary<string, PDFDictionary> resources;
        /// <summary>
        /// Maps glyph names to their procedures; GetGlyph uses it to decide between an empty glyph
        /// and a positioned one.
        /// </summary>
        private PDFDictionaryObject charProcs;
        /// <summary>
        /// Box whose left edge and Y set the translation in GetGlyph.
        /// </summary>
        private System.Drawing.RectangleF fontBBox;
        private Matrix fontMatrix;
        /// <summary>
        /// Indexed by character code minus firstChar.
        /// </summary>
        private float[] widths;
        private int firstChar;
        private int lastChar;
        #endregion
    }
}
