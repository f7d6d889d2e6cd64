/*
 * Replays EMF drawing records: pen creation, arcs, ellipses, rectangles, rounded rectangles,
 * chords, pies, path fill and stroke, and bitmap blits. Each handler reads its record struct from
 * the pointer with ReadStructure and converts logical coordinates with ToDeviceRect, ToDevicePoint
 * or the DeviceWidth helpers. Shape handlers then either append geometry to the context path while
 * IsInPath is true, or draw with the current brush and then the current pen on the canvas. Several
 * handlers also repeat the record on the native HDC so its current position and path state follow
 * the managed drawing. The path-ending handlers draw the built path and then clear it with
 * SetPath(null).
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class EmfRecordPlayer : RenderBase
{
    private void SelectPen(nint A_0)
    {
        // Kept outside the branches so the style compare below can reuse one typed value.
        LanvoDex.Native.PS_PEN_STYLE pS_PEN_STYLE = default;
        Type typeFromHandle = typeof(PenStyleRecord);
        PenStyleRecord penStyleRecord = (PenStyleRecord)ReadStructure(A_0, typeFromHandle);
        int colorRef = penStyleRecord.LogPen.Color;
        Color color = ColorTranslator.FromWin32(colorRef);
        Pen pen = new Pen(color);
        // Only the X part of the logical width is used. IsEmpty is true only when both X and Y are
        // zero, and in that case the pen falls back to one unit wide.
        Point point = PointData.ToPoint(penStyleRecord.LogPen.Width);
        if (!point.IsEmpty)
        {
            pen.Width = DeviceWidth((float)point.X);
        }
        else
        {
            pen.Width = 1.0f;
        }

        pS_PEN_STYLE = (LanvoDex.Native.PS_PEN_STYLE)penStyleRecord.LogPen.Style;
        // A null pen still gets stored so later selects of this index find an object, but its
        // transparent color draws nothing.
        if (pS_PEN_STYLE == LanvoDex.Native.PS_PEN_STYLE.PS_NULL)
        {
            pen.Color = Color.Transparent;
        }
        else if (pS_PEN_STYLE != LanvoDex.Native.PS_PEN_STYLE.PS_INSIDEFRAME)
        {
            DashStyle dashStyle = (DashStyle)penStyleRecord.LogPen.Style;
            pen.DashStyle = dashStyle;
        }

        // The pen goes into the object table slot named by the record, where later select records
        // look it up.
        int objectIndex = penStyleRecord.ObjectIndex;
        GetGraphicsContext().GetObjectTable().SetObject(pen, objectIndex);
    }

    private void DrawAngleArc(nint A_0)
    {
        Type typeFromHandle = typeof(ArcRecord);
        ArcRecord arcRecord = (ArcRecord)ReadStructure(A_0, typeFromHandle);
        int radius = arcRecord.Radius;
        // Bounding square of the circle. For example, center (100,50) and radius 20 give
        // (80,30,40,40).
        RectangleF empty = RectangleF.Empty;
        empty.X = arcRecord.Center.X - radius;
        empty.Y = arcRecord.Center.Y - radius;
        empty.Width = 2 * radius;
        empty.Height = 2 * radius;
        // Position before the native call; this is where the connecting line starts.
        PointF point = GetGraphicsContext().GetCurrentPosition();
        // A zero sweep makes AngleArc draw only the line to the arc's start point. The position
        // read just after this call is then taken as that start point.
        bool pResultOfAngleArc = GdiNative.AngleArc(GetGraphicsContext().GetHdc(), arcRecord.Center.X, arcRecord.Center.Y, arcRecord.Radius, arcRecord.StartAngle, 0f);
        RenderBase.VerifyResult(pResultOfAngleArc);
        PointF pointF = GetGraphicsContext().GetCurrentPosition();
        // Both angles are negated because AngleArc counts counterclockwise, while GDI+ arc angles
        // run clockwise in its y-down space.
        float num = -arcRecord.StartAngle;
        float num2 = -arcRecord.SweepAngle;
        empty = ToDeviceRect(empty);
        point = ToDevicePoint(point);
        pointF = ToDevicePoint(pointF);
        // Inside a path bracket the line and arc become path figures. Otherwise they are drawn
        // only when a pen is selected, since an arc has no fill.
        if (GetGraphicsContext().IsInPath())
        {
            GetGraphicsContext().GetPath().AddLine(point, pointF);
            GetGraphicsContext().GetPath().AddArc(empty, num, num2);
        }
        else if (GetGraphicsContext().GetPen() != null)
        {
            PointF[] paoi = new PointF[2] { point, pointF };
            GetCanvas().Draw(GetGraphicsContext().GetPen(), paoi);
            GetCanvas().DrawArc(GetGraphicsContext().GetPen(), empty, num, num2);
        }

        // Second native call with the full sweep, so the HDC's current position ends at the arc's
        // end point for later records.
        GdiNative.AngleArc(GetGraphicsContext().GetHdc(), arcRecord.Center.X, arcRecord.Center.Y, radius, arcRecord.StartAngle, arcRecord.SweepAngle);
    }

    private void DrawEllipse(nint A_0)
    {
        Type typeFromHandle = typeof(RectRecord);
        RectRecord rectRecord = (RectRecord)ReadStructure(A_0, typeFromHandle);
        RectangleF pRectF = ToDeviceRect(BoundsHelper.ToRectangleF(rectRecord.Box));
        // Inside a path bracket the ellipse is only collected. Otherwise the brush is drawn before
        // the pen, so the outline is not covered by the fill.
        if (GetGraphicsContext().IsInPath())
        {
            GetGraphicsContext().GetPath().AddEllipse(pRectF);
        }
        else
        {
            if (GetGraphicsContext().GetBrush() != null)
            {
                GetCanvas().Draw(GetGraphicsContext().GetBrush(), pRectF);
            }

            if (GetGraphicsContext().GetPen() != null)
            {
                GetCanvas().Draw(GetGraphicsContext().GetPen(), pRectF);
            }
        }
    }

    private void DrawRectangle(nint A_0)
    {
        Type typeFromHandle = typeof(RectRecord);
        RectRecord rectRecord = (RectRecord)ReadStructure(A_0, typeFromHandle);
        RectangleF rectangleF = ToDeviceRect(BoundsHelper.ToRectangleF(rectRecord.Box));
        // Single-element array for the canvas Draw overloads that take rectangle arrays.
        RectangleF[] pRectF = new RectangleF[1] { rectangleF };
        if (GetGraphicsContext().IsInPath())
        {
            GetGraphicsContext().GetPath().AddRectangle(rectangleF);
        }
        else
        {
            if (GetGraphicsContext().GetBrush() != null)
            {
                GetCanvas().Draw(GetGraphicsContext().GetBrush(), pRectF);
            }

            if (GetGraphicsContext().GetPen() != null)
            {
                GetCanvas().Draw(GetGraphicsContext().GetPen(), pRectF);
            }
        }
    }

    private void DrawRoundRect(nint A_0)
    {
        Type typeFromHandle = typeof(RoundRectRecord);
        RoundRectRecord roundRectRecord = (RoundRectRecord)ReadStructure(A_0, typeFromHandle);
        // The record's corner size is the full ellipse used for each corner, so half of it is the
        // corner radius in each direction.
        float num = (float)roundRectRecord.Corner.Width / 2.0f;
        float num2 = (float)roundRectRecord.Corner.Height / 2.0f;
        RectangleF rect = BoundsHelper.ToRectangleF(roundRectRecord.Box);
        GraphicsPath graphicsPath = new GraphicsPath();
        // X and y radii are converted separately, because DeviceWidth and DeviceDeltaHeight are
        // separate scalings.
        float num3 = DeviceWidth(num);
        float num4 = DeviceDeltaHeight(num2);
        rect = ToDeviceRect(rect);
        float x = rect.X;
        // The outline is built clockwise: left edge upward, the top-left arc, the top edge, and so
        // on. With device rect (0,0,100,60) and radii 10 and 5, this edge runs from (0,55) to
        // (0,5).
        float num5 = rect.Bottom - num4;
        float x2 = x;
        float num6 = rect.Y + num4;
        graphicsPath.AddLine(x, num5, x2, num6);
        float startAngle = 180f;
        float sweepAngle = 90f;
        // Every corner arc uses a rectangle the full corner size, anchored at the matching corner
        // of the box. For the example, the first one is (0,0,20,10).
        RectangleF layoutRectangle = RectangleF.Empty;
        layoutRectangle.Location = rect.Location;
        layoutRectangle.Width = DeviceWidth((float)roundRectRecord.Corner.Width);
        layoutRectangle.Height = DeviceDeltaHeight((float)roundRectRecord.Corner.Height);
        graphicsPath.AddArc(layoutRectangle, startAngle, sweepAngle);
        x = rect.X + num3;
        num5 = rect.Y;
        x2 = rect.Right - num3;
        num6 = num5;
        graphicsPath.AddLine(x, num5, x2, num6);
        // -90 with a sweep of 90 covers the top-right quarter. Each later corner turns on by
        // another 90 degrees.
        startAngle = -90f;
        sweepAngle = 90f;
        layoutRectangle.X = rect.Right - layoutRectangle.Width;
        layoutRectangle.Y = rect.Y;
        graphicsPath.AddArc(layoutRectangle, startAngle, sweepAngle);
        x = rect.Right;
        num5 = rect.Y + num4;
        x2 = x;
        num6 = rect.Bottom - num4;
        graphicsPath.AddLine(x, num5, x2, num6);
        startAngle = 0f;
        sweepAngle = 90f;
        layoutRectangle.X = rect.Right - layoutRectangle.Width;
        layoutRectangle.Y = rect.Bottom - layoutRectangle.Height;
        graphicsPath.AddArc(layoutRectangle, startAngle, sweepAngle);
        x = rect.Right - num3;
        num5 = rect.Bottom;
        x2 = rect.X + num3;
        num6 = num5;
        graphicsPath.AddLine(x, num5, x2, num6);
        startAngle = 90f;
        sweepAngle = 90f;
        layoutRectangle.X = rect.X;
        layoutRectangle.Y = rect.Bottom - layoutRectangle.Height;
        graphicsPath.AddArc(layoutRectangle, startAngle, sweepAngle);
        if (GetGraphicsContext().IsInPath())
        {
            // AddPath copies the figures into the context path, and connect false keeps them a
            // separate figure. That is why the temporary path can be disposed at the end either
            // way.
            GetGraphicsContext().GetPath().AddPath(graphicsPath, connect: false);
        }
        else
        {
            if (GetGraphicsContext().GetBrush() != null)
            {
                GetCanvas().Draw(GetGraphicsContext().GetBrush(), graphicsPath);
            }

            if (GetGraphicsContext().GetPen() != null)
            {
                GetCanvas().Draw(GetGraphicsContext().GetPen(), graphicsPath);
            }
        }

        graphicsPath.Dispose();
    }

    private void DrawChord(nint A_0)
    {
        Type typeFromHandle = typeof(PointedArcRecord);
        PointedArcRecord arcRecord = (PointedArcRecord)ReadStructure(A_0, typeFromHandle);
        RectangleF rectangleF = ToDeviceRect(BoundsHelper.ToRectangleF(arcRecord.Box));
        // Center of the device-space box, used as the origin for both radial points.
        float num = (float)(rectangleF.Left + rectangleF.Right) / 2.0f;
        float num2 = (float)(rectangleF.Top + rectangleF.Bottom) / 2.0f;
        PointF pointF = ToDevicePoint(PointData.ToPointF(arcRecord.Start));
        PointF pointF2 = ToDevicePoint(PointData.ToPointF(arcRecord.End));
        float num3 = CalculateAngle(num, num2, pointF.X, pointF.Y);
        float num4 = CalculateAngle(num, num2, pointF2.X, pointF2.Y);
        // Sweep from start angle to end angle, always forced negative. For example, start 30 and
        // end 120 give 90, which becomes -270. Equal angles give -360, a full ellipse.
        num4 -= num3;
        if (num4 >= 0f)
        {
            num4 -= 360f;
        }

        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddArc(rectangleF, num3, num4);
        // Closing the figure adds the straight chord between the arc's two ends.
        graphicsPath.CloseFigure();
        if (GetGraphicsContext().IsInPath())
        {
            GetGraphicsContext().GetPath().AddPath(graphicsPath, connect: false);
        }
        else
        {
            if (GetGraphicsContext().GetBrush() != null)
            {
                GetCanvas().Draw(GetGraphicsContext().GetBrush(), graphicsPath);
            }

            if (GetGraphicsContext().GetPen() != null)
            {
                GetCanvas().Draw(GetGraphicsContext().GetPen(), graphicsPath);
            }
        }

        graphicsPath.Dispose();
    }

    private void DrawPie(nint A_0)
    {
        Type typeFromHandle = typeof(PointedArcRecord);
        PointedArcRecord arcRecord = (PointedArcRecord)ReadStructure(A_0, typeFromHandle);
        // Unlike the chord, the bounds are truncated to whole pixels first. The center and the pie
        // both use these integer bounds.
        Rectangle rectangle = Rectangle.Truncate(ToDeviceRect(BoundsHelper.ToRectangleF(arcRecord.Box)));
        float num = (rectangle.Left + rectangle.Right) / 2.0f;
        float num2 = (rectangle.Top + rectangle.Bottom) / 2.0f;
        PointF pointF = ToDevicePoint(PointData.ToPointF(arcRecord.Start));
        PointF pointF2 = ToDevicePoint(PointData.ToPointF(arcRecord.End));
        float num3 = CalculateAngle(num, num2, pointF.X, pointF.Y);
        float num4 = CalculateAngle(num, num2, pointF2.X, pointF2.Y);
        // Same negative-sweep rule as the chord: a difference of zero or more has 360 taken off.
        num4 -= num3;
        if (num4 >= 0f)
        {
            num4 -= 360f;
        }

        if (GetGraphicsContext().IsInPath())
        {
            GetGraphicsContext().GetPath().AddPie(rectangle, num3, num4);
        }
        else
        {
            if (GetGraphicsContext().GetBrush() != null)
            {
                // The brush overload takes the bounds as separate floats plus the two angles,
                // while the pen overload takes the rectangle.
                GetCanvas().Draw(GetGraphicsContext().GetBrush(), (float)rectangle.X, (float)rectangle.Y, (float)rectangle.Width, (float)rectangle.Height, num3, num4);
            }

            if (GetGraphicsContext().GetPen() != null)
            {
                GetCanvas().Draw(GetGraphicsContext().GetPen(), (RectangleF)rectangle, num3, num4);
            }
        }
    }

    /// <summary>
    /// A_1 selects the ArcTo form. A line is drawn from the current position to the arc's start,
    /// and the native current position moves to the arc's end.
    /// </summary>
    private void DrawArcSegment(nint A_0, bool A_1)
    {
        PointF lineStart = default;
        PointF lineEnd = default;
        Type typeFromHandle = typeof(PointedArcRecord);
        PointedArcRecord arcRecord = (PointedArcRecord)ReadStructure(A_0, typeFromHandle);
        RectangleF rectangleF = ToDeviceRect(BoundsHelper.ToRectangleF(arcRecord.Box));
        float num = (float)(rectangleF.Left + rectangleF.Right) / 2.0f;
        float num2 = (float)(rectangleF.Top + rectangleF.Bottom) / 2.0f;
        PointF pointF = ToDevicePoint(PointData.ToPointF(arcRecord.Start));
        PointF pointF2 = ToDevicePoint(PointData.ToPointF(arcRecord.End));
        float num3 = CalculateAngle(num, num2, pointF.X, pointF.Y);
        float num4 = CalculateAngle(num, num2, pointF2.X, pointF2.Y);
        num4 -= num3;
        if (num4 >= 0f)
        {
            num4 -= 360f;
        }

        // Reset so the line endpoints stay empty when A_1 is false; they are only read when it is
        // true.
        lineStart = PointF.Empty;
        lineEnd = PointF.Empty;
        if (A_1)
        {
            lineStart = ToDevicePoint(GetGraphicsContext().GetCurrentPosition());
            // The start of the arc is found from the logical box and start point, then converted
            // to device space on the next line.
            lineEnd = ArcToCurrentPoint(BoundsHelper.ToRectangle(arcRecord.Box), PointData.ToPoint(arcRecord.Start));
            lineEnd = ToDevicePoint(lineEnd);
        }

        if (GetGraphicsContext().IsInPath())
        {
            if (A_1)
            {
                GetGraphicsContext().GetPath().AddLine(lineStart, lineEnd);
            }

            GetGraphicsContext().GetPath().AddArc(rectangleF, num3, num4);
        }
        else if (GetGraphicsContext().GetPen() != null)
        {
            if (A_1)
            {
                PointF[] paoi = new PointF[2] { lineStart, lineEnd };
                GetCanvas().Draw(GetGraphicsContext().GetPen(), paoi);
            }

            GetCanvas().DrawArc(GetGraphicsContext().GetPen(), rectangleF, num3, num4);
        }

        Point arcStart = PointData.ToPoint(arcRecord.Start);
        Point arcEnd = PointData.ToPoint(arcRecord.End);
        // The native replay uses the record's logical coordinates. ArcTo moves the HDC's current
        // position, while Arc leaves it where it was.
        if (A_1)
        {
            GdiNative.ArcTo(GetGraphicsContext().GetHdc(), arcRecord.Box.Left, arcRecord.Box.Top, arcRecord.Box.Right, arcRecord.Box.Bottom, arcStart.X, arcStart.Y, arcEnd.X, arcEnd.Y);
        }
        else
        {
            GdiNative.Arc(GetGraphicsContext().GetHdc(), arcRecord.Box.Left, arcRecord.Box.Top, arcRecord.Box.Right, arcRecord.Box.Bottom, arcStart.X, arcStart.Y, arcEnd.X, arcEnd.Y);
        }
    }

    private void EndFigure(nint A_0)
    {
        // Both the managed path and the native path are closed, so their figures stay matched.
        // Outside a bracket the record does nothing.
        if (GetGraphicsContext().IsInPath())
        {
            GetGraphicsContext().GetPath().CloseFigure();
            GdiNative.CloseFigure(GetGraphicsContext().GetHdc());
        }
    }

    private void FillPath(nint A_0)
    {
        PathRecord pathRecord = (PathRecord)ReadStructure(A_0, typeof(PathRecord));
        // Drawing needs a collected path whose bracket has already ended. Figures are closed first
        // because a fill treats every figure as closed.
        if (GetGraphicsContext().GetPath() != null && !GetGraphicsContext().IsInPath())
        {
            GetGraphicsContext().GetPath().CloseAllFigures();
            if (GetGraphicsContext().GetBrush() != null)
            {
                // The context's fill mode decides how overlapping figures are filled.
                GetGraphicsContext().GetPath().FillMode = GetGraphicsContext().GetFillMode();
                GetCanvas().Draw(GetGraphicsContext().GetBrush(), GetGraphicsContext().GetPath());
            }
        }

        // The native path is filled and the managed path cleared even when nothing was drawn, so
        // the next path starts empty.
        GdiNative.FillPath(GetGraphicsContext().GetHdc());
        GetGraphicsContext().SetPath(null);
    }

    private void StrokeAndFillPath(nint A_0)
    {
        PathRecord pathRecord = (PathRecord)ReadStructure(A_0, typeof(PathRecord));
        if (GetGraphicsContext().GetPath() != null && !GetGraphicsContext().IsInPath())
        {
            GetGraphicsContext().GetPath().CloseAllFigures();
            // Fill comes before stroke, so the outline stays visible on top of the fill.
            GetGraphicsContext().GetPath().FillMode = GetGraphicsContext().GetFillMode();
            if (GetGraphicsContext().GetBrush() != null)
            {
                GetCanvas().Draw(GetGraphicsContext().GetBrush(), GetGraphicsContext().GetPath());
            }

            if (GetGraphicsContext().GetPen() != null)
            {
                GetCanvas().Draw(GetGraphicsContext().GetPen(), GetGraphicsContext().GetPath());
            }
        }

        GdiNative.StrokeAndFillPath(GetGraphicsContext().GetHdc());
        GetGraphicsContext().SetPath(null);
    }

    private void StrokePath(nint A_0)
    {
        PathRecord pathRecord = (PathRecord)ReadStructure(A_0, typeof(PathRecord));
        // Stroking leaves the figures open, so unclosed figures keep their gap. It needs a pen;
        // without one only the native call and the reset happen.
        if (GetGraphicsContext().GetPath() != null && !GetGraphicsContext().IsInPath() && GetGraphicsContext().GetPen() != null)
        {
            GetGraphicsContext().GetPath().FillMode = GetGraphicsContext().GetFillMode();
            GetCanvas().Draw(GetGraphicsContext().GetPen(), GetGraphicsContext().GetPath());
        }

        GdiNative.StrokePath(GetGraphicsContext().GetHdc());
        GetGraphicsContext().SetPath(null);
    }

    private void PlayBitBlt(nint A_0)
    {
        Type typeFromHandle = typeof(ExtBitBltRecord);
        ExtBitBltRecord bltRecord = (ExtBitBltRecord)ReadStructure(A_0, typeFromHandle);
        // The bitmap-info offset is taken as relative to a point two fields before A_0, hence the
        // subtraction of two field sizes before adding it to A_0.
        int num = bltRecord.BmiOffset;
        num -= 2 * RenderBase.FieldSize;
        nint intPtr = A_0 + num;
        typeFromHandle = typeof(BitmapHeader);
        BitmapHeader obj = (BitmapHeader)ReadStructure(intPtr, typeFromHandle);
        int bitsOffset = bltRecord.BitsOffset;
        uint bitsSize = bltRecord.BitsSize;
        Rectangle srcRect = new Rectangle(bltRecord.SrcX, bltRecord.SrcY, bltRecord.SrcWidth, bltRecord.SrcHeight);
        Rectangle destRect = new Rectangle(bltRecord.DestX, bltRecord.DestY, bltRecord.DestWidth, bltRecord.DestHeight);
        // Both rectangles go through the device transform and are truncated to whole pixels before
        // DrawBitmapRegion reads the pixel data.
        destRect = Rectangle.Truncate(ToDeviceRect(destRect));
        srcRect = Rectangle.Truncate(ToDeviceRect(srcRect));
        // The pixel bits are found from bitsOffset relative to the record, and the header pointer
        // is passed along with them.
        DrawBitmapRegion(bitsOffset, bitsSize, A_0, intPtr, destRect, srcRect, (LanvoDex.Native.RASTER_CODE)bltRecord.RasterOperation, bltRecord.Usage);
    }

    private void PlayStretchBlt(nint A_0)
    {
        Type typeFromHandle = typeof(StretchBltRecord);
        StretchBltRecord bltRecord = (StretchBltRecord)ReadStructure(A_0, typeFromHandle);
        // The header is located the same way as in PlayBitBlt.
        int num = bltRecord.BmiOffset;
        num -= 2 * RenderBase.FieldSize;
        nint intPtr = A_0 + num;
        typeFromHandle = typeof(BitmapHeader);
        BitmapHeader obj = (BitmapHeader)ReadStructure(intPtr, typeFromHandle);
        int bitsOffset = bltRecord.BitsOffset;
        uint bitsSize = bltRecord.BitsSize;
        // The source rectangle here takes its size from the destination width and height.
        Rectangle srcRect = new Rectangle(bltRecord.SrcX, bltRecord.SrcY, bltRecord.DestWidth, bltRecord.DestHeight);
        Rectangle destRect = new Rectangle(bltRecord.DestX, bltRecord.DestY, bltRecord.DestWidth, bltRecord.DestHeight);
        destRect = Rectangle.Truncate(ToDeviceRect(destRect));
        srcRect = Rectangle.Truncate(ToDeviceRect(srcRect));
        DrawBitmapRegion(bitsOffset, bitsSize, A_0, intPtr, destRect, srcRect, bltRecord.RasterOperation, bltRecord.Usage);
    }

    private void PlayMaskBlt(nint A_0)
    {
        Type typeFromHandle = typeof(MaskBltRecord);
        MaskBltRecord obj = (MaskBltRecord)ReadStructure(A_0, typeFromHandle);
        // The header is located with the same two-field adjustment as the other blits.
        int bmiOffset = obj.BmiOffset;
        bmiOffset -= 2 * RenderBase.FieldSize;
        nint intPtr = A_0 + bmiOffset;
        typeFromHandle = typeof(BitmapHeader);
        _ = (BitmapHeader)ReadStructure(intPtr, typeFromHandle);
        int bitsOffset = obj.BitsOffset;
        uint bitsSize = obj.BitsSize;
        // The source rectangle takes its width and height from the record's MaskX and MaskY
        // fields.
        Rectangle srcRect = new Rectangle(obj.SrcX, obj.SrcY, obj.MaskX, obj.MaskY);
        Rectangle destRect = new Rectangle(obj.DestX, obj.DestY, obj.DestWidth, obj.DestHeight);
        destRect = Rectangle.Truncate(ToDeviceRect(destRect));
        srcRect = Rectangle.Truncate(ToDeviceRect(srcRect));
        DrawBitmapRegion(bitsOffset, bitsSize, A_0, intPtr, destRect, srcRect, obj.RasterOperation, obj.Usage);
    }

    private void PlayStretchDibits(nint A_0)
    {
        Type typeFromHandle = typeof(StretchDibRecord);
        StretchDibRecord dibRecord = (StretchDibRecord)ReadStructure(A_0, typeFromHandle);
        int num = dibRecord.BmiOffset;
        num -= 2 * RenderBase.FieldSize;
        nint intPtr = A_0 + num;
        int bitsOffset = dibRecord.BitsOffset;
        uint bitsSize = dibRecord.BitsSize;
        Bitmap image = null;
        // The source bitmap is built only when both its offset and its size are positive;
        // otherwise image stays null and no image is drawn.
        if (bitsOffset > 0 && bitsSize > 0u)
        {
            image = CreateBitmapFromBuffer(bitsOffset, bitsSize, A_0, intPtr, dibRecord.Usage);
        }

        // The mask header is found with the same two-field adjustment, using the mask offsets.
        num = dibRecord.MaskBmiOffset;
        num -= 2 * RenderBase.FieldSize;
        intPtr = A_0 + num;
        typeFromHandle = typeof(BitmapHeader);
        _ = (BitmapHeader)ReadStructure(intPtr, typeFromHandle);
        bitsOffset = dibRecord.MaskBitsOffset;
        bitsSize = dibRecord.MaskBitsSize;
        Bitmap mask = null;
        if (bitsOffset > 0 && bitsSize > 0u)
        {
            mask = CreateBitmapFromBuffer(bitsOffset, bitsSize, A_0, intPtr, 1);
        }

        // All three rectangles share the record's single width and height, and are truncated after
        // the device transform.
        Rectangle rectangle = new Rectangle(dibRecord.DestX, dibRecord.DestY, dibRecord.Width, dibRecord.Height);
        Rectangle rectangle2 = new Rectangle(dibRecord.SrcX, dibRecord.SrcY, dibRecord.Width, dibRecord.Height);
        Rectangle rectangle3 = new Rectangle(dibRecord.MaskX, dibRecord.MaskY, dibRecord.Width, dibRecord.Height);
        rectangle = Rectangle.Truncate(ToDeviceRect(rectangle));
        rectangle2 = Rectangle.Truncate(ToDeviceRect(rectangle2));
        rectangle3 = Rectangle.Truncate(ToDeviceRect(rectangle3));
        // A destination height of zero or less adds no span. Otherwise a span of the destination's
        // Y and height is added to the pen object.
        if (rectangle.Height > 0)
        {
            Point location = rectangle.Location;
            ScanSpan span = new ScanSpan((float)location.Y, (float)rectangle.Height);
            GetPenObject().AddSpan(span);
        }

        if (image != null)
        {
            // The raster operation is passed as an unsigned code together with the current brush.
            // The bitmap is disposed right after drawing.
            GetCanvas().Draw((Image)image, GetGraphicsContext().GetBrush(), (RectangleF)rectangle, (RectangleF)rectangle2, (uint)dibRecord.RasterOperation);
            image.Dispose();
        }

        // The mask bitmap is only disposed here; it is not passed to the draw call.
        if (mask != null)
        {
            mask.Dispose();
        }
    }
}
