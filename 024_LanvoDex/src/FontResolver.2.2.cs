/*
 * Translates System.Drawing image, line, path and shape calls into drawing operations on the PDF
 * canvas returned by GetCanvas. Each public drawing method follows the same order: validate its
 * arguments, call FlushPending before anything reaches the canvas, draw, then call Reset. Pens are
 * turned into PdfPen objects either by ConvertPen, which also reports an alpha for transparency,
 * or by ToPdfPen. Polylines share the isCompoundLine field with DrawLineSegmentsCompound, and
 * bitmaps take their output quality from the shared imageQuality field.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using RectangleF = System.Drawing.RectangleF;
using Color = System.Drawing.Color;
using Brush = System.Drawing.Brush;
using PointF = System.Drawing.PointF;
using Image = System.Drawing.Image;
using Pen = System.Drawing.Pen;

using LanvoDex.Native;
using LanvoDex.Graphics;

internal partial class FontResolver : IDisposable
{
    /// <summary>
    /// Draws the srcRect part of an image into the area spanned by three destination points:
    /// upper-left, upper-right and lower-left. For example, points (10,20), (110,20) and (10,70)
    /// give x=10, y=20, width=100 and height=50.
    /// </summary>
    public void DrawTransformedImage(System.Drawing.Image image, System.Drawing.PointF[] destPoints, System.Drawing.RectangleF srcRect, System.Drawing.GraphicsUnit srcUnit, System.Drawing.Imaging.ImageAttributes imageAttrs)
    {
        if (image == null)
        {
            throw new ArgumentNullException("image");
        }
        else if (destPoints.Length > 3)
        {
            throw new ArgumentOutOfRangeException("destination", destPoints, "destination");
        }

        this.FlushPending();
        System.Drawing.Image source = image;
        float x = Math.Min(destPoints[0].X, destPoints[2].X);
        float y = destPoints[0].Y;
        float width = destPoints[1].X - destPoints[0].X;
        float height = destPoints[2].Y - destPoints[0].Y;
        bool redrawn = false;

        // A source rectangle that differs in size from the image means a crop, so that region is
        // first drawn into a new bitmap sized to the destination. When width or height is not
        // positive, the image's own size is used instead. If the allocation throws, bitmap stays
        // null and the original image is drawn with the offset correction below.
        if (image.Height != srcRect.Height || image.Width != srcRect.Width)
        {
            Bitmap bitmap = null;
            try
            {
                if (width > 0 && height > 0)
                {
                    bitmap = new Bitmap((int)width, (int)height);
                }
                else
                {
                    bitmap = new Bitmap(image.Width, image.Height);
                }
            }
            catch (Exception)
            {
            }

            if (bitmap != null)
            {
                using (Graphics graph = Graphics.FromImage(bitmap))
                {
                    // Bicubic interpolation is used because the cropped region is usually scaled
                    // to the destination size.
                    graph.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    if (imageAttrs != null)
                        graph.DrawImage(image, new PointF[] { new PointF(0, 0), new PointF(width, 0), new PointF(0, height) }, srcRect, srcUnit, imageAttrs);
                    else
                        graph.DrawImage(image, new RectangleF(0, 0, width, height), srcRect, srcUnit);
                }
                source = bitmap;
                redrawn = true;
            }
        }

        // Without a redrawn bitmap, the whole image is drawn and shifted by the scaled source
        // offset. For example, a height of 50 on a 100-pixel image with srcRect.Y of 20 sets y to
        // -(0.5*20) = -10.
        if (!redrawn)
        {
            //Start: Solution for bitmap location issue
            if (srcRect.Top != 0)
            {
                y = -((height / image.Height) * srcRect.Y);
            }
            if (srcRect.Left != 0)
            {
                x = (width / image.Width) * srcRect.X;
            }
            //Stop: Solution for bitmap location issue
        }

        // Only Bitmap sources get the shared imageQuality setting; other image types keep the
        // quality that PdfImage.FromImage gives them.
        PdfImage pdfImage = PdfImage.FromImage(source);
        if (source is Bitmap)
        {
            (pdfImage as PdfBitmap).Quality = this.imageQuality;
        }
        this.GetCanvas().DrawImage(pdfImage, new RectangleF(x, y, width, height));
        this.Reset();
    }

    /// <summary>
    /// Draw image
    /// </summary>
    public void DrawImageWithRasterCode(System.Drawing.Image image, System.Drawing.Brush brush, System.Drawing.RectangleF destRect, System.Drawing.RectangleF srcRect, uint rasterCode)
    {
        // The comment is written into the canvas output before any drawing, so every call leaves
        // this note whatever raster code it is given.
        this.GetCanvas().WriteComment("Not supported raster operation");
        this.FlushPending();
        this.ToPdfBrush(brush);
        PdfBitmap bitmap = null;
        if (image != null)
        {
            bitmap = (PdfBitmap)PdfImage.FromImage(image);
            bitmap.Quality = this.imageQuality;
        }

        // Each raster code is approximated with PDF transparency settings. Every branch that
        // changes transparency wraps its drawing in Save/Restore, so the setting does not carry
        // over to later drawing.
        switch ((RASTER_CODE)rasterCode)
        {
            case RASTER_CODE.SRCCOPY:
                {
                    if (image != null)
                    {
                        // A plain copy goes through this class's DrawImage with pixel units, which
                        // flushes and resets on its own.
                        this.DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
                    }
                }
                break;
            case RASTER_CODE.SRCPAINT:
                {
                    if (image != null)
                    {
                        this.GetCanvas().Save();
                        this.GetCanvas().SetTransparency(0.0f);
                        this.GetCanvas().DrawImage(bitmap, destRect);
                        this.GetCanvas().Restore();
                    }
                }
                break;
            case RASTER_CODE.PATCOPY:
                {
                    this.FillRectangles(brush, new RectangleF[] { destRect });
                }
                break;
            case RASTER_CODE.SRCAND:
                {
                    if (image != null)
                    {
                        this.GetCanvas().Save();
                        // The Multiply blend mode stands in for the AND combination of source and
                        // destination.
                        this.GetCanvas().SetTransparency(1.10f, 1.10f, PdfBlendMode.Multiply);
                        this.GetCanvas().DrawImage(bitmap, destRect);
                        this.GetCanvas().Restore();
                    }
                }
                break;
            case RASTER_CODE.SRCANDDST:
                {
                    PdfBrush pdfBrush = this.ToPdfBrush(brush);
                    this.GetCanvas().Save();
                    this.GetCanvas().SetTransparency(0.1f);
                    this.GetCanvas().DrawRectangle(pdfBrush, destRect);
                    this.GetCanvas().Restore();
                }
                break;
            // Unknown codes draw the image at transparency 1.0 when there is one. With no image,
            // they draw a brush rectangle at 0.5.
            default:
                {
                    if (image != null)
                    {
                        this.GetCanvas().Save();
                        this.GetCanvas().SetTransparency(1.0f);
                        this.GetCanvas().DrawImage(bitmap, destRect);
                        this.GetCanvas().Restore();
                    }
                    else
                    {
                        PdfBrush pdfBrush = this.ToPdfBrush(brush);
                        this.GetCanvas().Save();
                        this.GetCanvas().SetTransparency(0.5f);
                        this.GetCanvas().DrawRectangle(pdfBrush, destRect);
                        this.GetCanvas().Restore();
                    }
                }
                break;
        }

        this.Reset();
    }

    #region Draw line methods

    /// <summary>
    /// Sets isCompoundLine only for the duration of DrawPolyline, which then also draws a segment
    /// from the last point back to the first.
    /// </summary>
    internal void DrawLineSegmentsCompound(Pen pen, PointF[] points, bool compoundLine)
    {
        isCompoundLine = compoundLine;
        this.DrawPolyline(pen, points);
        isCompoundLine = false;
    }

    public void DrawPolyline(Pen pen, PointF[] points)
    {
        if (pen == null)
            throw new ArgumentNullException("pen");
        if (points == null)
            throw new ArgumentNullException("points");

        int count = points.Length;
        if (count < 2)
            throw new ArgumentException("points", "at least 2 points needed");

        this.FlushPending();

        bool verticalLines = false;
        // The orientation test looks only at the first two points. Equal X values mark the line as
        // vertical, so compound stripes are offset along X instead of Y.
        if (points.Length > 1 && pen.CompoundArray.Length != 0) // check if vertical 
        {
            if (points[0].X == points[1].X)
            {
                verticalLines = true;
            }
        }

        PdfPen pdfPen = ConvertPen(pen, out float penAlpha);

        // A fully transparent pen colour is replaced by a white pen. Otherwise the shared
        // transparency state takes precedence over the pen's own alpha.
        if (penAlpha == 0)
        {
            pdfPen = new PdfPen(PdfBrushes.White);
        }
        else if (HasTransparency())
        {
            GetCanvas().SetTransparency(GetPenAlpha(), GetBrushAlpha(), GetBlendMode());
        }
        else
        {
            GetCanvas().SetTransparency(penAlpha, penAlpha, PdfBlendMode.Normal);
        }

        PointF lastP = points[0];

        // A pen without a compound array draws one canvas line per consecutive pair of points. For
        // example, four points give three segments.
        if (pen.CompoundArray.Length == 0)
        {
            for (int i = 1; i < count; i++)
            {
                PointF p = points[i];
                GetCanvas().DrawLine(pdfPen, lastP, p);
                lastP = p;
            }
        }
        else
        {
            DrawCompoundSegments(pen, points, verticalLines, pdfPen);
        }

        // In compound mode, pdfPen.Width at this point is the last stripe's width, because
        // DrawCompoundSegments changes it.
        if (isCompoundLine)
        {
            GetCanvas().DrawLine(pdfPen, points[count - 1], points[0]);
        }

        PdfBrush brush = GetPenBrush(pdfPen);
        // Caps are drawn separately: the end cap uses the last two points, the start cap uses the
        // first two, and both use half the pen width and the pen's brush.
        float half = pen.Width / 2;
        LineCap cap = pen.EndCap;
        if (count > 1 || cap == LineCap.Round)
        {
            DrawLineCap(cap, points, count - 2, count - 1, half, brush);
        }
        cap = pen.StartCap;
        if (count > 1 || cap == LineCap.Round)
        {
            DrawLineCap(cap, points, 0, 1, half, brush);
        }

        this.Reset();
    }

    /// <summary>
    /// CompoundArray holds pairs of start and end fractions of the pen width. Each pair becomes one
    /// stripe between the first two points only, offset from the line rather than centred on it.
    /// </summary>
    private void DrawCompoundSegments(Pen pen, PointF[] points, bool verticalLines, PdfPen linePen)
    {
        float offset = 0;

        for (int i = 0; i < pen.CompoundArray.Length; i += 2)
        {
            float penWidth = pen.Width;
            // For example, with a pen width of 10 and CompoundArray {0, 0.3, 0.7, 1}, the first
            // stripe is 3 wide at offset 0.
            linePen.Width = (pen.CompoundArray[i + 1] - pen.CompoundArray[i]) * penWidth;

            if (verticalLines)
            {
                GetCanvas().DrawLine(linePen, points[0].X + offset, points[0].Y, points[1].X + offset, points[1].Y);
            }
            else
            {
                GetCanvas().DrawLine(linePen, points[0].X, points[0].Y + offset, points[1].X, points[1].Y + offset);
            }

            // When another pair follows, the offset grows by the gap to the next pair plus this
            // stripe's width. In the example above, (0.7-0.3)*10 + 3 = 7, so the second stripe,
            // also 3 wide, is drawn at offset 7.
            if (i + 1 < pen.CompoundArray.Length - 1)
            {
                offset += (pen.CompoundArray[i + 2] - pen.CompoundArray[i + 1]) * penWidth + linePen.Width;
            }
        }
    }

    private PdfPen ConvertPen(Pen pen, out float penAlpha)
    {
        PdfPen pdfPen = null;
        // If reading the pen colour throws ArgumentException, the PDF pen falls back to
        // Color.Empty and penAlpha becomes 0 below.
        try
        {
            pdfPen = new PdfPen(pen.Color);
        }
        catch (ArgumentException)
        {
            pdfPen = new PdfPen(Color.Empty);
        }
        pdfPen.DashStyle = ToDashStyle(pen.DashStyle);
        // The dash offset and pattern are copied only for non-solid dash styles.
        if (pdfPen.DashStyle != PdfDashStyle.Solid)
        {
            pdfPen.DashOffset = pen.DashOffset;
            pdfPen.DashPattern = pen.DashPattern;
        }

        pdfPen.LineCap = ToLineCap(pen.StartCap);
        pdfPen.LineCap = ToLineCap(pen.EndCap);

        pdfPen.LineJoin = ToLineJoin(pen.LineJoin);
        pdfPen.MiterLimit = pen.MiterLimit;
        pdfPen.Width = pen.Width;

        //try alpha property
        try
        {
            var color = pen.Color;
            // The colour's alpha byte is scaled to the range 0 to 1. For example, A=128 gives
            // about 0.502.
            penAlpha = (color.A / 255f);
        }
        catch (ArgumentException)
        {
            penAlpha = 0;
        }

        if (pen.Brush != null)
        {
            PdfBrush brush = ConvertBrush(pen.Brush, out float brushAlpha);

            PdfSolidBrush sBrush = brush as PdfSolidBrush;

            // A brush on the pen replaces the pen's colour and alpha, unless it is a solid brush
            // with zero alpha. In that case the pen colour and its alpha are kept.
            if (sBrush == null || sBrush.Color.A != 0)
            {
                pdfPen.Brush = brush;
                penAlpha = brushAlpha;
            }
        }

        return pdfPen;
    }

    #endregion

    #region Draw path

    public void DrawGraphicsPath(Pen pen, System.Drawing.Drawing2D.GraphicsPath path)
    {
        if (pen == null)
        {
            throw new ArgumentNullException("pen");
        }

        if (path == null)
        {
            throw new ArgumentNullException("path");
        }

        this.FlushPending();
        PdfPen pdfPen = ToPdfPen(pen);
        // The path's points and their point types are passed together so the PDF path keeps the
        // same figure and curve structure.
        PdfPath gPath = new PdfPath(path.PathPoints, path.PathTypes);
        this.GetCanvas().DrawPath(pdfPen, gPath);
        this.Reset();
    }


    public void DrawPolygon2(Pen pen, PointF[] points)
    {
        if (pen == null)
        {
            throw new ArgumentNullException("pen");
        }
        else if (points == null)
        {
            throw new ArgumentNullException("points");
        }
        this.FlushPending();
        PdfPen pdfPen = this.ToPdfPen(pen);
        this.GetCanvas().DrawPolygon(pdfPen, points);
        this.Reset();
    }

    #endregion

    #region Draw shapes methods

    public void DrawPie2(Pen pen, RectangleF rect, float startAngle, float sweepAngle)
    {
        if (pen == null)
        {
            throw new ArgumentNullException("pen");
        }
        this.FlushPending();
        PdfPen pdfPen = this.ToPdfPen(pen);
        // The start and sweep angles are passed to the canvas unchanged.
        this.GetCanvas().DrawPie(pdfPen, rect, startAngle, sweepAngle);
        this.Reset();
    }

    public void DrawRectangles(Pen pen, RectangleF[] rects)
    {
        if (pen == null)
        {
            throw new ArgumentNullException("pen");
        }
        if (rects == null)
        {
            throw new ArgumentNullException("rectangles");
        }
        this.FlushPending();
        PdfPen pdfPen = this.ToPdfPen(pen);
        // Each rectangle is drawn as its own canvas call with the same pen. An empty array still
        // flushes and resets but draws nothing.
        for (int i = 0; i < rects.Length; i++)
        {
            RectangleF rect = rects[i];
            this.GetCanvas().DrawRectangle(pdfPen, rect);
        }
        this.Reset();
    }

    #endregion 
}
