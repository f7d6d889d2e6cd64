using System;
using LanvoDex.Graphics;
using LanvoDex.Native;

internal partial class GdiToZalviTraer : IDisposable
{
    public void DrawImageParallelogram(System.Drawing.Image image, System.Drawing.PointF[] destPoints, System.Drawing.RectangleF srcRect, System.Drawing.GraphicsUnit srcUnit, System.Drawing.Imaging.ImageAttributes imageAttr)
    {
        if (image == null)
            throw new ArgumentNullException("image");
        if (destPoints.Length < 0 || destPoints.Length > 3)
            throw new ArgumentOutOfRangeException("destPoints", destPoints, "Invalid points.");
        FlushPending();
        float num = System.Math.Min(destPoints[0].X, destPoints[2].X);
        float num2 = destPoints[0].Y;
        float num3 = destPoints[1].X - destPoints[0].X;
        float num4 = destPoints[2].Y - destPoints[0].Y;
        if (image.Width != srcRect.Width || image.Height != srcRect.Height)
        {
            System.Drawing.Bitmap bitmap;
            try
            {
                if (num3 > 0.0 && num4 > 0.0)
                {
                    bitmap = new System.Drawing.Bitmap((int)num3, (int)num4);
                }
                else
                {
                    bitmap = new System.Drawing.Bitmap(image.Width, image.Height);
                }
            }
            catch
            {
                bitmap = new System.Drawing.Bitmap(image.Width, image.Height);
            }
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(image, destPoints, srcRect, srcUnit, imageAttr);
            }
            image = bitmap;
        }
        PdfImage pdfImage = PdfImage.FromImage(image);
        if (pdfImage is PdfBitmap)
            (pdfImage as PdfBitmap).Quality = imageQuality;
        System.Drawing.RectangleF layoutRectangle = new System.Drawing.RectangleF(num, num2, num3, num4);
        GetCanvas().DrawImage(pdfImage, layoutRectangle);
        ClearPendingState();
    }

#if LANVODEX_015_UNNAMED_COPIES // DrawImageWithRasterOp: called by no compiled file; its SRCANDDST case is named by no raster-operation table
    public void DrawImageWithRasterOp(System.Drawing.Image image, System.Drawing.Brush brush, System.Drawing.RectangleF fillRect, System.Drawing.RectangleF srcRect, uint rlCode)
    {
        GetCanvas().WriteComment("");
        FlushPending();
        ToPdfBrush(brush);
        PdfBitmap pdfBitmap = null;
        if (image != null)
        {
            pdfBitmap = (PdfBitmap)PdfImage.FromImage(image);
            pdfBitmap.Quality = imageQuality;
        }
        RASTER_CODE rASTER_CODE = (RASTER_CODE)rlCode;
        switch (rASTER_CODE)
        {
            case RASTER_CODE.PATCOPY:
                FillRectangles(brush, new System.Drawing.RectangleF[] { fillRect });
                break;
            case RASTER_CODE.SRCAND:
                if (image != null)
                {
                    GetCanvas().Save();
                    GetCanvas().SetTransparency(1.1f, 1.1f, PdfBlendMode.Multiply);
                    GetCanvas().DrawImage(pdfBitmap, fillRect);
                    GetCanvas().Restore();
                }
                break;
            case RASTER_CODE.SRCANDDST:
                {
                    PdfBrush pdfBrush = ToPdfBrush(brush);
                    GetCanvas().Save();
                    GetCanvas().SetTransparency(0.1f);
                    GetCanvas().DrawRectangle(pdfBrush, fillRect);
                    GetCanvas().Restore();
                }
                break;
            case RASTER_CODE.SRCPAINT:
                if (image != null)
                {
                    GetCanvas().Save();
                    GetCanvas().SetTransparency(0f);
                    GetCanvas().DrawImage(pdfBitmap, fillRect);
                    GetCanvas().Restore();
                }
                break;
            case RASTER_CODE.SRCCOPY:
                if (image != null)
                    DrawImage2(image, fillRect, srcRect, System.Drawing.GraphicsUnit.Pixel);
                break;
            default:
                if (image != null)
                {
                    GetCanvas().Save();
                    GetCanvas().SetTransparency(1f);
                    GetCanvas().DrawImage(pdfBitmap, fillRect);
                    GetCanvas().Restore();
                }
                else
                {
                    PdfBrush pdfBrush = ToPdfBrush(brush);
                    GetCanvas().Save();
                    GetCanvas().SetTransparency(0.5f);
                    GetCanvas().DrawRectangle(pdfBrush, fillRect);
                    GetCanvas().Restore();
                }
                break;
        }
        ClearPendingState();
    }
