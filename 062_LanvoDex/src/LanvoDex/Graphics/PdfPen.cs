using System;
using System.Drawing;
using LanvoDex.ColorSpace;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// A pen that outlines lines, rectangles, paths and text on a PdfCanvas: colour (or brush),
    /// width, dash style, line cap, line join and miter limit. Written from its callers; the canvas
    /// calls MonitorChanges with the pen last used and the pen writes the stroke settings that differ.
    /// </summary>
    public class PdfPen : ICloneable
    {
        private PdfRGBColor color = new PdfRGBColor(System.Drawing.Color.Black);
        private PdfBrush brush;
        private float width = 1f;
        private PdfDashStyle dashStyle = PdfDashStyle.Solid;
        private float[] dashPattern = new float[0];
        private float dashOffset;
        private PdfLineCap lineCap = PdfLineCap.Flat;
        private PdfLineJoin lineJoin = PdfLineJoin.Miter;
        private float miterLimit;
        private PdfComplexColor colorspaces;

        public PdfPen(PdfRGBColor color)
        {
            this.color = color;
        }

        public PdfPen(Color color) : this(new PdfRGBColor(color))
        {
        }

        public PdfPen(PdfRGBColor color, float width) : this(color)
        {
            this.width = width;
        }

        public PdfPen(Color color, float width) : this(new PdfRGBColor(color), width)
        {
        }

        public PdfPen(PdfBrush brush)
        {
            Brush = brush;
        }

        public PdfPen(PdfBrush brush, float width) : this(brush)
        {
            this.width = width;
        }

        public PdfPen(PdfComplexColor color) : this(color, 1f)
        {
        }

        public PdfPen(PdfComplexColor color, float width) : this(new PdfSolidBrush(color), width)
        {
            colorspaces = color;
        }

        public PdfRGBColor Color
        {
            get { return color; }
            set { color = value; }
        }

        /// <summary>The brush the stroke is painted with; a solid brush sets the pen colour.</summary>
        public PdfBrush Brush
        {
            get { return brush; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                brush = value;
                PdfSolidBrush solid = value as PdfSolidBrush;
                if (solid != null)
                {
                    color = solid.Color;
                    colorspaces = solid.Colorspaces;
                    brush = null;
                }
            }
        }

        internal PdfComplexColor Colorspaces
        {
            get { return colorspaces; }
            set { colorspaces = value; }
        }

        public float Width
        {
            get { return width; }
            set { width = value; }
        }

        public PdfDashStyle DashStyle
        {
            get { return dashStyle; }
            set
            {
                dashStyle = value;
                switch (value)
                {
                    case PdfDashStyle.Dash:
                        dashPattern = new float[] { 3, 1 };
                        break;
                    case PdfDashStyle.Dot:
                        dashPattern = new float[] { 1, 1 };
                        break;
                    case PdfDashStyle.DashDot:
                        dashPattern = new float[] { 3, 1, 1, 1 };
                        break;
                    case PdfDashStyle.DashDotDot:
                        dashPattern = new float[] { 3, 1, 1, 1, 1, 1 };
                        break;
                    case PdfDashStyle.Solid:
                        dashPattern = new float[0];
                        break;
                }
            }
        }

        public float[] DashPattern
        {
            get { return dashPattern; }
            set
            {
                dashPattern = value ?? new float[0];
                dashStyle = PdfDashStyle.Custom;
            }
        }

        public float DashOffset
        {
            get { return dashOffset; }
            set { dashOffset = value; }
        }

        public PdfLineCap LineCap
        {
            get { return lineCap; }
            set { lineCap = value; }
        }

        public PdfLineJoin LineJoin
        {
            get { return lineJoin; }
            set { lineJoin = value; }
        }

        public float MiterLimit
        {
            get { return miterLimit; }
            set { miterLimit = value; }
        }

        public PdfPen Clone()
        {
            PdfPen pen = (PdfPen)MemberwiseClone();
            pen.dashPattern = (float[])dashPattern.Clone();
            return pen;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        internal bool MonitorChanges(PdfPen currentPen, PdfStreamWriter streamWriter, PdfCanvas.ResourceLookup getResources, bool saveState, PdfColorSpace currentColorSpace, Transform2 matrix)
        {
            return MonitorChanges(currentPen, streamWriter, getResources, saveState, currentColorSpace, matrix, false);
        }

        /// <summary>
        /// Writes the stroke settings of this pen that differ from <paramref name="currentPen"/>
        /// (all of them when there is no current pen). Returns true when something was written.
        /// </summary>
        internal bool MonitorChanges(PdfPen currentPen, PdfStreamWriter streamWriter, PdfCanvas.ResourceLookup getResources, bool saveState, PdfColorSpace currentColorSpace, Transform2 matrix, bool iccbased)
        {
            if (streamWriter == null)
            {
                throw new ArgumentNullException("streamWriter");
            }
            bool changed = false;
            bool all = currentPen == null || saveState;
            if (all || currentPen.width != width)
            {
                streamWriter.SetLineWidth(width);
                changed = true;
            }
            if (all || currentPen.lineJoin != lineJoin)
            {
                streamWriter.SetLineJoin(lineJoin);
                changed = true;
            }
            if (all || currentPen.lineCap != lineCap)
            {
                streamWriter.SetLineCap(lineCap);
                changed = true;
            }
            if (miterLimit > 0f && (all || currentPen.miterLimit != miterLimit))
            {
                streamWriter.SetMiterLimitValue(miterLimit);
                changed = true;
            }
            if (all || currentPen.dashOffset != dashOffset || !SameDashes(currentPen.dashPattern, dashPattern))
            {
                float[] pattern = new float[dashPattern.Length];
                for (int i = 0; i < pattern.Length; i++)
                {
                    pattern[i] = dashPattern[i] * width;
                }
                streamWriter.SetDashArray(pattern, dashOffset * width);
                changed = true;
            }
            if (brush != null)
            {
                PdfBrush currentBrush = currentPen == null ? null : currentPen.brush;
                changed |= brush.MonitorChanges(currentBrush, streamWriter, getResources, saveState, currentColorSpace, true);
            }
            else if (all || currentPen.brush != null || currentPen.color != color)
            {
                streamWriter.SetStrokeColor(color, currentColorSpace, true, iccbased);
                changed = true;
            }
            return changed;
        }

        private static bool SameDashes(float[] a, float[] b)
        {
            if (a.Length != b.Length)
            {
                return false;
            }
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
