internal partial class BitmapRegionPainter2 : EmfPlayerBase {
    /// <summary>
    /// Plays a 16-bit poly-Bezier record. It reads the record struct from unmanaged memory and
    /// converts its points with ConvertPathPoints. Inside an open path bracket the curves are
    /// appended to the device context's path; otherwise they are stroked with the current pen. With
    /// no open path and no pen, the record draws nothing. GDI+ expects a start point plus three
    /// points per segment, for example 4 or 7 points.
    /// </summary>
    private void PlayPolyBezier16 (nint recordPointer) {
        PolyBezierRecord record = default (PolyBezierRecord);
        record = (PolyBezierRecord)ReadRecord (recordPointer, record);
        System.Drawing.PointF[] points = ConvertPathPoints (record.Points);
        // The open-path test comes first. While a bracket is open, geometry is collected, not
        // drawn, and the early return keeps it from also being stroked.
        if (GetDeviceContext ().IsPathOpen ()) {
            GetDeviceContext ().GetPath ().AddBeziers (points);
            return;
        }
        if (GetDeviceContext ().GetPen () != null) {
            GetRenderer ().DrawBeziers (GetDeviceContext ().GetPen (), points);
        }
    }
    /// <summary>
    /// Inside a path bracket the polygon goes into the context path. Otherwise a temporary
    /// GraphicsPath is built with the context's fill mode. It is filled with the current brush
    /// first and then outlined with the current pen, so the outline lies on top of the fill. Each
    /// step is skipped when its brush or pen is null.
    /// </summary>
    private void PlayPolygon (nint recordPointer) {
        System.Drawing.Drawing2D.GraphicsPath path = default (System.Drawing.Drawing2D.GraphicsPath);
        PolylineRecord record = default (PolylineRecord);
        record = (PolylineRecord)ReadRecord (recordPointer, record);
        System.Drawing.PointF[] points = ConvertPoints (record.Points);
        // Any exception from conversion or drawing is caught and dropped here, so it ends only
        // this record and does not reach the caller.
        try {
            if (GetDeviceContext ().IsPathOpen ()) {
                GetDeviceContext ().GetPath ().AddPolygon (points);
            } else {
                path = new System.Drawing.Drawing2D.GraphicsPath (GetDeviceContext ().GetFillMode ());
                path.AddPolygon (points);
                if (GetDeviceContext ().GetBrush () != null) {
                    GetRenderer ().FillPath (GetDeviceContext ().GetBrush (), path);
                }
                if (GetDeviceContext ().GetPen () != null) {
                    GetRenderer ().DrawPath (GetDeviceContext ().GetPen (), path);
                }
                // Only this branch disposes, because this path was created here; the open path
                // belongs to the device context and must stay alive.
                path.Dispose ();
            }
        }
        catch {
        }
    }
    /// <summary>
    /// Plays a polyline with the record's 32-bit points. Consecutive points are joined by straight
    /// segments, either added to the open path or stroked with the current pen.
    /// </summary>
    private void PlayPolyline (nint recordPointer) {
        PolylineRecord record = default (PolylineRecord);
        record = (PolylineRecord)ReadRecord (recordPointer, record);
        System.Drawing.PointF[] points = ConvertPoints (record.Points);
        if (GetDeviceContext ().IsPathOpen ()) {
            GetDeviceContext ().GetPath ().AddLines (points);
            return;
        }
        if (GetDeviceContext ().GetPen () != null) {
            GetRenderer ().DrawLines (GetDeviceContext ().GetPen (), points);
        }
    }
    /// <summary>
    /// Works like PlayPolyline, but it reads the PolyBezierRecord layout and converts with
    /// ConvertPathPoints, the same pair PlayPolyBezier16 uses.
    /// </summary>
    private void PlayPolyline16 (nint recordPointer) {
        PolyBezierRecord record = default (PolyBezierRecord);
        record = (PolyBezierRecord)ReadRecord (recordPointer, record);
        System.Drawing.PointF[] points = ConvertPathPoints (record.Points);
        if (GetDeviceContext ().IsPathOpen ()) {
            GetDeviceContext ().GetPath ().AddLines (points);
            return;
        }
        if (GetDeviceContext ().GetPen () != null) {
            GetRenderer ().DrawLines (GetDeviceContext ().GetPen (), points);
        }
    }
    /// <summary>
    /// A "To" record starts at the current position. PrependCurrentPosition puts that position in
    /// front, so 3 record points become 4, one full Bezier segment.
    /// </summary>
    private void PlayPolyBezierTo (nint recordPointer) {
        PolylineRecord record = default (PolylineRecord);
        record = (PolylineRecord)ReadRecord (recordPointer, record);
        System.Drawing.PointF[] points = ConvertPoints (record.Points);
        // The curve points are built before the native call below. That way the prepended point is
        // the position from before this record.
        System.Drawing.PointF[] curvePoints = PrependCurrentPosition (points);
        // The raw record points also go to GDI's PolyBezierTo on the HDC. That call moves the
        // HDC's current position to the last point, so the next "To" record starts there.
        GdiNative.PolyBezierTo (GetDeviceContext ().GetHdc (), record.Points, record.Count);
        if (GetDeviceContext ().IsPathOpen ()) {
            GetDeviceContext ().GetPath ().AddBeziers (curvePoints);
            return;
        }
        if (GetDeviceContext ().GetPen () != null) {
            GetRenderer ().DrawBeziers (GetDeviceContext ().GetPen (), curvePoints);
        }
    }
    /// <summary>
    /// 16-bit form of PlayPolyBezierTo. The path-format record points are converted with
    /// ToFixedPoints for the native call, while the drawn curve comes from ConvertPathPoints.
    /// </summary>
    private void PlayPolyBezierTo16 (nint recordPointer) {
        PolyBezierRecord record = default (PolyBezierRecord);
        record = (PolyBezierRecord)ReadRecord (recordPointer, record);
        System.Drawing.PointF[] points = ConvertPathPoints (record.Points);
        System.Drawing.PointF[] curvePoints = PrependCurrentPosition (points);
        FixedPoint[] nativePoints = ToFixedPoints (record.Points);
        GdiNative.PolyBezierTo (GetDeviceContext ().GetHdc (), nativePoints, record.Count);
        if (GetDeviceContext ().IsPathOpen ()) {
            GetDeviceContext ().GetPath ().AddBeziers (curvePoints);
            return;
        }
        if (GetDeviceContext ().GetPen () != null) {
            GetRenderer ().DrawBeziers (GetDeviceContext ().GetPen (), curvePoints);
        }
    }
    /// <summary>
    /// Joins the current position to each record point in turn. For example, 2 record points become
    /// 3 points and two segments, the first starting at the current position. PolylineTo on the HDC
    /// then moves the native current position to the last point.
    /// </summary>
    private void PlayPolylineTo (nint recordPointer) {
        PolylineRecord record = default (PolylineRecord);
        record = (PolylineRecord)ReadRecord (recordPointer, record);
        System.Drawing.PointF[] points = ConvertPoints (record.Points);
        System.Drawing.PointF[] linePoints = PrependCurrentPosition (points);
        GdiNative.PolylineTo (GetDeviceContext ().GetHdc (), record.Points, record.Count);
        if (GetDeviceContext ().IsPathOpen ()) {
            GetDeviceContext ().GetPath ().AddLines (linePoints);
            return;
        }
        if (GetDeviceContext ().GetPen () != null) {
            GetRenderer ().DrawLines (GetDeviceContext ().GetPen (), linePoints);
        }
    }
    /// <summary>
    /// 16-bit form of PlayPolylineTo. It reads the same PolyBezierRecord layout as PlayPolyline16
    /// and converts points for GDI with ToFixedPoints.
    /// </summary>
    private void PlayPolylineTo16 (nint recordPointer) {
        PolyBezierRecord record = default (PolyBezierRecord);
        record = (PolyBezierRecord)ReadRecord (recordPointer, record);
        System.Drawing.PointF[] points = ConvertPathPoints (record.Points);
        System.Drawing.PointF[] linePoints = PrependCurrentPosition (points);
        FixedPoint[] nativePoints = ToFixedPoints (record.Points);
        GdiNative.PolylineTo (GetDeviceContext ().GetHdc (), nativePoints, record.Count);
        if (GetDeviceContext ().IsPathOpen ()) {
            GetDeviceContext ().GetPath ().AddLines (linePoints);
            return;
        }
        if (GetDeviceContext ().GetPen () != null) {
            GetRenderer ().DrawLines (GetDeviceContext ().GetPen (), linePoints);
        }
    }
    /// <summary>
    /// Parses the record bytes in this order: bounds (read and discarded), polygon count, total
    /// point count, one count per polygon, then the points from ReadPoints. The points are
    /// transformed when transformPoints is set.
    /// </summary>
    private void PlayPolyPolygon16 (byte[] data, bool transformPoints) {
        if (data == null) {
            throw new System.ArgumentNullException (nameof (data));
        }
        int offset = 0;
        int intSize = EmfPlayerBase.IntSize;
        ReadRectangle (data, ref offset);
        int polygonCount = System.BitConverter.ToInt32 (data, offset);
        offset += intSize;
        int pointCount = System.BitConverter.ToInt32 (data, offset);
        offset += intSize;
        // Both counts must be non-negative, and the count array plus the points, each counted as
        // IntSize bytes, must fit in the bytes left. The products are widened to long so large
        // counts cannot overflow past the check.
        if (polygonCount < 0 || pointCount < 0 || (long)polygonCount * intSize + (long)pointCount * intSize > data.Length - offset) {
            return;
        }
        int[] polygonPointCounts = ReadInt32Array (data, polygonCount, ref offset);
        System.Drawing.Point[] devicePoints = ReadPoints (data, pointCount, ref offset, transformPoints);
        int start = 0;
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath (GetDeviceContext ().GetFillMode ());
        // Slices devicePoints into consecutive runs, one per polygon, with start moving forward by
        // each run's length.
        for (int polygon = 0; polygon < polygonCount; polygon++) {
            int count = polygonPointCounts [polygon];
            // This stops the loop on a bad count. For example, counts 3 and 4 with 6 points: the
            // first polygon takes points 0 to 2, the second asks for 4 with only 3 left, so only
            // the first polygon is kept.
            if (count < 0 || count > devicePoints.Length - start) {
                break;
            }
            System.Drawing.PointF[] points = new System.Drawing.PointF [count];
            int copied = 0;
            int end = start + count;
            for (int index = start; index < end; index++) {
                points [copied] = devicePoints [index];
                copied++;
            }
            start += copied;
            // Figures are added only when a pen is set. CloseFigure joins each polygon's last
            // point back to its first.
            if (GetDeviceContext ().GetPen () != null) {
                path.AddLines (points);
                path.CloseFigure ();
            }
        }
        if (GetDeviceContext ().IsPathOpen ()) {
            // connect is false, so each polygon stays its own figure in the context path rather
            // than being joined to the previous figure.
            GetDeviceContext ().GetPath ().AddPath (path, false);
            return;
        }
        if (GetDeviceContext ().GetPen () != null) {
            GetRenderer ().DrawPath (GetDeviceContext ().GetPen (), path);
            path.Dispose ();
        }
    }
    /// <summary>
    /// Converts the record's point with ToDeviceX and ToDeviceY and hands it to the renderer's
    /// MoveTo. No GdiNative call is made, unlike the "To" records.
    /// </summary>
    private void PlayMoveTo (nint recordPointer) {
        System.Type recordType = typeof (FloatPointRecord);
        FloatPointRecord record = (FloatPointRecord)ReadRecord (recordPointer, recordType);
        float x = ToDeviceX (record.Point.X);
        float y = ToDeviceY (record.Point.Y);
        GetRenderer ().MoveTo (x, y);
    }
    /// <summary>
    /// Maps the record bounds to device space. Rectangle.Truncate drops each fraction, so 10.7
    /// becomes 10, before the renderer fills the rectangle.
    /// </summary>
    private void PlayFillRect (nint recordPointer) {
        System.Type recordType = typeof (RectangleRecord);
        RectangleRecord record = (RectangleRecord)ReadRecord (recordPointer, recordType);
        System.Drawing.RectangleF bounds = ToDeviceRectangle (EmfRectangle2.ToRectangleF (record.Bounds));
        GetRenderer ().FillRectangle (System.Drawing.Rectangle.Truncate (bounds));
    }
    /// <summary>
    /// Draws the outline from the float bounds, then fills an integer rectangle. The fill casts
    /// left, top, width and height separately, each truncated toward zero: Left 2.6 and Width 5.5
    /// give 2 and 5.
    /// </summary>
    private void PlayRectangle (nint recordPointer) {
        System.Type recordType = typeof (RectangleRecord);
        RectangleRecord record = (RectangleRecord)ReadRecord (recordPointer, recordType);
        System.Drawing.RectangleF bounds = ToDeviceRectangle (EmfRectangle2.ToRectangleF (record.Bounds));
        GetRenderer ().DrawRectangle (bounds);
        GetRenderer ().FillRectangle (new System.Drawing.Rectangle ((int)bounds.Left, (int)bounds.Top, (int)bounds.Width, (int)bounds.Height));
    }
    /// <summary>
    /// Reads the bounds (discarded), the point count, the points, and then the point-type bytes
    /// that follow them. Together these build one GraphicsPath.
    /// </summary>
    private void PlayPolyDraw16 (byte[] data, bool transformPoints) {
        if (data == null) {
            throw new System.ArgumentNullException (nameof (data));
        }
        int offset = 0;
        int intSize = EmfPlayerBase.IntSize;
        ReadRectangle (data, ref offset);
        int pointCount = System.BitConverter.ToInt32 (data, offset);
        offset += intSize;
        // The count must be non-negative and its points must fit in the bytes left. The check
        // divides the remaining length rather than multiplying the count, so a huge count cannot
        // overflow.
        if (pointCount < 0 || pointCount > (data.Length - offset) / intSize) {
            return;
        }
        System.Drawing.Point[] points = ReadPoints (data, pointCount, ref offset, transformPoints);
        // The number of types is capped both by the points read and by the bytes left after them.
        int typeCount = System.Math.Min (points.Length, data.Length - offset);
        GetDeviceContext ().PrepareDraw ();
        byte[] types = new byte [typeCount];
        for (int index = offset; index < typeCount; index += intSize) {
            // Each GDI point type maps onto GDI+ flags. Start is the default, CLOSEFIGURE adds
            // CloseSubpath, LINETO adds Line, and BEZIERTO adds Bezier, so a BEZIERTO with
            // CLOSEFIGURE becomes Bezier with CloseSubpath.
            LanvoDex.Native.PT_POINT_TYPE pointType = (LanvoDex.Native.PT_POINT_TYPE)data [index];
            System.Drawing.Drawing2D.PathPointType type = System.Drawing.Drawing2D.PathPointType.Start;
            if ((pointType & LanvoDex.Native.PT_POINT_TYPE.PT_CLOSEFIGURE) != 0) {
                type |= System.Drawing.Drawing2D.PathPointType.CloseSubpath;
            }
            if ((pointType & LanvoDex.Native.PT_POINT_TYPE.PT_LINETO) != 0) {
                type |= System.Drawing.Drawing2D.PathPointType.Line;
            }
            if ((pointType & LanvoDex.Native.PT_POINT_TYPE.PT_BEZIERTO) != 0) {
                type |= System.Drawing.Drawing2D.PathPointType.Bezier;
            }
            types [index] = (byte)type;
        }
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath (points, types);
        // The constructor that takes points and types has no fill-mode argument, so the context's
        // fill mode is set afterwards.
        path.FillMode = GetDeviceContext ().GetFillMode ();
        if (GetDeviceContext ().IsPathOpen ()) {
            GetDeviceContext ().GetPath ().AddPath (path, false);
            return;
        }
        if (GetDeviceContext ().GetPen () != null) {
            GetRenderer ().DrawPath (GetDeviceContext ().GetPen (), path);
            path.Dispose ();
        }
    }
    /// <summary>
    /// Casts the record's value to AD_ANGLEDIRECTION and stores it on the device context, not the
    /// HDC.
    /// </summary>
    private void PlaySetArcDirection (nint recordPointer) {
        System.Type recordType = typeof (AngleDirectionRecord);
        AngleDirectionRecord record = (AngleDirectionRecord)ReadRecord (recordPointer, recordType);
        LanvoDex.Native.AD_ANGLEDIRECTION direction = (LanvoDex.Native.AD_ANGLEDIRECTION)record.Direction;
        GetDeviceContext ().SetArcDirection (direction);
    }
    /// <summary>
    /// Flatten turns the curves in the context path into line segments. The record is ignored when
    /// no path exists.
    /// </summary>
    private void PlayFlattenPath (nint recordPointer) {
        if (GetDeviceContext ().GetPath () != null) {
            GetDeviceContext ().GetPath ().Flatten ();
        }
    }
    /// <summary>
    /// Widen replaces the context path with the outline of the area the current pen would cover.
    /// Both a path and a pen are needed, and the record is otherwise ignored.
    /// </summary>
    private void PlayWidenPath (nint recordPointer) {
        if (GetDeviceContext ().GetPath () == null) {
            return;
        }
        if (GetDeviceContext ().GetPen () != null) {
            GetDeviceContext ().GetPath ().Widen (GetDeviceContext ().GetPen ());
        }
    }
    /// <summary>
    /// The region's rectangles follow the fixed header in data. length is the byte span, the
    /// rectangle count times four ints of IntSize, capped by the bytes present. Each pass steps
    /// rectangleSize bytes while ReadRectangle moves offset by one rectangle. With count 3, IntSize
    /// 4 and a 16-byte rectangle, that is 48 bytes and 3 passes. Each rectangle is mapped to device
    /// space and unioned into a region that starts empty.
    /// </summary>
    private void PlayPaintRegion (byte[] data, nint recordPointer) {
        if (data == null) {
            throw new System.ArgumentNullException (nameof (data));
        }
        System.Type recordType = typeof (PaintRegionRecord);
        PaintRegionRecord record = (PaintRegionRecord)ReadRecord (recordPointer, recordType);
        int headerSize = System.Runtime.InteropServices.Marshal.SizeOf (recordType);
        int rectangleCount = record.RegionData.Header.Count;
        int offset = headerSize;
        int length = System.Math.Min (rectangleCount * EmfPlayerBase.IntSize * 4, data.Length - offset);
        int rectangleSize = System.Runtime.InteropServices.Marshal.SizeOf (typeof (EmfRectangle2));
        System.Drawing.Region region = new System.Drawing.Region (System.Drawing.Rectangle.Empty);
        for (int position = 0; position < length; position += rectangleSize) {
            System.Drawing.RectangleF rectangle = EmfRectangle2.ToRectangleF (ReadRectangle (data, ref offset));
            rectangle = ToDeviceRectangle (rectangle);
            region.Union (rectangle);
        }
        int brushIndex = record.BrushIndex;
        // The brush comes from the metafile's object table at the record's index. The as-cast
        // yields null for a non-brush object, and then nothing is filled.
        object brushObject = GetDeviceContext ().GetMetafile ().GetObjects () [brushIndex];
        System.Drawing.Brush brush = brushObject as System.Drawing.Brush;
        if (brush != null) {
            GetRenderer ().FillRegion (brush, region);
        }
        region.Dispose ();
    }
    /// <summary>
    /// Builds the region the same way as PlayPaintRegion but fills it with the device context's
    /// current brush, not a brush index from the record.
    /// </summary>
    private void PlayFillRegion (byte[] data, nint recordPointer) {
        if (data == null) {
            throw new System.ArgumentNullException (nameof (data));
        }
        System.Type recordType = typeof (FillRegionRecord);
        FillRegionRecord record = (FillRegionRecord)ReadRecord (recordPointer, recordType);
        int headerSize = System.Runtime.InteropServices.Marshal.SizeOf (recordType);
        int rectangleCount = record.RegionData.Header.Count;
        int offset = headerSize;
        int length = System.Math.Min (rectangleCount * EmfPlayerBase.IntSize * 4, data.Length - offset);
        int rectangleSize = System.Runtime.InteropServices.Marshal.SizeOf (typeof (EmfRectangle2));
        System.Drawing.Region region = new System.Drawing.Region (System.Drawing.Rectangle.Empty);
        for (int position = 0; position < length; position += rectangleSize) {
            System.Drawing.RectangleF rectangle = EmfRectangle2.ToRectangleF (ReadRectangle (data, ref offset));
            rectangle = ToDeviceRectangle (rectangle);
            region.Union (rectangle);
        }
        if (GetDeviceContext ().GetBrush () != null) {
            GetRenderer ().FillRegion (GetDeviceContext ().GetBrush (), region);
        }
        region.Dispose ();
    }
    private void PlayExtSelectClipRegion (byte[] data, nint recordPointer) {
        if (data == null) {
            throw new System.ArgumentNullException (nameof (data));
        }
        System.Type recordType = typeof (CombineRegionRecord);
        CombineRegionRecord record = (CombineRegionRecord)ReadRecord (recordPointer, recordType);
        int headerSize = System.Runtime.InteropServices.Marshal.SizeOf (recordType);
        // A record with no region data returns without changing the clip.
        if (record.RegionDataSize <= 0) {
            return;
        }
        int rectangleCount = record.RegionData.Header.Count;
        int offset = headerSize;
        int length = System.Math.Min (rectangleCount * EmfPlayerBase.IntSize * 4, data.Length - offset);
        int rectangleSize = System.Runtime.InteropServices.Marshal.SizeOf (typeof (EmfRectangle2));
        System.Drawing.Region region = new System.Drawing.Region (System.Drawing.Rectangle.Empty);
        // Each rectangle is combined into the working region by the record's mode, without
        // ToDeviceRectangle, unlike the paint and fill records. RGN_COPY resets the working region
        // to empty.
        for (int position = 0; position < length; position += rectangleSize) {
            System.Drawing.RectangleF rectangle = EmfRectangle2.ToRectangleF (ReadRectangle (data, ref offset));
            switch ((LanvoDex.Native.COMBINE_RGN)record.Mode) {
                case LanvoDex.Native.COMBINE_RGN.RGN_AND:
                    region.Intersect (rectangle);
                    break;
                case LanvoDex.Native.COMBINE_RGN.RGN_OR:
                    region.Union (rectangle);
                    break;
                case LanvoDex.Native.COMBINE_RGN.RGN_XOR:
                    region.Xor (rectangle);
                    break;
                case LanvoDex.Native.COMBINE_RGN.RGN_DIFF:
                    region.Exclude (rectangle);
                    break;
                case LanvoDex.Native.COMBINE_RGN.RGN_COPY:
                    region = new System.Drawing.Region (System.Drawing.Rectangle.Empty);
                    break;
            }
        }
        LanvoDex.Native.COMBINE_RGN mode = (LanvoDex.Native.COMBINE_RGN)record.Mode;
        // RGN_COPY maps to the enum's default value. Every other mode is cast to CombineMode by
        // its numeric value.
        LanvoDex.Native.COMBINE_RGN clipMode = mode == LanvoDex.Native.COMBINE_RGN.RGN_COPY ? default (LanvoDex.Native.COMBINE_RGN) : mode;
        GetRenderer ().SetClip (region, (System.Drawing.Drawing2D.CombineMode)clipMode);
        region.Dispose ();
    }
    private void PlaySetBkMode (nint recordPointer) {
        System.Type recordType = typeof (ModeRecord);
        ModeRecord record = (ModeRecord)ReadRecord (recordPointer, recordType);
        // The mode goes straight to the HDC through GdiNative; no device-context state is updated,
        // unlike text alignment below.
        GdiNative.SetBkMode (GetDeviceContext ().GetHdc (), record.Mode);
    }
    private void PlaySetTextAlign (nint recordPointer) {
        System.Type recordType = typeof (ModeRecord);
        ModeRecord record = (ModeRecord)ReadRecord (recordPointer, recordType);
        LanvoDex.Native.TA_TEXT_ALIGN align = (LanvoDex.Native.TA_TEXT_ALIGN)record.Mode;
        GetDeviceContext ().SetTextAlign (align);
    }
    private void PlaySetTextColor (nint recordPointer) {
        System.Type recordType = typeof (ColorRecord);
        ColorRecord record = (ColorRecord)ReadRecord (recordPointer, recordType);
        // FromWin32 reads a COLORREF, which holds red in the low byte, so 0x000000FF gives red.
        System.Drawing.Color color = System.Drawing.ColorTranslator.FromWin32 (record.Color);
        GetDeviceContext ().SetTextColor (color);
    }
    private void PlaySetBkColor (nint recordPointer) {
        System.Type recordType = typeof (ColorRecord);
        ColorRecord record = (ColorRecord)ReadRecord (recordPointer, recordType);
        System.Drawing.Color color = System.Drawing.ColorTranslator.FromWin32 (record.Color);
        GetDeviceContext ().SetBackgroundColor (color);
    }
    private void PlaySetWorldTransform (nint recordPointer) {
        System.Type recordType = typeof (WorldTransformRecord);
        WorldTransformRecord record = (WorldTransformRecord)ReadRecord (recordPointer, recordType);
        // GDI's SetWorldTransform fails unless the DC is in advanced graphics mode, so that mode
        // is ensured first. CheckResult then acts on the returned success flag.
        EnsureAdvancedGraphicsMode ();
        bool succeeded = GdiNative.SetWorldTransform (GetDeviceContext ().GetHdc (), ref record.Transform);
        EmfPlayerBase.CheckResult (succeeded);
    }
}