#endif

    internal void DrawPolylineWithFlag(System.Drawing.Pen pen, System.Drawing.PointF[] points, bool isPolygon)
    {
        compoundDrawing = isPolygon;
        DrawPolyline(pen, points);
        compoundDrawing = false;
    }

    public void DrawPolyline(System.Drawing.Pen pen, System.Drawing.PointF[] points)
    {
        if (pen == null)
            throw new ArgumentNullException("pen");
        if (points == null)
            throw new ArgumentNullException("points");
        int num2 = points.Length;
        if (num2 < 2)
            throw new ArgumentException("Too few points.", "points");
        FlushPending();
        bool isVertical = false;
        if (pen.CompoundArray.Length != 0 && points[0].X == points[1].X)
            isVertical = true;
        float alpha;
        PdfPen penProxy = ConvertToPdfPen(pen, out alpha);
        if (alpha != 0f)
        {
            if (GetBuffered())
                GetCanvas().SetTransparency(GetScaleX(), GetScaleY(), GetBlendMode());
            else
                GetCanvas().SetTransparency(alpha, alpha, PdfBlendMode.Normal);
        }
        else
            penProxy = new PdfPen(PdfBrushes.White);
        System.Drawing.PointF lastPoint = points[0];
        if (pen.CompoundArray.Length == 0)
        {
            for (int i = 1; i < num2; i++)
            {
                System.Drawing.PointF pointF = points[i];
                GetCanvas().DrawLine(penProxy, lastPoint, pointF);
                lastPoint = pointF;
            }
        }
        else
            DrawCompoundLines(pen, points, isVertical, penProxy);
        if (compoundDrawing)
            GetCanvas().DrawLine(penProxy, points[num2 - 1], points[0]);
        PdfBrush brush = GetBrushFromPen(penProxy);
        float num3 = pen.Width / 2f;
        System.Drawing.Drawing2D.LineCap endCap = pen.EndCap;
        DrawLineCap(endCap, points, num2 - 2, num2 - 1, num3, brush);
        System.Drawing.Drawing2D.LineCap startCap = pen.StartCap;
        DrawLineCap(startCap, points, 0, 1, num3, brush);
        ClearPendingState();
    }

    private void DrawCompoundLines(System.Drawing.Pen pen, System.Drawing.PointF[] points, bool isVertical, PdfPen graphicsPen)
    {
        float num = 0.0f;
        float width = 0f;
        for (int pointIndex = 0; pointIndex < pen.CompoundArray.Length; pointIndex += 2)
        {
            width = pen.Width;
            graphicsPen.Width = (pen.CompoundArray[pointIndex + 1] - pen.CompoundArray[pointIndex]) * width;
            if (isVertical)
                GetCanvas().DrawLine(graphicsPen, points[0].X + num, points[0].Y, points[1].X + num, points[1].Y);
            else
                GetCanvas().DrawLine(graphicsPen, points[0].X, points[0].Y + num, points[1].X, points[1].Y + num);
            if (pointIndex + 1 < pen.CompoundArray.Length - 1)
                num += (pen.CompoundArray[pointIndex + 2] - pen.CompoundArray[pointIndex + 1]) * width + graphicsPen.Width;
        }
    }

    private PdfPen ConvertToPdfPen(System.Drawing.Pen pen, out float pdfPenAlpha)
    {
        PdfPen pdfPen;
        try
        {
            pdfPen = new PdfPen((PdfRGBColor)pen.Color);
        }
        catch (ArgumentException)
        {
            pdfPen = new PdfPen((PdfRGBColor)System.Drawing.Color.Empty);
        }
        pdfPen.DashStyle = ToDashStyle(pen.DashStyle);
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
        try
        {
            pdfPenAlpha = pen.Color.A / 255f;
        }
        catch (ArgumentException)
        {
            pdfPenAlpha = 0f;
        }
        if (pen.Brush != null)
        {
            float brushAlpha;
            PdfBrush pdfBrush = ConvertBrush(pen.Brush, out brushAlpha);
            PdfSolidBrush solidBrush = pdfBrush as PdfSolidBrush;
            if (solidBrush == null || solidBrush.Color.Alpha != 0)
            {
                pdfPen.Brush = pdfBrush;
                pdfPenAlpha = brushAlpha;
            }
        }
        return pdfPen;
    }

    public void DrawPathWithPen(System.Drawing.Pen pen, System.Drawing.Drawing2D.GraphicsPath path)
    {
        if (pen == null)
            throw new ArgumentNullException("pen");
        if (path != null)
        {
            FlushPending();
            PdfPen pen2 = ToPdfPen(pen);
            PdfPath pdfPath = new PdfPath(path.PathPoints, path.PathTypes);
            GetCanvas().DrawPath(pen2, pdfPath);
            ClearPendingState();
            return;
        }
        throw new ArgumentNullException("path");
    }

    public void DrawPolygon2(System.Drawing.Pen pen, System.Drawing.PointF[] points)
    {
        if (pen == null)
            throw new ArgumentNullException("pen");
        if (points != null)
        {
            FlushPending();
            PdfPen pen2 = ToPdfPen(pen);
            GetCanvas().DrawPolygon(pen2, points);
            ClearPendingState();
            return;
        }
        throw new ArgumentNullException("points");
    }

    public void DrawPieShape(System.Drawing.Pen pen, System.Drawing.RectangleF rect, float startAngle, float sweepAngle)
    {
        if (pen != null)
        {
            FlushPending();
            PdfPen penProxy = ToPdfPen(pen);
            GetCanvas().DrawPie(penProxy, rect, startAngle, sweepAngle);
            ClearPendingState();
            return;
        }
        throw new ArgumentNullException("pen");
    }

    public void DrawRectangles(System.Drawing.Pen pen, System.Drawing.RectangleF[] rects)
    {
        if (pen == null)
            throw new ArgumentNullException("pen");
        if (rects != null)
        {
            FlushPending();
            PdfPen pen2 = ToPdfPen(pen);
            for (int i = 0; i < rects.Length; i++)
            {
                System.Drawing.RectangleF rect = rects[i];
                GetCanvas().DrawRectangle(pen2, rect);
            }
            ClearPendingState();
            return;
        }
        throw new ArgumentNullException("rects");
    }
}
