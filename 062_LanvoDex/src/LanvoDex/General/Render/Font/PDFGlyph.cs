/*
 * Holds one glyph as its source character, name, optional outline and advance vector; the
 * constructor without a path leaves Shape null, so callers must allow for a glyph with no outline.
 */
using System;
using System.Text;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace LanvoDex.General.Render.Font
{
    public class PDFGlyph
    {
        char src;
        string name;
        private PointF advance;
        private byte[] encoding;
        private string[] fourDimension;

        private GraphicsPath shape;

        PdfPageBase page;
        public PDFGlyph(char src, string name, GraphicsPath shape,PointF advance)
        {
            this.shape = shape;
            this.advance = advance;
            this.src = src;
            this.name = name;
        }

        public PDFGlyph(char src, string name, PointF advance)
        {
            this.advance = advance;
            this.src = src;
            this.name = name;
        }
        public GraphicsPath Shape
        {
            get { return shape; }
        }

        public PointF Advance
        {
            get { return advance; }
        }

        /// <summary>
        /// The character is the only value that can change after construction; name, outline and
        /// advance stay fixed.
        /// </summary>
        public char Char
        {
            get { return src; }
            set { src = value; }
        }

        public string Name
        {
            get { return name; }
        }
        public PdfPageBase Page
        {
            get { return page; }
        }
        /// <summary>
        /// Yields the name alone, or an empty string when the name is null, since
        /// StringBuilder.Append skips null.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(name);
            return builder.ToString();

        }

        // 015 PDFFontViewer.Dispose drops each cached glyph's outline (as 015's PDFGlyph does).
        public void Dispose()
        {
            // Drops only this object's reference, so Shape returns null afterwards; the path
            // object itself is left to anyone else holding it.
            if (this.shape != null)
                this.shape = null;
        }

    }
}
