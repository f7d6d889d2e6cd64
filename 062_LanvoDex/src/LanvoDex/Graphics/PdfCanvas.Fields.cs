using System;
using System.Collections.Generic;
using System.Drawing;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// The state of PdfCanvas and the drawing members its callers use that no folder holds:
    /// the fields the partial files of PdfCanvas work on, its constructor, and the shape and image
    /// drawing calls (DrawLine, DrawRectangle, DrawEllipse, DrawPolygon, DrawArc, DrawPie, DrawBezier,
    /// DrawImage). Each drawing call applies pen and brush through ApplyDrawingState, writes the path
    /// through the content stream writer, and paints it with PaintPath like the existing members do.
    /// </summary>
    public sealed partial class PdfCanvas
    {
        /// <summary>Returns the resources the canvas registers fonts, images and patterns in.</summary>
        internal delegate PdfResources ResourceLookup();

        /// <summary>The same resource getter under the name the template passes it.</summary>
        internal delegate PdfResources ErrorFactory();

        /// <summary>Key of a transparency state: the two alphas and the blend mode.</summary>
        private struct ResourceKey
        {
            private readonly float alphaPen;
            private readonly float alphaBrush;
            private readonly PdfBlendMode blendMode;

            internal ResourceKey(float alphaPen, float alphaBrush, PdfBlendMode blendMode)
            {
                this.alphaPen = alphaPen;
                this.alphaBrush = alphaBrush;
                this.blendMode = blendMode;
            }
        }

        private PdfStreamWriter contentStream;
        private ResourceLookup resourceProvider;
        private bool colorSpaceApplied;
        private PdfPageLayer pageLayer;
        private Dictionary<ResourceKey, PdfTransparencyState> resourceEntries;
        private Stack<PdfGraphicsState> graphicsStateStack = new Stack<PdfGraphicsState>();
        private PdfColorSpace colorSpace = PdfColorSpace.RGB;
        private TextRenderingMode textRenderingMode;
        private PdfFontBase currentFont;
        private float characterSpacing;
        private float charSpacing;
        private float textScalePercent;
        private PdfStringFormat stringFormat;
        private Transform2 matrix;
        private PdfPen pen;
        private PdfBrush brush;
        private RectangleF canvasBounds;
        private SizeF canvasSize;
        private PdfStringLayoutResult lastLayoutResult;

        internal PdfCanvas(SizeF size, ResourceLookup resources, PdfStream content)
        {
            if (resources == null)
            {
                throw new ArgumentNullException("resources");
            }
            if (content == null)
            {
                throw new ArgumentNullException("content");
            }
            contentStream = new PdfStreamWriter(content);
            resourceProvider = resources;
            canvasSize = size;
            ResetState();
        }

        internal PdfCanvas(SizeF size, ErrorFactory resources, PdfStream content)
            : this(size, resources == null ? null : new ResourceLookup(resources), content)
        {
        }

        /// <summary>True while a graphics state (q) opened outside Save is open: Save and Flush close it with Q first.
        /// Drawing does not open one, so drawing alone never sets it.</summary>
        internal bool HasPendingContent { get; set; }

        // The automatic fields (page numbers, dates ...) placed on this canvas through templates; drawn when the page is saved (OnBeginSave).
        private List<AutomaticField> automaticFields;

        internal List<AutomaticField> AutomaticFields
        {
            get
            {
                if (automaticFields == null)
                {
                    automaticFields = new List<AutomaticField>();
                }
                return automaticFields;
            }
        }

        internal PdfStreamWriter StreamWriter
        {
            get { return contentStream; }
        }

        internal Transform2 Matrix
        {
            get
            {
                if (matrix == null)
                {
                    matrix = new Transform2();
                }
                return matrix;
            }
        }

        public PdfColorSpace ColorSpace
        {
            get { return colorSpace; }
            set { colorSpace = value; }
        }

        /// <summary>The size of the canvas.</summary>
        public SizeF Size
        {
            get { return canvasSize; }
        }

        /// <summary>The size of the drawing area inside the margins.</summary>
        public SizeF ClientSize
        {
            get { return canvasBounds.Size; }
        }

        internal PdfPageLayer Layer
        {
            get { return pageLayer; }
        }

        internal PdfPageBase Page
        {
            get { return pageLayer == null ? null : pageLayer.Page; }
        }

        // DrawString overloads the programs call with a brush or a pen only; each passes the
        // missing one as null to the pen-and-brush overload that lays out and draws the text.

        public void DrawString(string s, PdfFontBase font, PdfBrush brush, PointF point)
        {
            DrawString(s, font, null, brush, point.X, point.Y, null);
        }

        public void DrawString(string s, PdfFontBase font, PdfBrush brush, PointF point, PdfStringFormat format)
        {
            DrawString(s, font, null, brush, point.X, point.Y, format);
        }

        public void DrawString(string s, PdfFontBase font, PdfBrush brush, float x, float y)
        {
            DrawString(s, font, null, brush, x, y, null);
        }

        public void DrawString(string s, PdfFontBase font, PdfBrush brush, float x, float y, PdfStringFormat format)
        {
            DrawString(s, font, null, brush, x, y, format);
        }

        public void DrawString(string s, PdfFontBase font, PdfPen pen, PointF point)
        {
            DrawString(s, font, pen, null, point.X, point.Y, null);
        }

        public void DrawString(string s, PdfFontBase font, PdfPen pen, PointF point, PdfStringFormat format)
        {
            DrawString(s, font, pen, null, point.X, point.Y, format);
        }

        public void DrawString(string s, PdfFontBase font, PdfPen pen, float x, float y)
        {
            DrawString(s, font, pen, null, x, y, null);
        }

        public void DrawString(string s, PdfFontBase font, PdfPen pen, float x, float y, PdfStringFormat format)
        {
            DrawString(s, font, pen, null, x, y, format);
        }


        public void DrawLine(PdfPen pen, PointF point1, PointF point2)
        {
            DrawLine(pen, point1.X, point1.Y, point2.X, point2.Y);
        }

        public void DrawLine(PdfPen pen, float x1, float y1, float x2, float y2)
        {
            ApplyDrawingState(pen, null, null);
            contentStream.WriteOffsetPair(x1, y1);
            contentStream.WriteCoordinateOperator(x2, y2);
            PaintPath(pen, null, PdfFillMode.Winding, false);
            EndMark();
        }

        public void DrawRectangle(PdfPen pen, RectangleF rectangle)
        {
            DrawRectangle(pen, null, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }

        public void DrawRectangle(PdfPen pen, float x, float y, float width, float height)
        {
            DrawRectangle(pen, null, x, y, width, height);
        }

        public void DrawRectangle(PdfBrush brush, RectangleF rectangle)
        {
            DrawRectangle(null, brush, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }

        public void DrawRectangle(PdfBrush brush, float x, float y, float width, float height)
        {
            DrawRectangle(null, brush, x, y, width, height);
        }

        public void DrawRectangle(PdfPen pen, PdfBrush brush, RectangleF rectangle)
        {
            DrawRectangle(pen, brush, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }

        public void DrawRectangle(PdfPen pen, PdfBrush brush, float x, float y, float width, float height)
        {
            ApplyDrawingState(pen, brush, null);
            // The writer negates y (and the height) into the PDF space, as SetClip relies on.
            contentStream.AppendRectangleCoordinates(x, y, width, height);
            PaintPath(pen, brush, PdfFillMode.Winding, false);
            EndMark();
        }

        public void DrawEllipse(PdfPen pen, RectangleF rectangle)
        {
            DrawEllipse(pen, null, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }

        public void DrawEllipse(PdfPen pen, float x, float y, float width, float height)
        {
            DrawEllipse(pen, null, x, y, width, height);
        }

        public void DrawEllipse(PdfBrush brush, RectangleF rectangle)
        {
            DrawEllipse(null, brush, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }

        public void DrawEllipse(PdfBrush brush, float x, float y, float width, float height)
        {
            DrawEllipse(null, brush, x, y, width, height);
        }

        public void DrawEllipse(PdfPen pen, PdfBrush brush, RectangleF rectangle)
        {
            DrawEllipse(pen, brush, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }

        public void DrawEllipse(PdfPen pen, PdfBrush brush, float x, float y, float width, float height)
        {
            ApplyDrawingState(pen, brush, null);
            DrawArcSegments(x, y, x + width, y + height, 0f, 360f);
            PaintPath(pen, brush, PdfFillMode.Winding, true);
            EndMark();
        }

        public void DrawArc(PdfPen pen, RectangleF rectangle, float startAngle, float sweepAngle)
        {
            DrawArc(pen, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, startAngle, sweepAngle);
        }

        public void DrawArc(PdfPen pen, float x, float y, float width, float height, float startAngle, float sweepAngle)
        {
            if (sweepAngle == 0f)
            {
                return;
            }
            ApplyDrawingState(pen, null, null);
            DrawArcSegments(x, y, x + width, y + height, startAngle, sweepAngle);
            PaintPath(pen, null, PdfFillMode.Winding, false);
            EndMark();
        }

        public void DrawPie(PdfPen pen, RectangleF rectangle, float startAngle, float sweepAngle)
        {
            DrawPie(pen, null, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, startAngle, sweepAngle);
        }

        public void DrawPie(PdfBrush brush, RectangleF rectangle, float startAngle, float sweepAngle)
        {
            DrawPie(null, brush, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, startAngle, sweepAngle);
        }

        public void DrawPie(PdfPen pen, PdfBrush brush, RectangleF rectangle, float startAngle, float sweepAngle)
        {
            DrawPie(pen, brush, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, startAngle, sweepAngle);
        }

        public void DrawPie(PdfPen pen, PdfBrush brush, float x, float y, float width, float height, float startAngle, float sweepAngle)
        {
            if (sweepAngle == 0f)
            {
                return;
            }
            ApplyDrawingState(pen, brush, null);
            contentStream.WriteOffsetPair(x + width / 2f, y + height / 2f);
            List<float[]> segments = CreateArcBeziers(x, y, x + width, y + height, startAngle, sweepAngle);
            if (segments.Count > 0)
            {
                contentStream.WriteCoordinateOperator(segments[0][0], segments[0][1]);
                foreach (float[] s in segments)
                {
                    contentStream.CurveTo(s[2], s[3], s[4], s[5], s[6], s[7]);
                }
            }
            PaintPath(pen, brush, PdfFillMode.Winding, true);
            EndMark();
        }

        public void DrawPolygon(PdfPen pen, PointF[] points)
        {
            DrawPolygon(pen, null, points);
        }

        public void DrawPolygon(PdfBrush brush, PointF[] points)
        {
            DrawPolygon(null, brush, points);
        }

        public void DrawPolygon(PdfPen pen, PdfBrush brush, PointF[] points)
        {
            if (points == null)
            {
                throw new ArgumentNullException("points");
            }
            if (points.Length == 0)
            {
                return;
            }
            ApplyDrawingState(pen, brush, null);
            contentStream.WritePointOffset(points[0]);
            for (int i = 1; i < points.Length; i++)
            {
                contentStream.WritePointLine(points[i]);
            }
            PaintPath(pen, brush, PdfFillMode.Winding, true);
            EndMark();
        }

        public void DrawBezier(PdfPen pen, PointF startPoint, PointF firstControlPoint, PointF secondControlPoint, PointF endPoint)
        {
            ApplyDrawingState(pen, null, null);
            contentStream.WritePointOffset(startPoint);
            contentStream.CurveToPoints(firstControlPoint, secondControlPoint, endPoint);
            PaintPath(pen, null, PdfFillMode.Winding, false);
            EndMark();
        }

        public void DrawPath(PdfPen pen, PdfPath path)
        {
            DrawPath(pen, null, path);
        }

        public void DrawPath(PdfBrush brush, PdfPath path)
        {
            DrawPath(null, brush, path);
        }

        public void DrawPath(PdfPen pen, PdfBrush brush, PdfPath path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            ApplyDrawingState(pen, brush, null);
            ProcessPath(path);
            PaintPath(pen, brush, path.FillMode, false);
            EndMark();
        }


        public void DrawImage(PdfImage image, PointF point)
        {
            DrawImage(image, point.X, point.Y);
        }

        /// <summary>Draws the image at its physical size.</summary>
        public void DrawImage(PdfImage image, float x, float y)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }
            SizeF size = image.PhysicalDimension;
            DrawImage(image, x, y, size.Width, size.Height);
        }

        public void DrawImage(PdfImage image, PointF point, SizeF size)
        {
            DrawImage(image, point.X, point.Y, size.Width, size.Height);
        }

        public void DrawImage(PdfImage image, RectangleF rectangle)
        {
            DrawImage(image, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }

        /// <summary>
        /// Draws the image into the rectangle: the unit square of the image XObject is scaled to the
        /// rectangle and placed at its lower-left corner inside a saved graphics state.
        /// </summary>
        public void DrawImage(PdfImage image, float x, float y, float width, float height)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }
            if (image.Stream == null)
            {
                image.Save();
            }
            PdfGraphicsState state = Save();
            Transform2 m = new Transform2();
            TranslateMatrix(x, y + height, m);
            ScaleMatrix(width, height, m);
            contentStream.WriteOperandChecked(m);
            contentStream.WriteNameLine(resourceProvider.Invoke().GetResourceName(image));
            Restore(state);
            EndMark();
        }

        // Names other renderings of the library call; each forwards to the member that does the work.

        internal void ApplyTransform(Transform2 matrix)
        {
            ApplyMatrix(matrix);
        }

        internal void Concatenate(Transform2 matrix)
        {
            ApplyMatrix(matrix);
        }

        internal void SetMargins(float x, float y, float left, float top, float right, float bottom)
        {
            SetClipMargins(x, y, left, top, right, bottom);
        }

        internal void SetBounds(RectangleF bounds)
        {
            SetClipRectangle(bounds);
        }

        internal void InitializeCoordinates()
        {
            TranslateToPageBottom();
        }

        internal void Attach(PdfPageBase page)
        {
            SetupPageTransform(page);
        }

        internal void Attach(PdfPageLayer layer)
        {
            AttachToLayer(layer);
        }

        internal static float ConvertY(float y)
        {
            return Negate(y);
        }

        internal static float ToPdfYCoordinate(float y)
        {
            return Negate(y);
        }

        internal float GetVerticalShift(float lineHeight, float boundsHeight, PdfStringFormat format)
        {
            return GetVerticalOffset(lineHeight, boundsHeight, format);
        }

        /// <summary>Writes a PDF comment line (% text) into the content stream.</summary>
        internal void WriteComment(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            contentStream.GetStream().WriteString("%" + text + "\r\n");
        }


        internal void bud(string text)
        {
            WriteComment(text);
        }

        internal static float btk(float y)
        {
            return Negate(y);
        }


        private static bool IsRightToLeft(PdfStringFormat format)
        {
            return format != null && format.RightToLeft;
        }

        /// <summary>
        /// The indent of a line that starts a paragraph: the first-line indent for the first line drawn,
        /// the paragraph indent for the others, limited to the layout width (as the string layouter does).
        /// </summary>
        private static float GetLineIndent(LineInfo line, PdfStringFormat format, RectangleF bounds, bool firstLine)
        {
            float result = 0f;
            bool paragraphStart = (line.LineType & LineType.FirstParagraphLine) > 0;
            if (format != null && paragraphStart)
            {
                result = firstLine ? format.FirstLineIndent : format.ParagraphIndent;
                if (bounds.Width > 0f)
                {
                    result = Math.Min(bounds.Width, result);
                }
            }
            return result;
        }


        // Called first by the text-layout drawer (LanvoDex/Graphics/PdfCanvas.LayoutResult.cs). A drawing operation opens no graphics
        // state of its own (Save writes q, Restore Q), so nothing is written or marked here.
        private void BeginMark()
        {
        }

        // After drawing, the resources of the page or template are asked for, which creates them
        // on first use so the content stream always has its Resources entry.
        private void EndMark()
        {
            resourceProvider.Invoke();
        }
    }
}
