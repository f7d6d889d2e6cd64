/*
 * Replays EMF drawing, path, region, clipping and state records. Each handler reads a record, from
 * a native pointer through ReadRecord or from a raw byte array, and converts its coordinates.
 * While Surface() reports an open path, geometry is appended to that path; otherwise it is painted
 * on Canvas() with the surface's current pen or brush. Several handlers also make the matching GDI
 * call on the surface's HDC so the device context follows the record. Pen, brush, fill mode,
 * object table, open path and HDC all live on the shared surface, so these handlers depend on the
 * order earlier records set that state.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using LanvoDex.Native;

internal partial class EmfPlayer : EmfRecordBase
{
    /// <summary>
    /// Handles a Bezier record whose points are stored as short pairs, so ConvertShortPoints is
    /// used instead of ConvertPoints.
    /// </summary>
    private void DrawBezierPath(IntPtr recordPtr)
    {
        BezierRecord record;
        PointF[] points;
        record = ((BezierRecord)ReadRecord(recordPtr, new BezierRecord()));
        points = (ConvertShortPoints(record.Points));
        // With a path open the curve is only recorded into it and nothing is painted; outside a
        // path, a null pen means the record has no visible effect.
        if (Surface().IsPathOpen())
            Surface().Path().AddBeziers(points);
        else if (!(((Surface().Pen()) == null)))
            Canvas().DrawBeziers(Surface().Pen(), points);
    }

    /// <summary>
    /// Builds a polygon from full-size points and, outside a path, both fills and outlines it.
    /// </summary>
    private void FillPolygonPath(IntPtr recordPtr)
    {
        PolyBezierRecord record;
        PointF[] points;
        System.Drawing.Drawing2D.GraphicsPath path;
        record = ((PolyBezierRecord)ReadRecord(recordPtr, new PolyBezierRecord()));
        points = (ConvertPoints(record.Points));
        try
        {
            if (!(Surface().IsPathOpen()))
            {
                // The temporary path takes the surface fill mode, which decides how
                // self-overlapping parts of the polygon are filled.
                path = (new System.Drawing.Drawing2D.GraphicsPath(Surface().FillMode()));
                path.AddPolygon(points);
                // The fill is painted before the outline, so the pen stroke lands on top of the
                // brush; either step is skipped when its tool is null.
                if (!(((Surface().Brush()) == null)))
                    Canvas().FillPath(Surface().Brush(), path);
                if (!(((Surface().Pen()) == null)))
                    Canvas().DrawPath(Surface().Pen(), path);
                path.Dispose();
            }
            else
                Surface().Path().AddPolygon(points);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Same open-path/pen rule as DrawBezierPath, but for connected line segments read as full-size
    /// points.
    /// </summary>
    private void DrawLinesPath(IntPtr recordPtr)
    {
        PolyBezierRecord record;
        PointF[] points;
        record = ((PolyBezierRecord)ReadRecord(recordPtr, new PolyBezierRecord()));
        points = (ConvertPoints(record.Points));
        if (Surface().IsPathOpen())
            Surface().Path().AddLines(points);
        else if (!(((Surface().Pen()) == null)))
            Canvas().DrawLines(Surface().Pen(), points);
    }

    /// <summary>
    /// Short-point twin of DrawLinesPath: only the record type and the point conversion differ.
    /// </summary>
    private void DrawPolyLinesPath(IntPtr recordPtr)
    {
        BezierRecord record;
        PointF[] points;
        record = ((BezierRecord)ReadRecord(recordPtr, new BezierRecord()));
        points = (ConvertShortPoints(record.Points));
        if (Surface().IsPathOpen())
            Surface().Path().AddLines(points);
        else if (!(((Surface().Pen()) == null)))
            Canvas().DrawLines(Surface().Pen(), points);
    }

    /// <summary>
    /// The record's points are sent to the GDI PolyBezierTo on the surface HDC, while what is added
    /// or drawn is the WithCurrentPosition result, not the raw point list.
    /// </summary>
    private void DrawPolyBezierTo(IntPtr recordPtr)
    {
        PolyBezierRecord record;
        PointF[] points;
        PointF[] curvePoints;
        record = ((PolyBezierRecord)ReadRecord(recordPtr, new PolyBezierRecord()));
        points = (ConvertPoints(record.Points));
        curvePoints = (WithCurrentPosition(points));
        // The native call receives record.Points and record.Count unchanged, so the device context
        // sees the same curve as the record.
        GdiNative.PolyBezierTo(Surface().Hdc(), record.Points, record.Count);
        if (Surface().IsPathOpen())
            Surface().Path().AddBeziers(curvePoints);
        else if (!(((Surface().Pen()) == null)))
            Canvas().DrawBeziers(Surface().Pen(), curvePoints);
    }

    /// <summary>
    /// Short-point variant of DrawPolyBezierTo; because the record holds short pairs, they are
    /// converted with ToDevicePoints before the native call.
    /// </summary>
    private void DrawPolyBezierFromPoints(IntPtr recordPtr)
    {
        BezierRecord record;
        PointF[] points;
        PointF[] curvePoints;
        DevicePoint[] devicePoints;
        record = ((BezierRecord)ReadRecord(recordPtr, new BezierRecord()));
        points = (ConvertShortPoints(record.Points));
        curvePoints = (WithCurrentPosition(points));
        devicePoints = (ToDevicePoints(record.Points));
        GdiNative.PolyBezierTo(Surface().Hdc(), devicePoints, record.Count);
        if (Surface().IsPathOpen())
        {
            Surface().Path().AddBeziers(curvePoints);
        }
        else if (!(((Surface().Pen()) == null)))
            Canvas().DrawBeziers(Surface().Pen(), curvePoints);
    }

    /// <summary>
    /// Line counterpart of DrawPolyBezierTo: the record goes to PolylineTo on the HDC, and the
    /// WithCurrentPosition points are added to the path or drawn as lines.
    /// </summary>
    private void DrawPolyline(IntPtr recordPtr)
    {
        PolyBezierRecord record;
        PointF[] points;
        PointF[] linePoints;
        record = ((PolyBezierRecord)ReadRecord(recordPtr, new PolyBezierRecord()));
        points = (ConvertPoints(record.Points));
        linePoints = (WithCurrentPosition(points));
        GdiNative.PolylineTo(Surface().Hdc(), record.Points, record.Count);
        if (Surface().IsPathOpen())
            Surface().Path().AddLines(linePoints);
        else if (!(((Surface().Pen()) == null)))
            Canvas().DrawLines(Surface().Pen(), linePoints);
    }

    /// <summary>
    /// Short-point variant of DrawPolyline, converting the record points with ToDevicePoints for
    /// the native PolylineTo.
    /// </summary>
    private void DrawPolylineFromPoints(IntPtr recordPtr)
    {
        BezierRecord record;
        PointF[] points;
        PointF[] linePoints;
        DevicePoint[] devicePoints;
        record = ((BezierRecord)ReadRecord(recordPtr, new BezierRecord()));
        points = (ConvertShortPoints(record.Points));
        linePoints = (WithCurrentPosition(points));
        devicePoints = (ToDevicePoints(record.Points));
        GdiNative.PolylineTo(Surface().Hdc(), devicePoints, record.Count);
        if (Surface().IsPathOpen())
            Surface().Path().AddLines(linePoints);
        else if (!(((Surface().Pen()) == null)))
            Canvas().DrawLines(Surface().Pen(), linePoints);
    }

    /// <summary>
    /// Parses a byte buffer laid out as a bounds rectangle, a figure count, a point count, one size
    /// per figure and then the points, and turns each figure into a closed polyline.
    /// </summary>
    private void DrawPathFigures(byte[] data, bool shortPoints)
    {
        int offset;
        int intSize;
        int figureCount;
        int pointCount;
        int[] figureSizes;
        Point[] points;
        PointF[] figurePoints;
        int figureStart;
        int target;
        int sourceEnd;
        int source;
        int figure;
        int figureSize;
        System.Drawing.Drawing2D.GraphicsPath path;
        if (data == null)
            throw (new ArgumentNullException(""));
        offset = 0;
        intSize = EmfRecordBase.IntSize;
        // The bounds rectangle is read only to move the offset past it; its value is not used.
        ReadRect(data, ref offset);
        figureCount = BitConverter.ToInt32(data, offset);
        offset += intSize;
        pointCount = BitConverter.ToInt32(data, offset);
        offset += intSize;
        // Counts are checked against the bytes left before anything is allocated; for example, 20
        // bytes left allow at most 5 figure sizes, so a corrupt count throws instead of
        // over-reading.
        if (figureCount < 0 || figureCount > (data.Length - offset) / intSize)
            throw (new ArgumentException(""));
        figureSizes = (ReadInts(data, figureCount, ref offset));
        // A short point takes one int's worth of bytes and a full point two, so 40 remaining bytes
        // allow 10 short points or 5 full ones.
        if (pointCount < 0 || pointCount > (data.Length - offset) / (shortPoints ? intSize : intSize * 2))
            throw (new ArgumentException(""));
        points = (ReadPoints(data, pointCount, ref offset, shortPoints));
        figureStart = (0);
        path = (new System.Drawing.Drawing2D.GraphicsPath(Surface().FillMode()));
        figure = (0);
        while (figure < figureCount)
        {
            figureSize = (figureSizes[figure]);
            // Figure sizes must fit inside the points still unused; with 5 points and sizes {3,
            // 3}, the second figure finds only 2 left and throws.
            if (figureSize < 0 || figureSize > points.Length - figureStart)
                throw (new ArgumentException(""));
            figurePoints = (new PointF[figureSize]);
            target = (0);
            source = (figureStart);
            sourceEnd = (figureStart + figureSize);
            while (source < sourceEnd)
            {
                figurePoints[target] = points[source];
                target++;
                source++;
            }
            // figureStart advances by the copied count, so figures use consecutive slices: sizes
            // {3, 2} take points 0 to 2, then 3 to 4.
            figureStart += target;
            // Figures are appended only when a pen is selected, and each is closed so it does not
            // connect to the next one.
            if (!(((Surface().Pen()) == null)))
            {
                path.AddLines(figurePoints);
                path.CloseFigure();
            }
            figure++;
        }
        // The assembled path is merged into the open surface path, or stroked and disposed when no
        // path is open and a pen exists.
        if (Surface().IsPathOpen())
            Surface().Path().AddPath(path, false);
        else if (!(((Surface().Pen()) == null)))
        {
            Canvas().DrawPath(Surface().Pen(), path);
            path.Dispose();
        }
    }

    /// <summary>
    /// Reads a new origin, converts it from logical to device coordinates, and moves the canvas
    /// origin there.
    /// </summary>
    private void SetViewportOrigin2(IntPtr recordPtr)
    {
        System.Type recordType;
        ViewportOriginRecord record;
        recordType = (typeof(ViewportOriginRecord));
        record = ((ViewportOriginRecord)ReadRecord(recordPtr, recordType));
        // X and Y go through separate conversions, so each axis uses its own logical-to-device
        // mapping.
        Canvas().MoveOrigin(LogicalToDeviceX((float)record.Origin.X), LogicalToDeviceY((float)record.Origin.Y));
    }

    /// <summary>
    /// Converts the record's bounds to device coordinates and applies them as an integer rectangle.
    /// </summary>
    private void DrawRectangle(IntPtr recordPtr)
    {
        System.Type recordType;
        RectangleRecord record;
        RectangleF bounds;
        recordType = (typeof(RectangleRecord));
        record = ((RectangleRecord)ReadRecord(recordPtr, recordType));
        // Rectangle.Truncate drops fractions from each component, so device bounds (1.7, 2.2, 3.9,
        // 4.5) become (1, 2, 3, 4).
        bounds = (LogicalToDeviceRect(RawRect.ToRectangleF(record.Bounds)));
        Canvas().ApplyRectangle(Rectangle.Truncate(bounds));
    }

    /// <summary>
    /// Like DrawRectangle, but it also passes the unrounded device bounds to ApplyBounds before
    /// applying the integer rectangle.
    /// </summary>
    private void DrawRectangleBounds(IntPtr recordPtr)
    {
        System.Type recordType;
        RectangleRecord record;
        RectangleF bounds;
        recordType = (typeof(RectangleRecord));
        record = ((RectangleRecord)ReadRecord(recordPtr, recordType));
        bounds = (LogicalToDeviceRect(RawRect.ToRectangleF(record.Bounds)));
        Canvas().ApplyBounds(bounds);
        // The int casts truncate each component the same way Rectangle.Truncate does in
        // DrawRectangle.
        Canvas().ApplyRectangle(new Rectangle((int)bounds.Left, (int)bounds.Top, (int)bounds.Width, (int)bounds.Height));
    }

    /// <summary>
    /// Parses a bounds rectangle, a point count, the points and then per-point type bytes into a
    /// GraphicsPath with explicit point types.
    /// </summary>
    private void DrawTypedPath(byte[] data, bool shortPoints)
    {
        int offset;
        int intSize;
        int pointCount;
        Point[] points;
        int typeCount;
        int index;
        byte[] types;
        PT_POINT_TYPE pointType;
        System.Drawing.Drawing2D.PathPointType pathType;
        System.Drawing.Drawing2D.GraphicsPath path;
        if (data == null)
            throw (new ArgumentNullException(""));
        offset = 0;
        intSize = EmfRecordBase.IntSize;
        ReadRect(data, ref offset);
        pointCount = BitConverter.ToInt32(data, offset);
        offset += intSize;
        if (pointCount < 0 || pointCount > (data.Length - offset) / (shortPoints ? intSize : intSize * 2))
            throw (new ArgumentException(""));
        points = (ReadPoints(data, pointCount, ref offset, shortPoints));
        // The type count is capped by both the number of points and the bytes left after the
        // points.
        typeCount = (Math.Min(points.Length, data.Length - offset));
        Surface().PreparePath();
        types = (new byte[typeCount]);
        index = (offset);
        while (index < typeCount)
        {
            pointType = ((PT_POINT_TYPE)data[index]);
            pathType = (System.Drawing.Drawing2D.PathPointType.Start);
            // Each flag bit is tested separately and OR-ed onto Start, which is zero; a type byte
            // of 3 (bits 1 and 2) yields CloseSubpath plus Line.
            if (((byte)pointType & 1) > 0)
            {
                pathType |= System.Drawing.Drawing2D.PathPointType.CloseSubpath;
            }
            if (((byte)pointType & 2) > 0)
            {
                pathType |= System.Drawing.Drawing2D.PathPointType.Line;
            }
            if (((byte)pointType & 4) > 0)
            {
                pathType |= System.Drawing.Drawing2D.PathPointType.Bezier;
            }
            types[index] = (byte)pathType;
            index += intSize;
        }
        // The path's fill mode is copied from the surface after construction, because this
        // GraphicsPath constructor does not take one.
        path = (new System.Drawing.Drawing2D.GraphicsPath(points, types));
        path.FillMode = Surface().FillMode();
        if (Surface().IsPathOpen())
            Surface().Path().AddPath(path, false);
        else if (!(((Surface().Pen()) == null)))
        {
            Canvas().DrawPath(Surface().Pen(), path);
            path.Dispose();
        }
    }

    /// <summary>
    /// Casts the recorded direction value to AD_ANGLEDIRECTION and stores it on the surface.
    /// </summary>
    private void SetArcDirection(IntPtr recordPtr)
    {
        System.Type recordType;
        ArcDirectionRecord record;
        recordType = (typeof(ArcDirectionRecord));
        record = ((ArcDirectionRecord)ReadRecord(recordPtr, recordType));
        Surface().Apply((AD_ANGLEDIRECTION)record.Direction);
    }

    /// <summary>
    /// GraphicsPath.Flatten replaces curves in the current surface path with line segments; nothing
    /// happens when there is no path.
    /// </summary>
    private void FlattenPath(IntPtr recordPtr)
    {
        if (Surface().Path() != null)
            Surface().Path().Flatten();
    }

    /// <summary>
    /// GraphicsPath.Widen replaces the path with the area the current pen's stroke would cover, so
    /// both a pen and a path are required.
    /// </summary>
    private void WidenPath(IntPtr recordPtr)
    {
        if (!(((Surface().Pen()) == null)))
            if (!(((Surface().Path()) == null)))
                Surface().Path().Widen(Surface().Pen());
    }

    /// <summary>
    /// Builds a region from the rectangle list that follows the record and fills it with a brush
    /// taken from the object table by index.
    /// </summary>
    private void FillRegionWithBrush(byte[] data, IntPtr recordPtr)
    {
        System.Type recordType;
        BrushRegionRecord record;
        int recordSize;
        int rectCount;
        int offset;
        int dataLength;
        int rectSize;
        System.Drawing.Region region;
        int position;
        RectangleF rect;
        int brushIndex;
        object brushObject;
        System.Drawing.Brush brush;
        if (data == null)
            throw (new ArgumentNullException(""));
        recordType = (typeof(BrushRegionRecord));
        record = ((BrushRegionRecord)ReadRecord(recordPtr, recordType));
        recordSize = (System.Runtime.InteropServices.Marshal.SizeOf(recordType));
        rectCount = (record.RegionData.Header.Count);
        offset = (recordSize);
        // Rectangle data starts right after the marshalled record and is capped at the bytes
        // present; with IntSize 4, a Count of 3 asks for 48 bytes.
        dataLength = (Math.Min(rectCount * EmfRecordBase.IntSize * 4, data.Length - offset));
        rectSize = (System.Runtime.InteropServices.Marshal.SizeOf(typeof(RawRect)));
        // The region starts empty, so the union of the rectangles alone forms its area.
        region = (new System.Drawing.Region(Rectangle.Empty));
        position = (0);
        while (position < dataLength)
        {
            rect = (RawRect.ToRectangleF(ReadRect(data, ref offset)));
            rect = (LogicalToDeviceRect(rect));
            region.Union(rect);
            position += rectSize;
        }
        brushIndex = (record.BrushIndex);
        // The brush index from the record selects an entry in the surface's object table.
        brushObject = Surface().Objects().Table()[brushIndex];
        brush = (brushObject as System.Drawing.Brush);
        // If that entry is not a Brush, nothing is painted, but the region is still disposed.
        if (!(((brush) == null)))
        {
            Canvas().FillRegion(brush, region);
        }
        region.Dispose();
    }

    /// <summary>
    /// Same rectangle-union parsing as FillRegionWithBrush, but it fills with the surface's
    /// currently selected brush.
    /// </summary>
    private void FillRegionData(byte[] data, IntPtr recordPtr)
    {
        System.Type recordType;
        RegionDataRecord record;
        int recordSize;
        int rectCount;
        int offset;
        int dataLength;
        int rectSize;
        System.Drawing.Region region;
        int position;
        RectangleF rect;
        if (data == null)
            throw (new ArgumentNullException(""));
        recordType = (typeof(RegionDataRecord));
        record = ((RegionDataRecord)ReadRecord(recordPtr, recordType));
        recordSize = (System.Runtime.InteropServices.Marshal.SizeOf(recordType));
        rectCount = (record.RegionData.Header.Count);
        offset = (recordSize);
        dataLength = (Math.Min(rectCount * EmfRecordBase.IntSize * 4, data.Length - offset));
        rectSize = (System.Runtime.InteropServices.Marshal.SizeOf(typeof(RawRect)));
        region = (new System.Drawing.Region(Rectangle.Empty));
        position = (0);
        while (position < dataLength)
        {
            rect = (RawRect.ToRectangleF(ReadRect(data, ref offset)));
            rect = (LogicalToDeviceRect(rect));
            region.Union(rect);
            position += rectSize;
        }
        // A null current brush skips painting; the region is still disposed.
        if (!(((Surface().Brush()) == null)))
        {
            Canvas().FillRegion(Surface().Brush(), region);
        }
        region.Dispose();
    }

    /// <summary>
    /// Combines the record's rectangle list into a region according to its mode and sets the result
    /// as the canvas clip.
    /// </summary>
    private void SelectClipRegion(byte[] data, IntPtr recordPtr)
    {
        CombineRegionRecord record;
        System.Type recordType;
        int recordSize;
        int rectCount;
        int offset;
        int dataLength;
        int rectSize;
        System.Drawing.Region region;
        int position;
        COMBINE_RGN mode;
        RectangleF rect;
        System.Drawing.Drawing2D.CombineMode combineMode;
        if (data == null)
            throw (new ArgumentNullException(""));
        recordType = (typeof(CombineRegionRecord));
        record = ((CombineRegionRecord)ReadRecord(recordPtr, recordType));
        recordSize = (System.Runtime.InteropServices.Marshal.SizeOf(recordType));
        // A record without region data returns early and leaves the clip unchanged.
        if (record.DataSize <= 0)
            return;
        rectCount = (record.RegionData.Header.Count);
        offset = (recordSize);
        dataLength = (Math.Min(rectCount * EmfRecordBase.IntSize * 4, data.Length - offset));
        rectSize = (System.Runtime.InteropServices.Marshal.SizeOf(typeof(RawRect)));
        region = (new System.Drawing.Region(Rectangle.Empty));
        position = (0);
        while (position < dataLength)
        {
            rect = (RawRect.ToRectangleF(ReadRect(data, ref offset)));
            // Each rectangle is combined into the accumulating region using the record's mode.
            switch ((COMBINE_RGN)record.Mode)
            {
            case COMBINE_RGN.RGN_AND:
            region.Intersect(rect);
            break;
            case COMBINE_RGN.RGN_OR:
            region.Union(rect);
            break;
            case COMBINE_RGN.RGN_XOR:
            region.Xor(rect);
            break;
            case COMBINE_RGN.RGN_DIFF:
            region.Exclude(rect);
            break;
            case COMBINE_RGN.RGN_COPY:
            // RGN_COPY resets the working region to empty on each rectangle instead of combining.
            region = (new System.Drawing.Region(Rectangle.Empty));
            break;
            }
            position += rectSize;
        }
        mode = ((COMBINE_RGN)record.Mode);
        // RGN_COPY becomes Replace explicitly; every other mode is converted by numeric value, so
        // COMBINE_RGN values must match CombineMode's (Intersect 1, Union 2, Xor 3, Exclude 4).
        if (mode == COMBINE_RGN.RGN_COPY)
            combineMode = System.Drawing.Drawing2D.CombineMode.Replace;
        else
            combineMode = ((System.Drawing.Drawing2D.CombineMode)mode);
        Canvas().SetClip(region, combineMode);
        region.Dispose();
    }

    /// <summary>
    /// Forwards the recorded mode value straight to SetBkMode on the surface HDC.
    /// </summary>
    private void SetBackgroundMode(IntPtr recordPtr)
    {
        System.Type recordType;
        ModeRecord record;
        recordType = (typeof(ModeRecord));
        record = ((ModeRecord)ReadRecord(recordPtr, recordType));
        // The return value of SetBkMode is ignored.
        GdiNative.SetBkMode(Surface().Hdc(), record.Mode);
    }

    /// <summary>
    /// Casts the recorded mode to TA_TEXT_ALIGN and applies it to the surface.
    /// </summary>
    private void SetTextAlignment(IntPtr recordPtr)
    {
        System.Type recordType;
        ModeRecord record;
        recordType = (typeof(ModeRecord));
        record = ((ModeRecord)ReadRecord(recordPtr, recordType));
        Surface().Apply((TA_TEXT_ALIGN)record.Mode);
    }

    /// <summary>
    /// Despite its name, this handler stores the record's color as the surface background color.
    /// </summary>
    private void SetBrushColor(IntPtr recordPtr)
    {
        System.Type recordType;
        ColorRecord record;
        recordType = (typeof(ColorRecord));
        record = ((ColorRecord)ReadRecord(recordPtr, recordType));
        // FromWin32 reads a COLORREF with red in the low byte, so 0x000000FF becomes pure red.
        System.Drawing.Color color = ColorTranslator.FromWin32(record.Color);
        Surface().SetBackgroundColor(color);
    }

    /// <summary>
    /// Converts the record's COLORREF the same way and applies it to the surface as a Color.
    /// </summary>
    private void SetTextColor(IntPtr recordPtr)
    {
        System.Type recordType;
        ColorRecord record;
        recordType = (typeof(ColorRecord));
        record = ((ColorRecord)ReadRecord(recordPtr, recordType));
        Surface().Apply(ColorTranslator.FromWin32(record.Color));
    }

    /// <summary>
    /// Sets the recorded world transform directly on the surface HDC.
    /// </summary>
    private void ApplyWorldTransform2(IntPtr recordPtr)
    {
        System.Type recordType;
        WorldTransformRecord record;
        bool succeeded;
        recordType = (typeof(WorldTransformRecord));
        record = ((WorldTransformRecord)ReadRecord(recordPtr, recordType));
        // PrepareTransform runs before the native call, so any preparation it performs happens
        // before the transform is set.
        PrepareTransform();
        succeeded = (GdiNative.SetWorldTransform(Surface().Hdc(), ref record.Transform));
        // The success flag from SetWorldTransform goes to EmfRecordBase.CheckResult rather than
        // being discarded.
        EmfRecordBase.CheckResult(succeeded);
    }
}
