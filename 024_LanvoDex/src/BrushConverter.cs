/*
 * Maps GDI+ style drawing calls (transformed images, raster-operation blits, polylines, paths,
 * polygons, pie slices and rectangles) onto the PDF canvas returned by GetCanvas. Every public
 * drawing method calls ProcessPending before it draws and ResetState2 after it draws. Pens become
 * PdfPen objects through ConvertPen or ToPdfPen, and brushes become PdfBrush objects through
 * ToPdfBrush. The skipCaps field is shared state that StrokePolylineSkippingCaps sets around a
 * single StrokePolyline call.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using LanvoDex.Graphics;
using LanvoDex.Native;
using System.Drawing.Drawing2D;

internal partial class BrushConverter : IDisposable
{
    public void DrawTransformedImage(Image image, PointF[] destPoints, RectangleF srcRect, GraphicsUnit srcUnit, ImageAttributes imageAttributes)
    {
        if (image == null)
        {
            throw new ArgumentNullException("");
        }
        if (destPoints.Length < 0 || destPoints.Length > 3)
        {
            throw new ArgumentOutOfRangeException("", destPoints, "");
        }
        ProcessPending();
        Image drawnImage = image;
        // The destination rectangle comes from points 0, 1 and 2: x is the smaller X of points 0
        // and 2, width is p1.X minus p0.X, and height is p2.Y minus p0.Y. For example, (10,20),
        // (110,20), (10,70) gives the rectangle (10,20,100,50).
        float x = Math.Min(destPoints[0].X, destPoints[2].X);
        float y = destPoints[0].Y;
        float width = destPoints[1].X - destPoints[0].X;
        float height = destPoints[2].Y - destPoints[0].Y;
        bool flag = false;
        // When srcRect differs in size from the image, GDI+ first renders the image into a new
        // bitmap. If Bitmap construction throws, the exception is swallowed, flag stays false, and
        // the original image is used with the offset adjustment below.
        if (image.Height != srcRect.Height || image.Width != srcRect.Width)
        {
            Bitmap bitmap = null;
            try
            {
                // The bitmap takes the destination size truncated to int, or the image size if
                // either dimension is not positive.
                if (width > 0f && height > 0f)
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
                Graphics graphics = Graphics.FromImage(bitmap);
                try
                {
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    // The same destPoints are reused as coordinates inside the bitmap.
                    graphics.DrawImage(image, destPoints, srcRect, srcUnit, imageAttributes);
                }
                finally
                {
                    if (graphics != null)
                    {
                        ((IDisposable)graphics).Dispose();
                    }
                }
                drawnImage = bitmap;
                flag = true;
            }
        }
        if (!flag)
        {
            // A nonzero source origin is scaled by the destination-to-image ratio. For example,
            // height 50, image height 100 and srcRect.Y 20 give y = -10.
            if (srcRect.Top != 0f)
            {
                y = -(height / image.Height * srcRect.Y);
            }
            if (srcRect.Left != 0f)
            {
                // For example, width 200, image width 100 and srcRect.X 10 give x = 20, which
                // replaces the earlier x rather than adding to it.
                x = width / image.Width * srcRect.X;
            }
        }
        PdfImage pdfImage = PdfImage.FromImage(drawnImage);
        // Quality is assigned only when the drawn image is a Bitmap, and only then is the result
        // cast to PdfBitmap.
        if (drawnImage is Bitmap)
        {
            (pdfImage as PdfBitmap).Quality = imageQuality;
        }
        RectangleF rectangle = new RectangleF(x, y, width, height);
        GetCanvas().DrawImage(pdfImage, rectangle);
        ResetState2();
    }

    public void DrawImageWithRasterOp(Image image, Brush brush, RectangleF destRect, RectangleF srcRect, uint rasterOperation)
    {
        // An empty comment is written to the canvas before any state is processed.
        GetCanvas().WriteComment("");
        ProcessPending();
        // The converted brush here is not stored, and the branches that need a PdfBrush call
        // ToPdfBrush again.
        ToPdfBrush(brush);
        PdfBitmap pdfBitmap = null;
        if (image != null)
        {
            // The cast throws InvalidCastException if FromImage returns something other than a
            // PdfBitmap.
            pdfBitmap = (PdfBitmap)PdfImage.FromImage(image);
            pdfBitmap.Quality = imageQuality;
        }
        // The raw uint is cast straight to RASTER_CODE, so any value without a named case falls to
        // the default branch.
        RASTER_CODE rasterCode = (RASTER_CODE)rasterOperation;
        switch (rasterCode)
        {
        case RASTER_CODE.SRCCOPY:
            if (image != null)
            {
                // SRCCOPY goes through the DrawImage overload in pixel units instead of drawing
                // pdfBitmap directly.
                DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
            }
            break;
        case RASTER_CODE.SRCPAINT:
            if (image != null)
            {
                // Each transparency change sits between Save and Restore, so the blend settings do
                // not carry over to later drawing.
                GetCanvas().Save();
                GetCanvas().SetTransparency(0f);
                GetCanvas().DrawImage(pdfBitmap, destRect);
                GetCanvas().Restore();
            }
            break;
        case RASTER_CODE.PATCOPY:
            // PATCOPY fills destRect with the brush whether or not an image was given.
            FillRectangles(brush, new RectangleF[1]
            {
                destRect
            });
            break;
        case RASTER_CODE.SRCAND:
            if (image != null)
            {
                GetCanvas().Save();
                GetCanvas().SetTransparency(1.1f, 1.1f, PdfBlendMode.Multiply);
                GetCanvas().DrawImage(pdfBitmap, destRect);
                GetCanvas().Restore();
            }
            break;
        case RASTER_CODE.SRCANDDST:
        {
            PdfBrush b2 = ToPdfBrush(brush);
            GetCanvas().Save();
            GetCanvas().SetTransparency(0.1f);
            GetCanvas().DrawRectangle(b2, destRect);
            GetCanvas().Restore();
            break;
        }
        default:
            // Without an image the brush rectangle is drawn at transparency 0.5, and with an image
            // the bitmap is drawn at 1.
            if (image == null)
            {
                PdfBrush b = ToPdfBrush(brush);
                GetCanvas().Save();
                GetCanvas().SetTransparency(0.5f);
                GetCanvas().DrawRectangle(b, destRect);
                GetCanvas().Restore();
            }
            else
            {
                GetCanvas().Save();
                GetCanvas().SetTransparency(1f);
                GetCanvas().DrawImage(pdfBitmap, destRect);
                GetCanvas().Restore();
            }
            break;
        }
        ResetState2();
    }

    internal void StrokePolylineSkippingCaps(Pen pen, PointF[] points, bool value)
    {
        // skipCaps is read inside StrokePolyline and is cleared again once that call returns.
        skipCaps = value;
        StrokePolyline(pen, points);
        skipCaps = false;
    }

    public void StrokePolyline(Pen pen, PointF[] points)
    {
        if (pen == null)
        {
            throw new ArgumentNullException("");
        }
        if (points == null)
        {
            throw new ArgumentNullException("");
        }
        int num = points.Length;
        if (num < 2)
        {
            throw new ArgumentException("", "");
        }
        ProcessPending();
        bool flag = false;
        // A compound pen whose first segment is vertical sets flag, which makes
        // StrokeCompoundLines offset the bands along X instead of Y.
        if (points.Length > 1 && pen.CompoundArray.Length != 0 && points[0].X == points[1].X)
        {
            flag = true;
        }
        PdfPen pdfPen = ConvertPen(pen, out var f);
        // Zero opacity replaces the pen with a white-brush pen and sets no transparency. Nonzero
        // opacity applies f unless transparency is already set, in which case the current stroke
        // alpha, fill alpha and blend mode are reapplied.
        if (f != 0f)
        {
            if (!HasTransparency())
            {
                GetCanvas().SetTransparency(f, f, PdfBlendMode.Normal);
            }
            else
            {
                GetCanvas().SetTransparency(GetStrokeAlpha(), GetFillAlpha(), GetBlendMode());
            }
        }
        else
        {
            pdfPen = new PdfPen(PdfBrushes.White);
        }
        PointF pointF = points[0];
        if (pen.CompoundArray.Length == 0)
        {
            // Each consecutive pair of points is drawn as a separate line, each starting where the
            // previous one ended.
            for (int i = 1; i < num; i++)
            {
                PointF pointF2 = points[i];
                GetCanvas().DrawLine(pdfPen, pointF, pointF2);
                pointF = pointF2;
            }
        }
        else
        {
            // The compound path uses only points[0] and points[1].
            StrokeCompoundLines(pen, points, flag, pdfPen);
        }
        if (skipCaps)
        {
            // In skip-caps mode a closing segment from the last point back to the first is added.
            GetCanvas().DrawLine(pdfPen, points[num - 1], points[0]);
        }
        PdfBrush pdfBrush = GetPenBrush(pdfPen);
        // Caps use half the pen width. Because num is at least 2 at this point, both caps are
        // always drawn, the end cap from the last two points and the start cap from the first two.
        float num2 = pen.Width / 2f;
        LineCap cap = pen.EndCap;
        if (num > 1 || cap == LineCap.Round)
        {
            DrawLineCap(cap, points, num - 2, num - 1, num2, pdfBrush);
        }
        cap = pen.StartCap;
        if (num > 1 || cap == LineCap.Round)
        {
            DrawLineCap(cap, points, 0, 1, num2, pdfBrush);
        }
        ResetState2();
    }

    /// <summary>
    /// CompoundArray holds start and end fractions in pairs, and each pair is drawn as one band of
    /// width (end - start) * pen.Width. The offset grows by the gap to the next pair plus the
    /// current band width. For example, width 10 and {0, 0.2, 0.6, 1} draw a band of width 2 at
    /// offset 0, then a band of width 4 at offset 6.
    /// </summary>
    private void StrokeCompoundLines(Pen pen, PointF[] points, bool vertical, PdfPen pdfPen)
    {
        float num = 0f;
        for (int i = 0; i < pen.CompoundArray.Length; i += 2)
        {
            float width = pen.Width;
            pdfPen.Width = (pen.CompoundArray[i + 1] - pen.CompoundArray[i]) * width;
            if (vertical)
            {
                GetCanvas().DrawLine(pdfPen, points[0].X + num, points[0].Y, points[1].X + num, points[1].Y);
            }
            else
            {
                GetCanvas().DrawLine(pdfPen, points[0].X, points[0].Y + num, points[1].X, points[1].Y + num);
            }
            // The offset is advanced only when a further pair follows.
            if (i + 1 < pen.CompoundArray.Length - 1)
            {
                num += (pen.CompoundArray[i + 2] - pen.CompoundArray[i + 1]) * width + pdfPen.Width;
            }
        }
    }

    private PdfPen ConvertPen(Pen pen, out float opacity)
    {
        PdfPen pdfPen = null;
        try
        {
            // If reading pen.Color throws ArgumentException, the pen falls back to Color.Empty and
            // later the opacity falls back to 0.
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
        // This second assignment overwrites the start cap, so LineCap ends up holding the end
        // cap's value.
        pdfPen.LineCap = ToLineCap(pen.EndCap);
        pdfPen.LineJoin = ToLineJoin(pen.LineJoin);
        pdfPen.MiterLimit = pen.MiterLimit;
        pdfPen.Width = pen.Width;
        try
        {
            Color color = pen.Color;
            // Opacity is alpha divided by 255. For example, A = 128 gives about 0.502.
            opacity = color.A / 255f;
        }
        catch (ArgumentException)
        {
            opacity = 0f;
        }
        if (pen.Brush != null)
        {
            PdfBrush pdfBrush = ToPdfBrush(pen.Brush, out var brushOpacity);
            PdfSolidBrush pdfSolidBrush = pdfBrush as PdfSolidBrush;
            // A pen brush replaces the colour and opacity unless it converts to a solid brush with
            // zero alpha.
            if (pdfSolidBrush == null || pdfSolidBrush.Color.A != 0)
            {
                pdfPen.Brush = pdfBrush;
                opacity = brushOpacity;
            }
        }
        return pdfPen;
    }

    public void StrokePath(Pen pen, GraphicsPath graphicsPath)
    {
        if (pen == null)
        {
            throw new ArgumentNullException("");
        }
        if (graphicsPath == null)
        {
            throw new ArgumentNullException("");
        }
        ProcessPending();
        PdfPen pdfPen = ToPdfPen(pen);
        // The PdfPath is built from the GDI+ path's points and point-type bytes taken together.
        PdfPath path = new PdfPath(graphicsPath.PathPoints, graphicsPath.PathTypes);
        GetCanvas().DrawPath(pdfPen, path);
        ResetState2();
    }

    public void OutlinePolygon(Pen pen, PointF[] points)
    {
        if (pen == null)
        {
            throw new ArgumentNullException("");
        }
        if (points == null)
        {
            throw new ArgumentNullException("");
        }
        ProcessPending();
        PdfPen pdfPen = ToPdfPen(pen);
        // The points are passed straight to DrawPolygon, and no minimum count is checked here.
        GetCanvas().DrawPolygon(pdfPen, points);
        ResetState2();
    }

    public void DrawPieSlice(Pen pen, RectangleF rectangle, float startAngle, float sweepAngle)
    {
        if (pen == null)
        {
            throw new ArgumentNullException("");
        }
        ProcessPending();
        PdfPen pdfPen = ToPdfPen(pen);
        // The angles are passed through unchanged to the canvas DrawPie.
        GetCanvas().DrawPie(pdfPen, rectangle, startAngle, sweepAngle);
        ResetState2();
    }

    public void DrawRectangles(Pen pen, RectangleF[] rectangles)
    {
        if (pen == null)
        {
            throw new ArgumentNullException("");
        }
        if (rectangles == null)
        {
            throw new ArgumentNullException("");
        }
        ProcessPending();
        PdfPen pdfPen = ToPdfPen(pen);
        // Each rectangle is drawn separately with the same converted pen. An empty array draws
        // nothing but still runs ProcessPending and ResetState2.
        for (int i = 0; i < rectangles.Length; i++)
        {
            RectangleF rectangle = rectangles[i];
            GetCanvas().DrawRectangle(pdfPen, rectangle);
        }
        ResetState2();
    }
}
