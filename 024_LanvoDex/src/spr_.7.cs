/*
 * Draws System.Drawing-style images, lines, paths, polygons, pies and rectangles onto the PDF
 * canvas returned by GetCanvas(). Each public drawing method calls RestoreFontState before drawing
 * and ResetPendingState at the end. In between it converts the GDI+ pen, brush or image into its
 * PDF counterpart. Images are resampled into a new Bitmap when the source rectangle's size differs
 * from the image's, and raster-operation codes are mapped onto canvas transparency and blend
 * settings. Lines go through CreatePdfPen, which also yields an alpha for the canvas transparency;
 * compound pens are drawn as parallel stripes, and end and start caps are added afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex.Graphics;
using LanvoDex.Native;

internal partial class sprᶚ : IDisposable
{
    // Resample source image 
    public void DrawTransformedImage(Image image, PointF[] destPoints, RectangleF srcRect, GraphicsUnit srcUnit, ImageAttributes imageAttributes) {
        if (image == null) {
          throw new ArgumentNullException("image");
        }
        if (destPoints.Length > 3) {
            throw new ArgumentOutOfRangeException("destPoints", destPoints, "destPoints");
        }
        RestoreFontState();
        // Apply Image filters
        Image img = image;
        // The three points are read as top-left, top-right and bottom-left, and only an
        // axis-aligned box is kept, so skew or rotation is dropped: (10,20), (110,20), (10,70)
        // give posx 10, posy 20, width 100 and height 50.
        float posx = Math.Min(destPoints[0].X, destPoints[2].X);
        float posy = destPoints[0].Y;
        float width = destPoints[1].X - destPoints[0].X;
        float height = destPoints[2].Y - destPoints[0].Y;
        bool filtersApplied = false;
        Bitmap bmp = null;
        // Resampling happens only when the source size differs from the image size; a same-size
        // but offset srcRect skips this and is handled by the offset step below.
        if (image.Height != srcRect.Height || image.Width != srcRect.Width) {
            try 
            {
                // The bitmap takes the destination size when both sides are positive and the full
                // image size otherwise; if allocation throws, bmp stays null and the original
                // image is drawn unfiltered.
                if (width > 0 && height > 0) {
                    bmp = new Bitmap((int)width, (int)height);
                }
                else {
                    bmp = new Bitmap(image.Width, image.Height);
                }
            }
            catch (Exception) 
            {
            }

            if (bmp != null) { 
                using (Graphics bg = Graphics.FromImage(bmp)) 
                { 
                    bg.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    // Without attributes the source region is scaled into the bitmap from its
                    // origin; with attributes it is drawn at destPoints as given, in bitmap
                    // coordinates.
                    if (imageAttributes == null) {
                        bg.DrawImage(image, new RectangleF(0, 0, width, height), srcRect, srcUnit);
                    }
                    else {
                        bg.DrawImage(image, destPoints, srcRect, srcUnit, imageAttributes);
                    }
                } 
                img = bmp;
                filtersApplied = true;
            }
        }

        // With no resampled bitmap, the source offset is scaled into page units and replaces posx,
        // or is negated into posy: width 200, image width 100 and srcRect.X 10 give posx 20;
        // height 50, image height 100 and srcRect.Y 20 give posy -10.
        if (!filtersApplied) {
            if (srcRect.Left != 0) {
                posx = width / image.Width * srcRect.X;
            }
            if (srcRect.Top != 0) {
                posy = -(height / image.Height * srcRect.Y);
            }
        }

        // Bitmap rendering
        RectangleF rect = new RectangleF(posx, posy, width, height);
        PdfImage pdfImage = PdfImage.FromImage(img);
        // The quality setting is applied only when the image to draw is a Bitmap.
        if (img is Bitmap) {
            (pdfImage as PdfBitmap).Quality = imageQuality;
        }
        GetCanvas().DrawImage(pdfImage, rect);

        // Restore state
        ResetPendingState();
    }

    // Resample source image into a Brush
    public void DrawRasterOperation(Image image, Brush brush, RectangleF destRect, RectangleF srcRect, UInt32 rasterOperation) {
        // The named graphics state and the brush are set before dispatch, so every raster branch
        // draws with them.
        GetCanvas().SetGraphicsState("/GS1");
        RestoreFontState();
        SetBrush(brush);
        PdfBitmap img = null;
        if (image != null) {
            // The image is converted once here and reused by the SRCPAINT, SRCAND and default
            // branches, while SRCCOPY hands the original image and source rectangle to
            // DrawImageRect.
            img = (PdfBitmap)PdfImage.FromImage(image);
            img.Quality = imageQuality;
        }
        // The raw code is cast directly, and any value without its own case lands in the default
        // branch.
        RASTER_CODE nativeCode = (RASTER_CODE)rasterOperation;
        switch (nativeCode) {
        case RASTER_CODE.SRCCOPY:
            // Draw image to the shape
            if (image != null) {
                DrawImageRect(image, destRect, srcRect, GraphicsUnit.Pixel);
            }
            break;
        case RASTER_CODE.SRCPAINT:
            if (image != null) {
                // Each branch that changes transparency wraps it in Save and Restore so the
                // setting does not carry into later drawing.
                GetCanvas().Save();
                GetCanvas().SetTransparency(0f);
                GetCanvas().DrawImage(img, destRect);
                GetCanvas().Restore();
            }
            break;
        case RASTER_CODE.PATCOPY:
            DrawRectangles(brush, new RectangleF[]{destRect});
            break;
        case RASTER_CODE.SRCAND:
            if (image != null) {
                GetCanvas().Save();
                // SRCAND is approximated with a Multiply blend of the image over what is already
                // on the page.
                GetCanvas().SetTransparency(1.1f, 1.1f, PdfBlendMode.Multiply);
                GetCanvas().DrawImage(img, destRect);
                GetCanvas().Restore();
            }
            break;
        // SRCANDDST ignores the image and fills destRect with the brush at a fixed 0.1
        // transparency.
        case RASTER_CODE.SRCANDDST:
            PdfBrush solidBrush = SetBrush(brush);
            GetCanvas().Save();
            GetCanvas().SetTransparency(0.1f);
            GetCanvas().DrawRectangle(solidBrush, destRect);
            GetCanvas().Restore();
            break;
        default:
            // Unknown codes fill with the brush at 0.5 when there is no image, otherwise draw the
            // image with transparency 1.
            if (image == null) {
                PdfBrush solidBrush2 = SetBrush(brush);
                GetCanvas().Save();
                GetCanvas().SetTransparency(0.5f);
                GetCanvas().DrawRectangle(solidBrush2, destRect);
                GetCanvas().Restore();
            }
            else {
                GetCanvas().Save();
                GetCanvas().SetTransparency(1f);
                GetCanvas().DrawImage(img, destRect);
                GetCanvas().Restore();
            }
            break;
        }
        ResetPendingState();
    }

    // Draws line with pen
    internal void DrawLinesSuppressingCaps(Pen pen, PointF[] points, bool suppress) {
        // DrawLines reads this flag to add a closing segment, and it is cleared afterwards so
        // later calls do not inherit it.
        suppressLineCaps = suppress;
        DrawLines(pen, points);
        suppressLineCaps = false;
    }

    // Draws line with pen
    public void DrawLines(Pen pen, PointF[] points) {
        PdfPen pdfPen;
        // Check for null objects
        if (pen == null) {
            throw new ArgumentNullException("pen");
        }
        else if (points == null) {
            throw new ArgumentNullException("points");
        }

        // Check points
        int count = points.Length;
        // At least two points are required because the cap code indexes count - 2 and the first
        // segment.
        if (count < 2) {
            throw new ArgumentException("points", "points");
        }

        RestoreFontState();

        // Create a pen object
        PdfBrush endBrush;
        float endOffset;
        bool isClosed = false;
        // The first segment counts as vertical when its two X values match; with a compound pen
        // this decides which axis the stripes are offset along.
        if (pen.CompoundArray.Length > 0 && points[0].X == points[1].X) {
            isClosed = true;
        }

        // endOffset receives the pen's alpha in the 0 to 1 range from CreatePdfPen.
        pdfPen = CreatePdfPen(pen, out endOffset);
        // Zero alpha swaps in a white pen and sets no transparency; otherwise stored custom alphas
        // take priority over the pen's own alpha.
        if (endOffset == 0) {
            pdfPen = new PdfPen(PdfBrushes.White);
        }
        else if (HasCustomTransparency()) {
            GetCanvas().SetTransparency(GetStrokeAlpha(), GetFillAlpha(), GetBlendMode());
        }
        else {
            GetCanvas().SetTransparency(endOffset, endOffset, PdfBlendMode.Normal);
        }

        PointF last = points[0];
        // Compound pens draw only the first segment, points[0] to points[1]; other pens draw every
        // consecutive pair.
        if (pen.CompoundArray.Length > 0) {
            DrawDashedSegments(pen, points, isClosed, pdfPen);
        }
        else {
            for (int i = 1; i < count; i++) {
                PointF endPoint = points[i];
                GetCanvas().DrawLine(pdfPen, last, endPoint);
                last = endPoint;
            }
        }

        // The closing segment from the last point back to the first is drawn before the caps,
        // which are still added below.
        if (suppressLineCaps) {
            GetCanvas().DrawLine(pdfPen, points[count - 1], points[0]);
        }

        // Create arrows
        endBrush = GetPenBrush(pdfPen);
        // Both caps use half the pen width and the brush taken from the PDF pen; the end cap
        // follows the last segment and the start cap the first.
        float arrowOffset = pen.Width / 2;
        LineCap endLineCap = pen.EndCap;
        DrawLineCap(endLineCap, points, count - 2, count - 1, arrowOffset, endBrush);
        LineCap startLineCap = pen.StartCap;
        DrawLineCap(startLineCap, points, 0, 1, arrowOffset, endBrush);

        ResetPendingState();
    }

    // Draw compound line (simulated)
    private void DrawDashedSegments(Pen pen, PointF[] points, bool isVertical, PdfPen pdfPen) {

        float lineSum = 0;

        // CompoundArray is read as start/end pairs given as fractions of the pen width, and each
        // pair becomes one stripe with the pen width changed to fit it.
        for (int i = 0; i < pen.CompoundArray.Length; i += 2) {
            float lineThickness = pen.Width;
            pdfPen.Width = (pen.CompoundArray[i + 1] - pen.CompoundArray[i]) * lineThickness;
            if (isVertical) {
                GetCanvas().DrawLine(pdfPen, points[0].X + lineSum, points[0].Y, points[1].X + lineSum, points[1].Y);
            }
            else {
                GetCanvas().DrawLine(pdfPen, points[0].X, points[0].Y + lineSum, points[1].X, points[1].Y + lineSum);
            }

            // The offset grows by the gap to the next pair plus the stripe just drawn: width 10
            // and {0, 0.2, 0.6, 1} give a 2-wide stripe at offset 0, then a 4-wide stripe at
            // offset 4 + 2 = 6.
            if (i + 1 < pen.CompoundArray.Length - 1) {
                float lineSpace = pen.CompoundArray[i + 2] - pen.CompoundArray[i + 1];
                lineSum += lineSpace * lineThickness + pdfPen.Width;
            }
        }

    }

    // Get pen and translate into pdf
    private PdfPen CreatePdfPen(Pen pen, out float alpha) {
        float penAlpha;
        PdfBrush brush;

        PdfPen newPen = null;

        try {
            // A color the PDF color type rejects with ArgumentException falls back to Color.Empty.
            newPen = new PdfPen((PdfRGBColor)pen.Color);
        }
        catch (ArgumentException) {
            newPen = new PdfPen((PdfRGBColor)Color.Empty);
        }
        newPen.DashStyle = ToPdfDashStyle(pen.DashStyle);
        // Dash offset and pattern are copied only for non-solid styles.
        if (newPen.DashStyle != PdfDashStyle.Solid) {
            newPen.DashOffset = pen.DashOffset;
            newPen.DashPattern = pen.DashPattern;
        }

        newPen.LineCap = ToPdfLineCap(pen.StartCap);
        newPen.LineCap = ToPdfLineCap(pen.EndCap);
        newPen.LineJoin = ToPdfLineJoin(pen.LineJoin);
        newPen.MiterLimit = pen.MiterLimit;

        newPen.Width = pen.Width;

        try {
            // Convert color
            alpha = pen.Color.A / 255.0f;
        } 
        catch (ArgumentException) {
            alpha = 0;
        }

        // A pen brush replaces the color and its alpha, unless it converts to a solid brush whose
        // color alpha is zero, in which case the color-based pen and alpha stay.
        if (pen.Brush != null) {
            brush = ConvertBrush(pen.Brush, out penAlpha);
            PdfSolidBrush solidBrush = brush as PdfSolidBrush;
            if (solidBrush == null || solidBrush.Color.A != 0) {
                newPen.Brush = brush;
                alpha = penAlpha;
            }
        }

        return newPen;
    }

    //  Draws a path using pen
    public void DrawPath2(Pen pen, GraphicsPath path) {

        // Check for null params
        if (pen == null) {
            throw new ArgumentNullException("pen");
        }
        else if (path == null) {
            throw new ArgumentNullException("path");
        }

        RestoreFontState();

        // Translate objects
        PdfPen pdfPen = ConvertPen(pen);
        // The GDI+ path is rebuilt from its point and type arrays, so the figure structure in the
        // types is passed on.
        PdfPath myPath = new PdfPath(path.PathPoints, path.PathTypes);

        // Draw path
        GetCanvas().DrawPath(pdfPen, myPath);

        ResetPendingState();
    }

    // Draws a polygon using pen
    public void DrawPolygon2(Pen pen, PointF[] points) {
        if (pen == null) {
          throw new ArgumentNullException("g");
        }
        if (points == null) {
          throw new ArgumentNullException("points");
        }

        RestoreFontState();

        // Draw shape
        PdfPen pdfPen = ConvertPen(pen);
        GetCanvas().DrawPolygon(pdfPen, points);
        ResetPendingState();
    }

    // Draws a pie shape using a pen
    public void DrawPie2(Pen pen, RectangleF rect, float startAngle, float sweepAngle) {
        // Null checks
        if (pen == null) {
            throw new ArgumentNullException("pen");
        }

        // Plot shape
        RestoreFontState();
        PdfPen pdfPen = ConvertPen(pen);
        // The angles are passed through to the canvas unchanged.
        GetCanvas().DrawPie(pdfPen, rect, startAngle, sweepAngle);

        // Restore
        ResetPendingState();
    }

    // Draws list of rectangles
    public void DrawRectangles(Pen pen, RectangleF[] rects) {
        // Null checks
        if (pen == null) {
            throw new ArgumentNullException("pen");
        }
        if (rects == null) {
            throw new ArgumentNullException("rectangles");
        }

        RestoreFontState();
        PdfPen pdfPen = ConvertPen(pen);
        // Every rectangle is drawn with the same converted pen; an empty array draws nothing but
        // still resets the pending state.
        for (int i = 0; i < rects.Length; i++) {
            RectangleF rect = rects[i];
            GetCanvas().DrawRectangle(pdfPen, rect);
        }
        ResetPendingState();
    }
}
