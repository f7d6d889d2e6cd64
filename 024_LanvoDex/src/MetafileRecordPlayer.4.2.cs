/*
 * Replays individual metafile records: most methods read a record structure from the record
 * pointer with ReadStructure, then either change drawing state (colors, text alignment, pens,
 * clip, world transform) or draw through the renderer. Shape methods transform coordinates to
 * device space. While the device context reports path mode, they only append geometry to its
 * GraphicsPath. Otherwise they fill with the current brush where they have a fill step, then
 * outline with the current pen, each only when it is set. The fill and stroke path methods use
 * that GraphicsPath once path mode has ended, then set it to null. Several methods also repeat
 * their operation through GdiNative on the native handle, so the native context's current point,
 * path and modes follow the managed replay.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using LanvoDex.Native;

internal partial class MetafileRecordPlayer : DataSizes
{
    /// <summary>
    /// Builds a managed Region from the rectangle list stored after the fixed record header in
    /// data, then applies it to the renderer's clip. The record's mode combines each rectangle into
    /// the running region. The same mode then decides how the result combines with the existing
    /// clip. A record whose RegionDataSize is zero or negative leaves the clip unchanged.
    /// </summary>
    private void ReplayClipRegion(byte[] data, nint recordPtr)
    {
        if (data == null)
        {
            throw new ArgumentNullException("A_0");
        }
        Type dataType = typeof(ClipRegionRecord);
        ClipRegionRecord rgndata = (ClipRegionRecord)ReadStructure(recordPtr, dataType);
        int sizeStruct = Marshal.SizeOf(dataType);
        if (rgndata.RegionDataSize <= 0)
        {
            return;
        }
        int rectCount = rgndata.RegionData.Header.RectCount;
        int offsetData = sizeStruct;
        // The byte count is the header's rectangle count times FieldsPerRectangle times 4. It is
        // capped by what remains in data after the fixed header, so a short buffer limits the loop
        // rather than the declared count.
        int lengthMax = Math.Min(rectCount * DataSizes.FieldsPerRectangle * 4, data.Length - offsetData);
        int sizeRect = Marshal.SizeOf(typeof(BoundingBox3));
        Region rgn = new Region(Rectangle.Empty);
        // offsetRect only counts bytes against lengthMax, one BoundingBox3 at a time. The read
        // position itself is offsetData, which is passed by ref to ReadBoundingBox.
        for (int offsetRect = 0; offsetRect < lengthMax; offsetRect += sizeRect)
        {
            RectangleF rgnRect = BoundingBox3.ToRectangleF(ReadBoundingBox(data, ref offsetData));
            COMBINE_RGN rgnMode = (COMBINE_RGN)rgndata.Mode;
            switch (rgnMode)
            {
                case COMBINE_RGN.RGN_AND:
                    rgn.Intersect(rgnRect);
                    break;
                case COMBINE_RGN.RGN_OR:
                    rgn.Union(rgnRect);
                    break;
                case COMBINE_RGN.RGN_XOR:
                    rgn.Xor(rgnRect);
                    break;
                case COMBINE_RGN.RGN_DIFF:
                    rgn.Exclude(rgnRect);
                    break;
                // Copy mode discards everything accumulated so far and restarts from an empty
                // region.
                case COMBINE_RGN.RGN_COPY:
                    rgn = new Region(Rectangle.Empty);
                    break;
            }
        }
        COMBINE_RGN finalMode = (COMBINE_RGN)rgndata.Mode;
        // RGN_COPY maps to CombineMode.Replace. The other modes are cast by numeric value, so AND,
        // OR, XOR and DIFF must keep the values of Intersect, Union, Xor and Exclude.
        CombineMode combineMode = finalMode == COMBINE_RGN.RGN_COPY
            ? CombineMode.Replace
            : (CombineMode)(int)finalMode;
        GetRenderer().SetClip(rgn, combineMode);
        // The region is disposed as soon as the clip has been set.
        rgn.Dispose();
    }

    private void SetBackgroundMode(nint recordPtr)
    {
        Type dataType = typeof(IntValueRecord);
        IntValueRecord bkMode = (IntValueRecord)ReadStructure(recordPtr, dataType);
        // The background mode is applied only to the native context; no managed state changes.
        GdiNative.SetBkMode(GetDeviceContext().GetHandle(), bkMode.Value);
    }

    private void SetTextAlign(nint recordPtr)
    {
        Type dataType = typeof(IntValueRecord);
        IntValueRecord answer = (IntValueRecord)ReadStructure(recordPtr, dataType);
        TA_TEXT_ALIGN align = (TA_TEXT_ALIGN)answer.Value;
        GetDeviceContext().SetTextAlignment(align);
    }

    private void SetFillColor(nint recordPtr)
    {
        Type dataType = typeof(ColorRecord);
        ColorRecord textColor = (ColorRecord)ReadStructure(recordPtr, dataType);
        // The record holds a Win32 COLORREF, which is converted and stored as the device context's
        // fore color.
        Color color = ColorTranslator.FromWin32(textColor.Color);
        GetDeviceContext().SetForeColor(color);
    }

    private void SetStrokeColor(nint recordPtr)
    {
        Type dataType = typeof(ColorRecord);
        ColorRecord textColor = (ColorRecord)ReadStructure(recordPtr, dataType);
        // The same COLORREF conversion is used here, but the result is stored as the back color.
        Color color = ColorTranslator.FromWin32(textColor.Color);
        GetDeviceContext().SetBackColor(color);
    }

    private void ApplyWorldTransform(nint recordPtr)
    {
        Type dataType = typeof(WorldTransformRecord);
        WorldTransformRecord drawXform = (WorldTransformRecord)ReadStructure(recordPtr, dataType);
        // PrepareWorldTransform runs before the native transform is replaced. CheckResult receives
        // SetWorldTransform's success flag.
        PrepareWorldTransform();
        bool bRet = GdiNative.SetWorldTransform(GetDeviceContext().GetHandle(), ref drawXform.Transform);
        DataSizes.CheckResult(bRet);
    }

    /// <summary>
    /// Creates a managed Pen from a pen record and stores it in the object table under the record's
    /// ObjectIndex.
    /// </summary>
    private void SetPen(nint recordPtr)
    {
        Type dataType = typeof(PenRecord);
        PenRecord penAttr = (PenRecord)ReadStructure(recordPtr, dataType);
        int colorValue = penAttr.Pen.Color;
        Color color = ColorTranslator.FromWin32(colorValue);
        Pen myPen = new Pen(color);
        Point widthPoint = EmfPointConverter.ToPoint(penAttr.Pen.Width);
        // Point.IsEmpty is true only when both coordinates are zero, so a width of (0,0) gives a
        // 1-unit pen. A nonzero width uses its X, scaled by ScaleX.
        if (!widthPoint.IsEmpty)
        {
            myPen.Width = ScaleX((float)widthPoint.X);
        }
        else
        {
            myPen.Width = 1f;
        }
        PS_PEN_STYLE psStyle = (PS_PEN_STYLE)(int)penAttr.Pen.Style;
        // PS_NULL keeps the pen but makes it transparent, so outlines draw invisibly.
        // PS_INSIDEFRAME keeps the default solid dash style.
        if (psStyle == PS_PEN_STYLE.PS_NULL)
        {
            myPen.Color = Color.Transparent;
        }
        else if (psStyle != PS_PEN_STYLE.PS_INSIDEFRAME)
        {
            // Other styles are cast numerically, relying on PS_SOLID through PS_DASHDOTDOT sharing
            // the values 0 to 4 with DashStyle Solid through DashDotDot.
            DashStyle penStyle = (DashStyle)(int)penAttr.Pen.Style;
            myPen.DashStyle = penStyle;
        }
        int styleIndex = penAttr.ObjectIndex;
        GetDeviceContext().GetObjectTable().SetObject(myPen, styleIndex);
    }

    /// <summary>
    /// Replays an angle arc: a straight line from the current point to the arc's start, then an arc
    /// around the center.
    /// </summary>
    private void DrawArc(nint recordPtr)
    {
        Type dataType = typeof(GlyphPlacement);
        GlyphPlacement arcdata = (GlyphPlacement)ReadStructure(recordPtr, dataType);
        // The bounding square is the center offset by the radius on each side. For center (10,20)
        // and radius 5, the rectangle starts at (5,15) with width and height 10.
        int halfBoundLen = arcdata.Radius;
        RectangleF rect = RectangleF.Empty;
        rect.X = arcdata.Center.X - halfBoundLen;
        rect.Y = arcdata.Center.Y - halfBoundLen;
        rect.Width = 2 * halfBoundLen;
        rect.Height = 2 * halfBoundLen;
        PointF lastPoint = GetDeviceContext().GetCurrentPoint();
        // AngleArc with a zero sweep moves the native current point to the arc's start. That point
        // is read back as the end of the connecting line.
        bool bRet = GdiNative.AngleArc(GetDeviceContext().GetHandle(),
                arcdata.Center.X,
                arcdata.Center.Y,
                arcdata.Radius,
                arcdata.StartAngle,
                0f
        );
        DataSizes.CheckResult(bRet);
        PointF newPt = GetDeviceContext().GetCurrentPoint();
        // The angles are negated because GDI measures them counterclockwise, while GDI+ measures
        // them clockwise in its y-down space.
        float startAngle = -arcdata.StartAngle;
        float sweepAngle = -arcdata.SweepAngle;
        rect = TransformRectangleToDevice(rect);
        lastPoint = TransformPointToDevice(lastPoint);
        newPt = TransformPointToDevice(newPt);
        if (GetDeviceContext().IsPath())
        {
            GetDeviceContext().GetContextPath().AddLine(lastPoint, newPt);
            GetDeviceContext().GetContextPath().AddArc(rect, startAngle, sweepAngle);
        }
        else if (GetDeviceContext().GetPen() != null)
        {
            PointF[] lastNewPt = { lastPoint, newPt };
            GetRenderer().DrawLines(GetDeviceContext().GetPen(), lastNewPt);
            GetRenderer().DrawArc(GetDeviceContext().GetPen(), rect, startAngle, sweepAngle);
        }
        // The full-sweep native call leaves the native current point at the arc's end. Its result
        // is not checked.
        GdiNative.AngleArc(GetDeviceContext().GetHandle(), arcdata.Center.X, arcdata.Center.Y, halfBoundLen, arcdata.StartAngle, arcdata.SweepAngle);
    }

    private void DrawEllipse(nint recordPtr)
    {
        Type dataType = typeof(RectangleRecord);
        RectangleRecord rectData = (RectangleRecord)ReadStructure(recordPtr, dataType);
        RectangleF rect = TransformRectangleToDevice(BoundingBox3.ToRectangleF(rectData.Bounds));
        // In path mode the ellipse is only added to the context path, and nothing is drawn.
        if (GetDeviceContext().IsPath())
        {
            GetDeviceContext().GetContextPath().AddEllipse(rect);
            return;
        }
        // The fill comes before the outline, so the pen is drawn on top of the fill.
        if (GetDeviceContext().GetFillBrush() != null)
        {
            GetRenderer().FillEllipse(GetDeviceContext().GetFillBrush(), rect);
        }
        if (GetDeviceContext().GetPen() != null)
        {
            GetRenderer().DrawEllipse(GetDeviceContext().GetPen(), rect);
        }
    }

    private void DrawRectangle(nint recordPtr)
    {
        Type dataType = typeof(RectangleRecord);
        RectangleRecord rectData = (RectangleRecord)ReadStructure(recordPtr, dataType);
        RectangleF rect = TransformRectangleToDevice(BoundingBox3.ToRectangleF(rectData.Bounds));
        // The single rectangle is wrapped in an array because FillRectangles and DrawRectangles
        // take arrays.
        RectangleF[] rects = { rect };
        if (GetDeviceContext().IsPath())
        {
            GetDeviceContext().GetContextPath().AddRectangle(rect);
            return;
        }
        if (GetDeviceContext().GetFillBrush() != null)
        {
            GetRenderer().FillRectangles(GetDeviceContext().GetFillBrush(), rects);
        }
        if (GetDeviceContext().GetPen() != null)
        {
            GetRenderer().DrawRectangles(GetDeviceContext().GetPen(), rects);
        }
    }

    /// <summary>
    /// Builds the rounded rectangle as one GraphicsPath of four edges and four quarter-ellipse
    /// corners, going clockwise from the left edge. End holds the corner ellipse's width and
    /// height.
    /// </summary>
    private void DrawRoundRect(nint recordPtr)
    {
        Type dataType = typeof(RoundRectRecord);
        RoundRectRecord roundData = (RoundRectRecord)ReadStructure(recordPtr, dataType);
        float halfWidth = roundData.End.Width / 2f;
        float halfHeight = roundData.End.Height / 2f;
        RectangleF rect = BoundingBox3.ToRectangleF(roundData.Bounds);
        GraphicsPath roundPath = new GraphicsPath();
        halfWidth = ScaleX(halfWidth);
        halfHeight = ScaleY(halfHeight);
        rect = TransformRectangleToDevice(rect);

        // Example with the device rectangle (0,0,100,50), a 20x10 corner and scaling that leaves
        // values unchanged: halfWidth is 10 and halfHeight is 5. The left edge runs up from (0,45)
        // to (0,5), and the top-left arc uses the rectangle (0,0,20,10), sweeping 90 degrees from
        // 180.
        roundPath.AddLine(rect.X, rect.Bottom - halfHeight, rect.X, rect.Y + halfHeight);
        RectangleF corner = RectangleF.Empty;
        corner.Location = rect.Location;
        corner.Width = ScaleX((float)roundData.End.Width);
        corner.Height = ScaleY((float)roundData.End.Height);
        roundPath.AddArc(corner, 180f, 90f);

        roundPath.AddLine(rect.X + halfWidth, rect.Y, rect.Right - halfWidth, rect.Y);
        // Each edge is inset by half the corner size, so every line ends where the adjacent corner
        // arc begins.
        corner.X = rect.Right - corner.Width;
        corner.Y = rect.Y;
        roundPath.AddArc(corner, -90f, 90f);

        roundPath.AddLine(rect.Right, rect.Y + halfHeight, rect.Right, rect.Bottom - halfHeight);
        corner.X = rect.Right - corner.Width;
        corner.Y = rect.Bottom - corner.Height;
        roundPath.AddArc(corner, 0f, 90f);

        roundPath.AddLine(rect.Right - halfWidth, rect.Bottom, rect.X + halfWidth, rect.Bottom);
        corner.X = rect.X;
        corner.Y = rect.Bottom - corner.Height;
        roundPath.AddArc(corner, 90f, 90f);

        if (GetDeviceContext().IsPath())
        {
            // connect is false, so the rounded rectangle starts its own figure instead of joining
            // the previous one.
            GetDeviceContext().GetContextPath().AddPath(roundPath, false);
        }
        else
        {
            if (GetDeviceContext().GetFillBrush() != null)
            {
                GetRenderer().FillPath(GetDeviceContext().GetFillBrush(), roundPath);
            }
            if (GetDeviceContext().GetPen() != null)
            {
                GetRenderer().DrawPath(GetDeviceContext().GetPen(), roundPath);
            }
        }
        roundPath.Dispose();
    }

    /// <summary>
    /// The arc is closed with CloseFigure, which joins its two ends with a straight line. The
    /// resulting chord shape is filled and outlined like the other shapes.
    /// </summary>
    private void DrawArcPath(nint recordPtr)
    {
        Type dataType = typeof(ArcPieRecord);
        ArcPieRecord arcdata = (ArcPieRecord)ReadStructure(recordPtr, dataType);
        RectangleF rect = TransformRectangleToDevice(BoundingBox3.ToRectangleF(arcdata.Box));
        float centerX = (rect.Left + rect.Right) / 2f;
        float centerY = (rect.Top + rect.Bottom) / 2f;
        PointF startPoint = TransformPointToDevice(EmfPointConverter.ToPointF(arcdata.Start));
        PointF endPoint = TransformPointToDevice(EmfPointConverter.ToPointF(arcdata.End));
        float startAngle = ComputeAngle(centerX, centerY, startPoint.X, startPoint.Y);
        float sweepAngle = ComputeAngle(centerX, centerY, endPoint.X, endPoint.Y);
        sweepAngle -= startAngle;
        // The sweep is forced negative, so the arc runs counterclockwise on screen. With angles 30
        // and 90, the difference 60 becomes -300. With 90 and 30, it stays -60. Equal angles give
        // -360, a full ellipse.
        sweepAngle = sweepAngle < 0f ? sweepAngle : sweepAngle - 360f;
        GraphicsPath arcPath = new GraphicsPath();
        arcPath.AddArc(rect, startAngle, sweepAngle);
        arcPath.CloseFigure();
        if (GetDeviceContext().IsPath())
        {
            GetDeviceContext().GetContextPath().AddPath(arcPath, false);
        }
        else
        {
            if (GetDeviceContext().GetFillBrush() != null)
            {
                GetRenderer().FillPath(GetDeviceContext().GetFillBrush(), arcPath);
            }
            if (GetDeviceContext().GetPen() != null)
            {
                GetRenderer().DrawPath(GetDeviceContext().GetPen(), arcPath);
            }
        }
        arcPath.Dispose();
    }

    private void DrawPie(nint recordPtr)
    {
        Type dataType = typeof(ArcPieRecord);
        ArcPieRecord pieData = (ArcPieRecord)ReadStructure(recordPtr, dataType);
        // Here the box is truncated to whole device units before the center is computed, so the
        // pie's center can differ by a fraction from the arc versions.
        Rectangle rect = Rectangle.Truncate(TransformRectangleToDevice(BoundingBox3.ToRectangleF(pieData.Box)));
        float centerX = (rect.Left + rect.Right) / 2f;
        float centerY = (rect.Top + rect.Bottom) / 2f;
        PointF startPoint = TransformPointToDevice(EmfPointConverter.ToPointF(pieData.Start));
        PointF endPoint = TransformPointToDevice(EmfPointConverter.ToPointF(pieData.End));
        float startAngle = ComputeAngle(centerX, centerY, startPoint.X, startPoint.Y);
        float sweepAngle = ComputeAngle(centerX, centerY, endPoint.X, endPoint.Y);
        sweepAngle -= startAngle;
        sweepAngle = sweepAngle < 0f ? sweepAngle : sweepAngle - 360f;
        if (GetDeviceContext().IsPath())
        {
            GetDeviceContext().GetContextPath().AddPie(rect, startAngle, sweepAngle);
            return;
        }
        if (GetDeviceContext().GetFillBrush() != null)
        {
            GetRenderer().FillPie(GetDeviceContext().GetFillBrush(), rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
        }
        if (GetDeviceContext().GetPen() != null)
        {
            GetRenderer().DrawPie(GetDeviceContext().GetPen(), rect, startAngle, sweepAngle);
        }
    }

    /// <summary>
    /// Serves two records. With isArcTo false it draws only the arc. With isArcTo true it first
    /// draws a line from the current point to the arc's start.
    /// </summary>
    private void DrawArcTo(nint recordPtr, bool isArcTo)
    {
        Type dataType = typeof(ArcPieRecord);
        ArcPieRecord arcdata = (ArcPieRecord)ReadStructure(recordPtr, dataType);
        RectangleF rect = TransformRectangleToDevice(BoundingBox3.ToRectangleF(arcdata.Box));
        float centerX = (rect.Left + rect.Right) / 2f;
        float centerY = (rect.Top + rect.Bottom) / 2f;
        PointF startPoint = TransformPointToDevice(EmfPointConverter.ToPointF(arcdata.Start));
        PointF endPoint = TransformPointToDevice(EmfPointConverter.ToPointF(arcdata.End));
        float startAngle = ComputeAngle(centerX, centerY, startPoint.X, startPoint.Y);
        float sweepAngle = ComputeAngle(centerX, centerY, endPoint.X, endPoint.Y);
        sweepAngle -= startAngle;
        sweepAngle = sweepAngle < 0f ? sweepAngle : sweepAngle - 360f;
        PointF pt1 = PointF.Empty;
        PointF pt2 = PointF.Empty;
        if (isArcTo)
        {
            pt1 = TransformPointToDevice(GetDeviceContext().GetCurrentPoint());
            // The start point on the ellipse is found from the untransformed box and radial point,
            // and only then transformed to device space.
            pt2 = GetPointOnEllipse(BoundingBox3.ToRectangle(arcdata.Box), EmfPointConverter.ToPoint(arcdata.Start));
            pt2 = TransformPointToDevice(pt2);
        }
        if (GetDeviceContext().IsPath())
        {
            if (isArcTo)
            {
                GetDeviceContext().GetContextPath().AddLine(pt1, pt2);
            }
            GetDeviceContext().GetContextPath().AddArc(rect, startAngle, sweepAngle);
        }
        else if (GetDeviceContext().GetPen() != null)
        {
            if (isArcTo)
            {
                PointF[] pts = { pt1, pt2 };
                GetRenderer().DrawLines(GetDeviceContext().GetPen(), pts);
            }
            GetRenderer().DrawArc(GetDeviceContext().GetPen(), rect, startAngle, sweepAngle);
        }
        Point radialStart = EmfPointConverter.ToPoint(arcdata.Start);
        Point radialEnd = EmfPointConverter.ToPoint(arcdata.End);
        // The native call uses the record's raw coordinates, not the device-space ones computed
        // above.
        if (isArcTo)
        {
            GdiNative.ArcTo(GetDeviceContext().GetHandle(),
                    arcdata.Box.Left,
                    arcdata.Box.Top,
                    arcdata.Box.Right,
                    arcdata.Box.Bottom,
                    radialStart.X,
                    radialStart.Y,
                    radialEnd.X,
                    radialEnd.Y
            );
            return;
        }
        GdiNative.Arc(GetDeviceContext().GetHandle(),
                arcdata.Box.Left,
                arcdata.Box.Top,
                arcdata.Box.Right,
                arcdata.Box.Bottom,
                radialStart.X,
                radialStart.Y,
                radialEnd.X,
                radialEnd.Y
        );
    }

    /// <summary>
    /// Closes the current figure in both the managed and native paths. Outside path mode the record
    /// does nothing.
    /// </summary>
    private void CloseFigure2(nint recordPtr)
    {
        if (GetDeviceContext().IsPath())
        {
            GetDeviceContext().GetContextPath().CloseFigure();
            GdiNative.CloseFigure(GetDeviceContext().GetHandle());
        }
    }

    private void FillPath(nint recordPtr)
    {
        Type dataType = typeof(PathRecord);
        // The record is read, but its contents are not used.
        ReadStructure(recordPtr, dataType);
        GraphicsPath gdiPlusPath = GetDeviceContext().GetContextPath();
        // The managed fill runs only when a path exists and path mode has ended. CloseAllFigures
        // first closes any open figures, so they fill as closed shapes.
        if (gdiPlusPath != null && !GetDeviceContext().IsPath())
        {
            gdiPlusPath.CloseAllFigures();
            if (GetDeviceContext().GetFillBrush() != null)
            {
                GetDeviceContext().GetContextPath().FillMode = GetDeviceContext().GetFillMode();
                GetRenderer().FillPath(GetDeviceContext().GetFillBrush(), GetDeviceContext().GetContextPath());
            }
        }
        // The native fill and the clearing of the context path happen either way, so each path is
        // used by a single fill or stroke record.
        GdiNative.FillPath(GetDeviceContext().GetHandle());
        GetDeviceContext().SetContextPath(null);
    }

    private void FillAndStrokePath(nint recordPtr)
    {
        Type dataType = typeof(PathRecord);
        ReadStructure(recordPtr, dataType);
        GraphicsPath gdiPlusPath = GetDeviceContext().GetContextPath();
        if (gdiPlusPath != null && !GetDeviceContext().IsPath())
        {
            gdiPlusPath.CloseAllFigures();
            // The fill mode is copied from the device context before the fill and outline steps.
            gdiPlusPath.FillMode = GetDeviceContext().GetFillMode();
            if (GetDeviceContext().GetFillBrush() != null)
            {
                GetRenderer().FillPath(GetDeviceContext().GetFillBrush(), GetDeviceContext().GetContextPath());
            }
            if (GetDeviceContext().GetPen() != null)
            {
                GetRenderer().DrawPath(GetDeviceContext().GetPen(), GetDeviceContext().GetContextPath());
            }
        }
        GdiNative.StrokeAndFillPath(GetDeviceContext().GetHandle());
        GetDeviceContext().SetContextPath(null);
    }

    private void StrokePath(nint recordPtr)
    {
        Type dataType = typeof(PathRecord);
        PathRecord nextStroke = (PathRecord)ReadStructure(recordPtr, dataType);
        GraphicsPath gdiPlusPath = GetDeviceContext().GetContextPath();
        // Figures are not closed here, so open figures stay open. The managed stroke also needs a
        // pen and a record whose bounds have a non-negative bottom.
        if (gdiPlusPath != null
            && !GetDeviceContext().IsPath()
            && GetDeviceContext().GetPen() != null
            && nextStroke.Bounds.Bottom >= 0)
        {
            gdiPlusPath.FillMode = GetDeviceContext().GetFillMode();
            GetRenderer().DrawPath(GetDeviceContext().GetPen(), gdiPlusPath);
        }
        GdiNative.StrokePath(GetDeviceContext().GetHandle());
        // As in the fill methods, the context path is cleared after the native stroke, whether or
        // not anything was drawn through the renderer.
        GetDeviceContext().SetContextPath(null);
    }
}
