/*
 * Translates System.Drawing-style calls for images, raster operations, polylines, paths, polygons,
 * pies and rectangles into drawing on the PDF canvas returned by GetCanvas. Most draw methods
 * follow the same order: flush pending redraw, convert the GDI+ pen or brush into its Pdf
 * counterpart, draw, then call ClearState. Transparency changes are either bracketed by canvas
 * Save/Restore or set directly before stroking. The isClosed field is shared state:
 * DrawPolylineFlagged sets it around a call to DrawPolyline. The imageQuality field is copied onto
 * every PdfBitmap produced here.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex.Graphics;
using LanvoDex.Native;

internal partial class PdfGraphicsAdapter : IDisposable
{
    /// <summary>
    /// Maps the image onto an axis-aligned rectangle built from three destination points: left is
    /// the smaller X of points 0 and 2, top is point 0's Y, width is X1-X0 and height is Y2-Y0. For
    /// example, (10,20),(110,20),(10,70) gives the rectangle 10,20,100,50.
    /// </summary>
    public void DrawTransformedImage(Image image, PointF[] destPoints, RectangleF srcRect, GraphicsUnit srcUnit, ImageAttributes imageAttributes)
    {
        if (image == null)
        {
            throw new ArgumentNullException("image");
        }

        // Arrays longer than three points are rejected with the ArgumentOutOfRangeException at the
        // end.
        if (destPoints.Length <= 3)
        {
            this.FlushPendingRedraw();
            Image sourceImage = image;
            float left = Math.Min(destPoints[0].X, destPoints[2].X);
            float top = destPoints[0].Y;
            float width = destPoints[1].X - destPoints[0].X;
            float height = destPoints[2].Y - destPoints[0].Y;
            // When srcRect does not span the whole image, the cropped region is first rendered
            // into an intermediate bitmap.
            if (srcRect.Height != image.Height || srcRect.Width != image.Width)
            {
                Bitmap bitmap;
                try
                {
                    // The bitmap is sized to the destination, with width and height truncated to
                    // int. It falls back to the source image size when either dimension is not
                    // positive or construction throws.
                    if (width > 0f && height > 0f)
                    {
                        bitmap = new Bitmap((int)width, (int)height);
                    }
                    else
                    {
                        bitmap = new Bitmap(image.Width, image.Height);
                    }
                }
                catch
                {
                    bitmap = new Bitmap(image.Width, image.Height);
                }

                Graphics graphics = Graphics.FromImage(bitmap);
                try
                {
                    // The crop is performed here by GDI+ with bicubic interpolation, so the PDF
                    // only receives the already-cropped pixels.
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    graphics.DrawImage(image, destPoints, srcRect, srcUnit, imageAttributes);
                }
                finally
                {
                    if (graphics != null)
                    {
                        graphics.Dispose();
                    }
                }

                sourceImage = bitmap;
            }

            PdfImage pdfImage = PdfImage.FromImage(sourceImage);
            // Quality is set only for Bitmap sources. The cast assumes PdfImage.FromImage returns
            // a PdfBitmap for a Bitmap.
            if (sourceImage is Bitmap)
            {
                (pdfImage as PdfBitmap).Quality = this.imageQuality;
            }

            RectangleF r = new RectangleF(left, top, width, height);
            this.GetCanvas().DrawImage(pdfImage, r);
            this.ClearState();
            return;
        }

        throw new ArgumentOutOfRangeException("destPoints", destPoints, "");
    }

    /// <summary>
    /// Chooses a canvas drawing strategy from a raster operation code. The image is converted to a
    /// PdfBitmap only when it is non-null, so every branch that uses pdfBitmap checks image first.
    /// </summary>
    public void DrawImageRaster(Image image, Brush brush, RectangleF destRect, RectangleF srcRect, uint rasterOperation)
    {
        this.GetCanvas().WriteComment("");
        this.FlushPendingRedraw();
        this.ConvertBrush(brush);
        PdfBitmap pdfBitmap = null;
        if (image != null)
        {
            pdfBitmap = (PdfBitmap)PdfImage.FromImage(image);
            pdfBitmap.Quality = this.imageQuality;
        }

        // Codes that match none of the cases fall to default.
        RASTER_CODE rasterCode = (RASTER_CODE)rasterOperation;
        switch (rasterCode)
        {
            // SRCCOPY goes through the ordinary DrawImage overload in pixel units instead of using
            // pdfBitmap.
            case RASTER_CODE.SRCCOPY:
                if (image != null)
                {
                    this.DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
                }
                break;
            case RASTER_CODE.SRCPAINT:
                if (image != null)
                {
                    // Save/Restore keeps the transparency change scoped to this single image.
                    this.GetCanvas().Save();
                    this.GetCanvas().SetTransparency(0f);
                    this.GetCanvas().DrawImage(pdfBitmap, destRect);
                    this.GetCanvas().Restore();
                }
                break;
            case RASTER_CODE.SRCAND:
                if (image != null)
                {
                    this.GetCanvas().Save();
                    this.GetCanvas().SetTransparency(1.1f, 1.1f, PdfBlendMode.Multiply);
                    this.GetCanvas().DrawImage(pdfBitmap, destRect);
                    this.GetCanvas().Restore();
                }
                break;
            // SRCANDDST ignores the image and fills destRect with the brush at transparency 0.1.
            case RASTER_CODE.SRCANDDST:
                {
                    PdfBrush brush3 = this.ConvertBrush(brush);
                    this.GetCanvas().Save();
                    this.GetCanvas().SetTransparency(0.1f);
                    this.GetCanvas().DrawRectangle(brush3, destRect);
                    this.GetCanvas().Restore();
                    break;
                }
            // PATCOPY fills destRect with the brush through FillRectangles, so no image is needed.
            case RASTER_CODE.PATCOPY:
                this.FillRectangles(brush, new RectangleF[1]
                {
                    destRect
                });
                break;
            // Unlisted codes draw the image at transparency 1. Without an image, they fill
            // destRect with the brush at 0.5.
            default:
                if (image != null)
                {
                    this.GetCanvas().Save();
                    this.GetCanvas().SetTransparency(1f);
                    this.GetCanvas().DrawImage(pdfBitmap, destRect);
                    this.GetCanvas().Restore();
                }
                else
                {
                    PdfBrush brush2 = this.ConvertBrush(brush);
                    this.GetCanvas().Save();
                    this.GetCanvas().SetTransparency(0.5f);
                    this.GetCanvas().DrawRectangle(brush2, destRect);
                    this.GetCanvas().Restore();
                }
                break;
        }

        this.ClearState();
    }

    /// <summary>
    /// DrawPolyline reads isClosed to add a closing segment. Resetting it afterward keeps later
    /// direct DrawPolyline calls open.
    /// </summary>
    internal void DrawPolylineFlagged(Pen pen, PointF[] points, bool closed)
    {
        this.isClosed = closed;
        this.DrawPolyline(pen, points);
        this.isClosed = false;
    }

    public void DrawPolyline(Pen pen, PointF[] points)
    {
        if (pen == null)
        {
            throw new ArgumentNullException("");
        }

        if (points == null)
        {
            throw new ArgumentNullException("");
        }

        // At least two points are required, because the segments and both caps read points[0],
        // points[1] and the last two points.
        int count = points.Length;
        if (count < 2)
        {
            throw new ArgumentException("", "");
        }

        this.FlushPendingRedraw();
        bool vertical = false;
        // The vertical flag is computed only for compound pens. It selects whether parallel
        // strands are offset along X or along Y.
        if (pen.CompoundArray.Length != 0 && points[0].X == points[1].X)
        {
            vertical = true;
        }

        float opacity;
        PdfPen pdfPen = this.ConvertPenWithOpacity(pen, out opacity);
        // Zero opacity, including the case where the color could not be read, swaps in a plain
        // white pen and sets no transparency.
        if (opacity == 0f)
        {
            pdfPen = new PdfPen(PdfBrushes.White);
        }
        else if (this.HasCustomTransparency())
        {
            this.GetCanvas().SetTransparency(this.GetStrokeAlpha(), this.GetFillAlpha(), this.GetBlendMode());
        }
        else
        {
            this.GetCanvas().SetTransparency(opacity, opacity, PdfBlendMode.Normal);
        }

        PointF previous = points[0];
        // A plain pen draws one line per consecutive pair, so n points give n-1 segments. A
        // compound pen strokes only the segment between the first two points.
        if (pen.CompoundArray.Length == 0)
        {
            for (int i = 1; i < count; i++)
            {
                PointF current = points[i];
                this.GetCanvas().DrawLine(pdfPen, previous, current);
                previous = current;
            }
        }
        else
        {
            this.DrawDashedSegments(pen, points, vertical, pdfPen);
        }

        if (this.isClosed)
        {
            this.GetCanvas().DrawLine(pdfPen, points[count - 1], points[0]);
        }

        PdfBrush capBrush = this.GetBrushFromPen(pdfPen);
        // Caps are half the pen width, so a width of 4 gives 2. The end cap takes its direction
        // from the last two points and the start cap from the first two.
        float capSize = pen.Width / 2f;
        LineCap cap = pen.EndCap;
        this.DrawLineCap(cap, points, count - 2, count - 1, capSize, capBrush);
        cap = pen.StartCap;
        this.DrawLineCap(cap, points, 0, 1, capSize, capBrush);
        this.ClearState();
    }

    /// <summary>
    /// Draws each compound strand as a parallel copy of the segment from points[0] to points[1].
    /// CompoundArray holds start/end fractions of the pen width. With width 10 and {0, 0.3, 0.7,
    /// 1}, the first strand is 3 wide at offset 0. The offset then grows by (0.7-0.3)*10+3 = 7, so
    /// the second strand is 3 wide at offset 7. pdfPen.Width is left at the last strand's width.
    /// </summary>
    private void DrawDashedSegments(Pen pen, PointF[] points, bool vertical, PdfPen pdfPen)
    {
        float offset = 0f;
        for (int i = 0; i < pen.CompoundArray.Length; i += 2)
        {
            float width = pen.Width;
            pdfPen.Width = (pen.CompoundArray[i + 1] - pen.CompoundArray[i]) * width;
            if (vertical)
            {
                this.GetCanvas().DrawLine(pdfPen, points[0].X + offset, points[0].Y, points[1].X + offset, points[1].Y);
            }
            else
            {
                this.GetCanvas().DrawLine(pdfPen, points[0].X, points[0].Y + offset, points[1].X, points[1].Y + offset);
            }

            // This holds only when another start/end pair follows, so index i+2 exists.
            if (i + 1 < pen.CompoundArray.Length - 1)
            {
                offset += (pen.CompoundArray[i + 2] - pen.CompoundArray[i + 1]) * width + pdfPen.Width;
            }
        }
    }

    /// <summary>
    /// Builds a PdfPen from the pen's color, dash settings, caps, join, miter limit and width.
    /// Opacity is alpha/255, so A=128 gives about 0.502. If reading Color throws ArgumentException,
    /// the pen uses Color.Empty and opacity becomes 0.
    /// </summary>
    private PdfPen ConvertPenWithOpacity(Pen pen, out float opacity)
    {
        PdfPen pdfPen = null;
        try
        {
            pdfPen = new PdfPen((PdfRGBColor)pen.Color);
        }
        catch (ArgumentException)
        {
            pdfPen = new PdfPen((PdfRGBColor)Color.Empty);
        }

        pdfPen.DashStyle = this.ConvertDashStyle(pen.DashStyle);
        // Dash offset and pattern are copied only for non-solid styles.
        if (pdfPen.DashStyle != PdfDashStyle.Solid)
        {
            pdfPen.DashOffset = pen.DashOffset;
            pdfPen.DashPattern = pen.DashPattern;
        }

        pdfPen.LineCap = this.ConvertLineCap(pen.StartCap);
        pdfPen.LineCap = this.ConvertLineCap(pen.EndCap);
        pdfPen.LineJoin = this.ConvertLineJoin(pen.LineJoin);
        pdfPen.MiterLimit = pen.MiterLimit;
        pdfPen.Width = pen.Width;
        try
        {
            Color penColor = pen.Color;
            opacity = penColor.A / 255f;
        }
        catch (ArgumentException)
        {
            opacity = 0f;
        }

        // A pen brush overrides both color and opacity, unless it converts to a solid brush with
        // alpha 0. In that case the pen keeps its own color and opacity.
        if (pen.Brush != null)
        {
            float brushOpacity;
            PdfBrush pdfBrush = this.ConvertBrush(pen.Brush, out brushOpacity);
            PdfSolidBrush pdfSolidBrush = pdfBrush as PdfSolidBrush;
            if (pdfSolidBrush == null || pdfSolidBrush.Color.A != 0)
            {
                pdfPen.Brush = pdfBrush;
                opacity = brushOpacity;
            }
        }

        return pdfPen;
    }

    /// <summary>
    /// The path's points and type bytes are passed unchanged to PdfPath. The pen is validated
    /// before the path.
    /// </summary>
    public void DrawPathShape(Pen pen, GraphicsPath graphicsPath)
    {
        if (pen == null)
        {
            throw new ArgumentNullException("");
        }

        if (graphicsPath != null)
        {
            this.FlushPendingRedraw();
            PdfPen pdfPen = this.ConvertPen(pen);
            PdfPath path = new PdfPath(graphicsPath.PathPoints, graphicsPath.PathTypes);
            this.GetCanvas().DrawPath(pdfPen, path);
            this.ClearState();
            return;
        }

        throw new ArgumentNullException("");
    }

    /// <summary>
    /// Points go unchanged to the canvas DrawPolygon. A null pen is reported before null points.
    /// </summary>
    public void DrawPolygonOutline(Pen pen, PointF[] points)
    {
        if (pen == null)
        {
            throw new ArgumentNullException("");
        }

        if (points != null)
        {
            this.FlushPendingRedraw();
            PdfPen pdfPen = this.ConvertPen(pen);
            this.GetCanvas().DrawPolygon(pdfPen, points);
            this.ClearState();
            return;
        }

        throw new ArgumentNullException("");
    }

    /// <summary>
    /// The rectangle and angles go unchanged to the canvas DrawPie. Only the pen is validated.
    /// </summary>
    public void DrawPieSlice(Pen pen, RectangleF rect, float startAngle, float sweepAngle)
    {
        if (pen == null)
        {
            throw new ArgumentNullException("");
        }

        this.FlushPendingRedraw();
        PdfPen pdfPen = this.ConvertPen(pen);
        this.GetCanvas().DrawPie(pdfPen, rect, startAngle, sweepAngle);
        this.ClearState();
    }

    /// <summary>
    /// A single converted pen is reused for every rectangle. An empty array draws nothing but still
    /// flushes and clears state.
    /// </summary>
    public void DrawRectangles(Pen pen, RectangleF[] rects)
    {
        if (pen != null)
        {
            if (rects != null)
            {
                this.FlushPendingRedraw();
                PdfPen pdfPen = this.ConvertPen(pen);
                for (int i = 0; i < rects.Length; i++)
                {
                    RectangleF rect = rects[i];
                    this.GetCanvas().DrawRectangle(pdfPen, rect);
                }

                this.ClearState();
                return;
            }

            throw new ArgumentNullException("");
        }

        throw new ArgumentNullException("");
    }
}
