/*
 * Translates GDI+ drawing calls for images, polylines, paths, polygons, pies and rectangles into
 * drawing on the PDF canvas returned by Canvas(). Each public method wraps its canvas work in
 * SaveState and RestoreState, so transparency and pen changes made for one call do not carry into
 * the next. Pens become PdfPen objects through ToPdfPen or ConvertPen, and images become PdfImage
 * objects that take the adapter's imageQuality setting. The isReady field is shared state:
 * DrawPolylineWithOutlineMode sets it before calling DrawPolyline, which reads it to decide
 * whether to close the figure, and it is reset to false afterwards.
 */
using System;

using System.Drawing.Imaging;
using System.Drawing;
using System.Drawing.Drawing2D;

using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Native;


internal partial class PdfGraphicsAdapter : IDisposable
{
    /// <summary>
    /// Destination bounds come from the first three points: x is the smaller X of points 0 and 2, y
    /// is point 0's Y, width runs from point 0 to point 1 and height from point 0 to point 2. For
    /// example, (10,20),(110,20),(10,70) gives bounds (10,20,100,50).
    /// </summary>
    public void DrawImageParallelogram(Image image, PointF[] destPoints, RectangleF srcRect, GraphicsUnit srcUnit, ImageAttributes imageAttr)
    {
        if (image == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString(" ", 1));
        }
        if (destPoints.Length > 3)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString(" ", 1), destPoints, PdfNamedAction.DecryptString(" ", 1));
        }
        SaveState();
        Image source = image;
        float x = Math.Min(destPoints[0].X, destPoints[2].X);
        float y = destPoints[0].Y;
        float width = destPoints[1].X - destPoints[0].X;
        float height = destPoints[2].Y - destPoints[0].Y;
        // When srcRect does not cover the whole image, GDI+ first renders the selected region with
        // the given attributes into an intermediate bitmap. Only that bitmap reaches the PDF, so
        // the PDF side never needs to crop the image.
        if (image.Width != srcRect.Width || image.Height != srcRect.Height)
        {
            Bitmap bitmap = null;
            try
            {
                // A zero or negative extent, as with mirrored points, cannot size a bitmap, so the
                // image's own size is used instead.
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
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(image, destPoints, srcRect, srcUnit, imageAttr);
            }
            source = bitmap;
        }
        PdfImage pdfImage = PdfImage.FromImage(source);
        // The adapter's quality setting is applied only when the image being embedded is a Bitmap.
        if (source is Bitmap)
        {
            ((PdfBitmap)pdfImage).Quality = imageQuality;
        }
        RectangleF bounds = new RectangleF(x, y, width, height);
        Canvas().DrawImage(pdfImage, bounds);
        RestoreState();
    }

    /// <summary>
    /// Maps a Windows raster operation code onto PDF transparency and blend settings. The image is
    /// converted to a PdfBitmap once, up front, and that conversion is reused by the SRCPAINT,
    /// SRCAND and default branches. SRCCOPY draws from the original image through DrawImageRegion
    /// instead.
    /// </summary>
    public void DrawImageWithRasterOp(Image image,
        Brush brush,
        RectangleF destRect,
        RectangleF srcRect,
        uint rasterOperation)
    {
        Canvas().WriteComment(PdfNamedAction.DecryptString(" ", 11));
        SaveState();
        ConvertBrush(brush);
        PdfBitmap bitmap = null;
        if (image != null)
        {
            bitmap = (PdfBitmap)PdfImage.FromImage(image);
            bitmap.Quality = imageQuality;
        }
        // Any code not listed in the switch falls into the default branch.
        RASTER_CODE rasterCode = (RASTER_CODE)rasterOperation;
        switch (rasterCode)
        {
            case RASTER_CODE.SRCCOPY:
                if (image != null)
                {
                    DrawImageRegion(image, destRect, srcRect, GraphicsUnit.Pixel);
                }
                break;
            case RASTER_CODE.SRCPAINT:
                if (image != null)
                {
                    Canvas().Save();
                    Canvas().SetTransparency(0f);
                    Canvas().DrawImage(bitmap, destRect);
                    Canvas().Restore();
                }
                break;
            case RASTER_CODE.PATCOPY:
                FillRectangles(brush, new RectangleF[] { destRect });
                break;
            case RASTER_CODE.SRCAND:
                if (image != null)
                {
                    Canvas().Save();
                    Canvas().SetTransparency(1.1f, 1.1f, PdfBlendMode.Multiply);
                    Canvas().DrawImage(bitmap, destRect);
                    Canvas().Restore();
                }
                break;
            case RASTER_CODE.SRCANDDST:
                PdfBrush overlayBrush = ConvertBrush(brush);
                Canvas().Save();
                Canvas().SetTransparency(0.1f);
                Canvas().DrawRectangle(overlayBrush, destRect);
                Canvas().Restore();
                break;
            default:
                // Without an image, the default branch fills destRect with the brush at
                // transparency 0.5. With an image, it draws the bitmap at transparency 1.
                if (image == null)
                {
                    PdfBrush fillBrush = ConvertBrush(brush);
                    Canvas().Save();
                    Canvas().SetTransparency(0.5f);
                    Canvas().DrawRectangle(fillBrush, destRect);
                    Canvas().Restore();
                }
                else
                {
                    Canvas().Save();
                    Canvas().SetTransparency(1f);
                    Canvas().DrawImage(bitmap, destRect);
                    Canvas().Restore();
                }
                break;
        }
        RestoreState();
    }

    /// <summary>
    /// Sets isReady only for the duration of one DrawPolyline call, so that call adds a segment
    /// from the last point back to the first. Resetting it to false afterwards keeps later direct
    /// DrawPolyline calls open.
    /// </summary>
    internal void DrawPolylineWithOutlineMode(Pen pen, PointF[] points, bool closed)
    {
        isReady = closed;
        DrawPolyline(pen, points);
        isReady = false;
    }

    /// <summary>
    /// Needs a non-null pen and points and at least two points. Caps are drawn by hand at both ends
    /// after the line work is done.
    /// </summary>
    public void DrawPolyline(Pen pen, PointF[] points)
    {
        if (pen == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString(" ", 15));
        }
        if (points == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString(" ", 15));
        }
        int count = points.Length;
        if (count < 2)
        {
            throw new ArgumentException(PdfNamedAction.DecryptString(" ", 15), PdfNamedAction.DecryptString(" ", 15));
        }
        SaveState();
        // The direction is judged from the first segment alone and is only used for compound pens.
        bool isVertical = pen.CompoundArray.Length != 0 && points[0].X == points[1].X;
        float alpha;
        PdfPen pdfPen = ToPdfPen(pen, out alpha);
        // A pen alpha of zero replaces the converted pen with a plain white pen, and no
        // transparency is set.
        if (alpha != 0f)
        {
            // When IsClipped reports true, the transparency values come from ScaleX, ScaleY and
            // BlendMode instead of the pen's alpha.
            if (!IsClipped())
            {
                Canvas().SetTransparency(alpha, alpha, PdfBlendMode.Normal);
            }
            else
            {
                Canvas().SetTransparency(ScaleX(), ScaleY(), BlendMode());
            }
        }
        else
        {
            pdfPen = new PdfPen(PdfBrushes.White);
        }
        PointF previous = points[0];
        // Each consecutive pair of points becomes its own line, so four points produce three
        // lines.
        if (pen.CompoundArray.Length == 0)
        {
            for (int index = 1; index < count; index++)
            {
                PointF current = points[index];
                Canvas().DrawLine(pdfPen, previous, current);
                previous = current;
            }
        }
        else
        {
            DrawCompoundLines(pen, points, isVertical, pdfPen);
        }
        if (isReady)
        {
            Canvas().DrawLine(pdfPen, points[count - 1], points[0]);
        }
        // The end cap is oriented along the last segment and the start cap along the first. Cap
        // size is half the pen width, so a width-4 pen gets size-2 caps.
        PdfBrush capBrush = GetPenBrush(pdfPen);
        float capSize = pen.Width / 2f;
        DrawCap(pen.EndCap, points, count - 2, count - 1, capSize, capBrush);
        DrawCap(pen.StartCap, points, 0, 1, capSize, capBrush);
        RestoreState();
    }

    /// <summary>
    /// Reads CompoundArray as pairs of start and end fractions of the pen width, and draws one
    /// stroke per pair along the first segment only. Each stroke is offset sideways in X for
    /// vertical lines and in Y otherwise. For example, {0, 0.25, 0.75, 1} with width 8 draws a
    /// width-2 stroke at offset 0, then another width-2 stroke at offset (0.75-0.25)*8+2=6. The
    /// shared pdfPen keeps the width of the last stroke.
    /// </summary>
    private void DrawCompoundLines(Pen pen, PointF[] points, bool isVertical, PdfPen pdfPen)
    {
        float offset = 0f;
        float penWidth = 0f;
        for (int index = 0; index < pen.CompoundArray.Length; index += 2)
        {
            penWidth = pen.Width;
            pdfPen.Width = (pen.CompoundArray[index + 1] - pen.CompoundArray[index]) * penWidth;
            if (isVertical)
            {
                Canvas().DrawLine(pdfPen, points[0].X + offset, points[0].Y, points[1].X + offset, points[1].Y);
            }
            else
            {
                Canvas().DrawLine(pdfPen, points[0].X, points[0].Y + offset, points[1].X, points[1].Y + offset);
            }
            if (index + 1 < pen.CompoundArray.Length - 1)
            {
                offset += (pen.CompoundArray[index + 2] - pen.CompoundArray[index + 1]) * penWidth + pdfPen.Width;
            }
        }
    }

    /// <summary>
    /// An ArgumentException raised while reading or converting the pen color falls back to
    /// Color.Empty and alpha 0. In the normal case alpha is A/255, so A=128 gives about 0.502.
    /// </summary>
    private PdfPen ToPdfPen(Pen pen, out float alpha)
    {
        PdfPen pdfPen;
        try
        {
            pdfPen = new PdfPen((PdfRGBColor)pen.Color);
        }
        catch (ArgumentException)
        {
            pdfPen = new PdfPen((PdfRGBColor)Color.Empty);
        }
        pdfPen.DashStyle = ToPdfDashStyle(pen.DashStyle);
        // A dash offset and pattern are copied only for non-solid styles.
        if (pdfPen.DashStyle != PdfDashStyle.Solid)
        {
            pdfPen.DashOffset = pen.DashOffset;
            pdfPen.DashPattern = pen.DashPattern;
        }
        pdfPen.LineCap = ToPdfLineCap(pen.StartCap);
        pdfPen.LineCap = ToPdfLineCap(pen.EndCap);
        pdfPen.LineJoin = ToPdfLineJoin(pen.LineJoin);
        pdfPen.MiterLimit = pen.MiterLimit;
        pdfPen.Width = pen.Width;
        try
        {
            Color color = pen.Color;
            alpha = color.A / 255f;
        }
        catch (ArgumentException)
        {
            alpha = 0f;
        }
        // A pen brush overrides the pen color and supplies the alpha instead. The one exception is
        // a solid brush with zero alpha, which is ignored so the pen color stays in effect.
        if (pen.Brush != null)
        {
            float brushAlpha;
            PdfBrush brush = ConvertBrush(pen.Brush, out brushAlpha);
            PdfSolidBrush solidBrush = brush as PdfSolidBrush;
            if (solidBrush == null || solidBrush.Color.Alpha != 0)
            {
                pdfPen.Brush = brush;
                alpha = brushAlpha;
            }
        }
        return pdfPen;
    }

    public void DrawPath2(Pen pen, GraphicsPath path)
    {
        if (pen == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString(" ", 10));
        }
        if (path == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString(" ", 10));
        }
        SaveState();
        PdfPen pdfPen = ConvertPen(pen);
        // The path is rebuilt from its points and GDI+ point-type bytes and stroked with the
        // converted pen.
        PdfPath pdfPath = new PdfPath(path.PathPoints, path.PathTypes);
        Canvas().DrawPath(pdfPen, pdfPath);
        RestoreState();
    }

    public void DrawPolygon(Pen pen, PointF[] points)
    {
        if (pen == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString(" ", 9));
        }
        if (points == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString(" ", 9));
        }
        SaveState();
        // The polygon is passed whole to the canvas, which closes the shape itself.
        PdfPen pdfPen = ConvertPen(pen);
        Canvas().DrawPolygon(pdfPen, points);
        RestoreState();
    }

    public void DrawPie2(Pen pen, RectangleF rect, float startAngle, float sweepAngle)
    {
        if (pen == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString(" ", 14));
        }
        SaveState();
        PdfPen pdfPen = ConvertPen(pen);
        Canvas().DrawPie(pdfPen, rect, startAngle, sweepAngle);
        RestoreState();
    }

    /// <summary>
    /// One converted pen is shared by every rectangle, and an empty array draws nothing.
    /// </summary>
    public void DrawRectangles(Pen pen, RectangleF[] rects)
    {
        if (pen == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString(" ", 18));
        }
        if (rects == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString(" ", 18));
        }
        SaveState();
        PdfPen pdfPen = ConvertPen(pen);
        for (int index = 0; index < rects.Length; index++)
        {
            RectangleF rect = rects[index];
            Canvas().DrawRectangle(pdfPen, rect);
        }
        RestoreState();
    }
}
