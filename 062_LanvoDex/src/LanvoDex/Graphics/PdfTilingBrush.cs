using System;
using System.Drawing;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// A brush that fills with a repeated tile (a tiling pattern, PatternType 1). The tile is drawn on
    /// <see cref="Graphics"/>; the brush sets the Pattern colour space and selects the pattern by its
    /// resource name. Written from its callers, over PdfTemplate, which holds the tile's content stream,
    /// resources and bounding box.
    /// </summary>
    public sealed class PdfTilingBrush : PdfBrush, IPdfWrapper
    {
        private readonly PdfTemplate tile;
        private readonly RectangleF box;

        public PdfTilingBrush(SizeF size) : this(new RectangleF(PointF.Empty, size))
        {
        }

        /// <summary>A tile for a brush used on the given page; the tile keeps its own content stream and resources.</summary>
        public PdfTilingBrush(RectangleF rectangle, PdfNewPage page) : this(rectangle)
        {
        }

        public PdfTilingBrush(RectangleF rectangle)
        {
            box = rectangle;
            tile = new PdfTemplate(rectangle.Size);
            PdfStream content = tile.content;
            content.SetName("Type", "Pattern");
            content.Remove("Subtype");
            content.SetProperty("PatternType", new PdfNumber(1));
            content.SetProperty("PaintType", new PdfNumber(1));
            content.SetProperty("TilingType", new PdfNumber(1));
            content.SetProperty("XStep", new PdfNumber(rectangle.Width));
            content.SetProperty("YStep", new PdfNumber(rectangle.Height));
        }

        /// <summary>The canvas the tile is drawn on.</summary>
        public PdfCanvas Graphics
        {
            get { return tile.Graphics; }
        }

        public SizeF Size
        {
            get { return box.Size; }
        }

        /// <summary>Sets the pattern matrix (pattern space to the default space of the page).</summary>
        internal void SetTransform(System.Drawing.Drawing2D.Matrix matrix)
        {
            if (matrix != null)
            {
                tile.content.SetProperty("Matrix", new PdfArray(matrix.Elements));
            }
        }

        internal void cdz(System.Drawing.Drawing2D.Matrix matrix)
        {
            SetTransform(matrix);
        }

        /// <summary>Sets the spacing of the tiles (XStep, YStep); a clamped brush spaces them out so one tile shows.</summary>
        internal void cdz(float xStep, float yStep)
        {
            tile.content.SetProperty("XStep", new PdfNumber(xStep));
            tile.content.SetProperty("YStep", new PdfNumber(yStep));
        }

        PdfObject IPdfWrapper.Element
        {
            get { return tile.content; }
        }

        internal override bool MonitorChanges(PdfBrush brush, PdfStreamWriter streamWriter, PdfCanvas.ResourceLookup getResources, bool saveChanges, PdfColorSpace currentColorSpace)
        {
            return SelectPattern(brush, streamWriter, getResources, saveChanges, false);
        }

        internal override bool MonitorChanges(PdfBrush brush, PdfStreamWriter streamWriter, PdfCanvas.ResourceLookup getResources, bool saveChanges, PdfColorSpace currentColorSpace, bool check)
        {
            return SelectPattern(brush, streamWriter, getResources, saveChanges, check);
        }

        private bool SelectPattern(PdfBrush brush, PdfStreamWriter streamWriter, PdfCanvas.ResourceLookup getResources, bool saveChanges, bool stroke)
        {
            if (streamWriter == null)
            {
                throw new ArgumentNullException("streamWriter");
            }
            if (getResources == null)
            {
                throw new ArgumentNullException("getResources");
            }
            if (brush == this && !saveChanges)
            {
                return false;
            }
            PdfName name = getResources().GetResourceName(this);
            streamWriter.WriteStringAsName("Pattern", stroke);
            streamWriter.WriteListWithName(null, name, stroke);
            return true;
        }

        internal override void ResetChanges(PdfStreamWriter streamWriter)
        {
            streamWriter.SetFillColor(new PdfRGBColor((byte)0, (byte)0, (byte)0), PdfColorSpace.RGB, false);
        }

        public override PdfBrush Clone()
        {
            return (PdfBrush)MemberwiseClone();
        }
    }
}
