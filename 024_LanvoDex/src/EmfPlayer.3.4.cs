/*
 * Replays enhanced-metafile drawing and state records onto a GDI+ canvas. Each handler reads its
 * record either as a structure from a native pointer or by parsing a byte array. It converts
 * logical coordinates to device coordinates, then either appends the geometry to the device
 * context's open path or draws it at once with the currently selected pen or brush. The "To"
 * variants also call native GDI on the context's HDC, so the current position held there moves
 * with each record. Region records build a GDI+ Region from their rectangle lists and then fill it
 * or use it as a clip. State records update either the device context object or the HDC directly.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.Native;

internal partial class EmfPlayer : ByteSizes {
    /// <summary>
    /// Plain Bezier records carry their own start point, so AddBeziers and DrawBeziers need 3n+1
    /// points. For example, 7 points give two cubic segments. While a path is open, the curve only
    /// goes into the path and nothing is drawn.
    /// </summary>
    private void PlayPolyBezier16(nint recordData) {
        PolyPointsRecord16 record = (PolyPointsRecord16)ReadRecord(recordData, default(PolyPointsRecord16));
        PointF[] points = LogicalToDevicePoints(record.Points);
        if (GetDeviceContext().IsPathOpen()) {
            GetDeviceContext().GetPath().AddBeziers(points);
            return;
        }
        if (GetDeviceContext().GetPen() != null) {
            GetCanvas().DrawBeziers(GetDeviceContext().GetPen(), points);
        }
    }

    /// <summary>
    /// Builds a closed figure using the context's fill mode. The brush fill runs before the pen
    /// stroke, so the outline ends up over the interior. Any exception inside the try is swallowed,
    /// so such a record draws nothing more and playback continues.
    /// </summary>
    private void PlayPolygon(nint recordData) {
        PolyBezierRecord record = (PolyBezierRecord)ReadRecord(recordData, default(PolyBezierRecord));
        PointF[] points = LogicalToDevicePoints(record.Points);
        try {
            if (GetDeviceContext().IsPathOpen()) {
                GetDeviceContext().GetPath().AddPolygon(points);
                return;
            }
            GraphicsPath path = new GraphicsPath(GetDeviceContext().GetFillMode());
            path.AddPolygon(points);
            if (GetDeviceContext().GetBrush() != null) {
                GetCanvas().Apply(GetDeviceContext().GetBrush(), path);
            }
            if (GetDeviceContext().GetPen() != null) {
                GetCanvas().Apply(GetDeviceContext().GetPen(), path);
            }
            path.Dispose();
        } catch {
        }
    }

    /// <summary>
    /// Open polylines are only stroked, never filled. Without a selected pen and with no open path,
    /// the record has no visible effect.
    /// </summary>
    private void PlayPolyline(nint recordData) {
        PolyBezierRecord record = (PolyBezierRecord)ReadRecord(recordData, default(PolyBezierRecord));
        PointF[] points = LogicalToDevicePoints(record.Points);
        if (GetDeviceContext().IsPathOpen()) {
            GetDeviceContext().GetPath().AddLines(points);
            return;
        }
        if (GetDeviceContext().GetPen() != null) {
            GetCanvas().Apply(GetDeviceContext().GetPen(), points);
        }
    }

    /// <summary>
    /// Same flow as PlayPolyline, but the record holds 16-bit points.
    /// </summary>
    private void PlayPolyline16(nint recordData) {
        PolyPointsRecord16 record = (PolyPointsRecord16)ReadRecord(recordData, default(PolyPointsRecord16));
        PointF[] points = LogicalToDevicePoints(record.Points);
        if (GetDeviceContext().IsPathOpen()) {
            GetDeviceContext().GetPath().AddLines(points);
            return;
        }
        if (GetDeviceContext().GetPen() != null) {
            GetCanvas().Apply(GetDeviceContext().GetPen(), points);
        }
    }

    /// <summary>
    /// The curve is rebuilt with the current position as its first point, so the record's 3n points
    /// become 3n+1. For example, 6 points give 7, which makes two segments. The native PolyBezierTo
    /// call keeps the HDC's current position in step for later "To" records.
    /// </summary>
    private void PlayPolyBezierTo(nint recordData) {
        PolyBezierRecord record = (PolyBezierRecord)ReadRecord(recordData, default(PolyBezierRecord));
        PointF[] points = LogicalToDevicePoints(record.Points);
        PointF[] curve = PrependCurrentPosition(points);
        GdiFunctions.PolyBezierTo(GetDeviceContext().GetHdc(), record.Points, record.Count);
        if (GetDeviceContext().IsPathOpen()) {
            GetDeviceContext().GetPath().AddBeziers(curve);
            return;
        }
        if (GetDeviceContext().GetPen() != null) {
            GetCanvas().DrawBeziers(GetDeviceContext().GetPen(), curve);
        }
    }

    /// <summary>
    /// 16-bit variant of PlayPolyBezierTo. The short points are widened to IntPoint before the
    /// native call, because that call takes 32-bit points.
    /// </summary>
    private void PlayPolyBezierTo16(nint recordData) {
        PolyPointsRecord16 record = (PolyPointsRecord16)ReadRecord(recordData, default(PolyPointsRecord16));
        PointF[] points = LogicalToDevicePoints(record.Points);
        PointF[] curve = PrependCurrentPosition(points);
        IntPoint[] intPoints = ToIntPoints(record.Points);
        GdiFunctions.PolyBezierTo(GetDeviceContext().GetHdc(), intPoints, record.Count);
        if (GetDeviceContext().IsPathOpen()) {
            GetDeviceContext().GetPath().AddBeziers(curve);
            return;
        }
        if (GetDeviceContext().GetPen() != null) {
            GetCanvas().DrawBeziers(GetDeviceContext().GetPen(), curve);
        }
    }

    /// <summary>
    /// As with PlayPolyBezierTo, the current position is prepended so the first line segment starts
    /// where the previous drawing ended. The native PolylineTo call then advances the HDC's current
    /// position to the last point.
    /// </summary>
    private void PlayPolylineTo(nint recordData) {
        PolyBezierRecord record = (PolyBezierRecord)ReadRecord(recordData, default(PolyBezierRecord));
        PointF[] points = LogicalToDevicePoints(record.Points);
        PointF[] lines = PrependCurrentPosition(points);
        GdiFunctions.PolylineTo(GetDeviceContext().GetHdc(), record.Points, record.Count);
        if (GetDeviceContext().IsPathOpen()) {
            GetDeviceContext().GetPath().AddLines(lines);
            return;
        }
        if (GetDeviceContext().GetPen() != null) {
            GetCanvas().Apply(GetDeviceContext().GetPen(), lines);
        }
    }

    /// <summary>
    /// 16-bit variant of PlayPolylineTo. The points are widened to IntPoint only for the native
    /// call, while the GDI+ side uses the converted PointF values.
    /// </summary>
    private void PlayPolylineTo16(nint recordData) {
        PolyPointsRecord16 record = (PolyPointsRecord16)ReadRecord(recordData, default(PolyPointsRecord16));
        PointF[] points = LogicalToDevicePoints(record.Points);
        PointF[] lines = PrependCurrentPosition(points);
        IntPoint[] intPoints = ToIntPoints(record.Points);
        GdiFunctions.PolylineTo(GetDeviceContext().GetHdc(), intPoints, record.Count);
        if (GetDeviceContext().IsPathOpen()) {
            GetDeviceContext().GetPath().AddLines(lines);
            return;
        }
        if (GetDeviceContext().GetPen() != null) {
            GetCanvas().Apply(GetDeviceContext().GetPen(), lines);
        }
    }

    /// <summary>
    /// Parses the record by hand from a byte array. The layout is a bounds rectangle, the polygon
    /// count, the total point count, one count per polygon, and then the points. Each count is
    /// checked before use, and a record that fails any check is skipped without drawing.
    /// </summary>
    private void PlayPolyPolygon(byte[] data, bool shortPoints) {
        if (data == null) {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 2));
        }
        int offset = 0;
        int intSize = ByteSizes.Int32Size;
        ReadRect(data, ref offset);
        int polygonCount = BitConverter.ToInt32(data, offset);
        offset += intSize;
        int pointCount = BitConverter.ToInt32(data, offset);
        offset += intSize;
        // The check divides the remaining bytes by the element size instead of multiplying the
        // count, so a huge count from the file cannot overflow the multiplication.
        if (polygonCount < 0 || polygonCount > (data.Length - offset) / intSize) {
            return;
        }
        int[] counts = ReadInt32Array(data, polygonCount, ref offset);
        // Short points are two 16-bit values, which is 4 bytes. Long points are two 32-bit values,
        // which is 8 bytes. For example, 5 short points need 20 bytes after the counts.
        int pointSize = shortPoints ? intSize : intSize * 2;
        if (pointCount < 0 || pointCount > (data.Length - offset) / pointSize) {
            return;
        }
        int total = 0;
        // The running total keeps the polygons within pointCount. With pointCount 7 and counts
        // [3,4], 3 fits in 7 and then 4 fits in the remaining 4. With counts [3,5], 5 is greater
        // than 4, so the record is skipped.
        for (int i = 0; i < polygonCount; i++) {
            if (counts[i] < 0 || counts[i] > pointCount - total) {
                return;
            }
            total += counts[i];
        }
        Point[] points = ReadPoints(data, pointCount, ref offset, shortPoints);
        int start = 0;
        GraphicsPath path = new GraphicsPath(GetDeviceContext().GetFillMode());
        // start walks through the shared point array. With counts [3,4], the first polygon takes
        // points 0 to 2 and the second takes points 3 to 6.
        for (int i = 0; i < polygonCount; i++) {
            int count = counts[i];
            PointF[] polygon = new PointF[count];
            int added = 0;
            for (int j = start; j < start + count; j++) {
                PointF point = points[j];
                polygon[added] = point;
                added++;
            }
            start += added;
            if (GetDeviceContext().GetPen() != null) {
                path.AddLines(polygon);
                path.CloseFigure();
            }
        }
        // The figures are appended with connect set to false, so each polygon stays a separate
        // closed figure inside the open path.
        if (GetDeviceContext().IsPathOpen()) {
            GetDeviceContext().GetPath().AddPath(path, false);
            return;
        }
        if (GetDeviceContext().GetPen() != null) {
            GetCanvas().Apply(GetDeviceContext().GetPen(), path);
            path.Dispose();
        }
    }

    /// <summary>
    /// Only the converted device coordinates are passed on to the canvas. The native HDC's current
    /// position is not changed here.
    /// </summary>
    private void PlayMoveToEx(nint recordData) {
        PointRecord record = (PointRecord)ReadRecord(recordData, typeof(PointRecord));
        float x = LogicalToDeviceX((float)record.Point.X);
        float y = LogicalToDeviceY((float)record.Point.Y);
        GetCanvas().Apply(x, y);
    }

    /// <summary>
    /// Rectangle.Truncate drops the fractional parts, so device bounds of 10.7 become 10.
    /// </summary>
    private void PlayFillRect(nint recordData) {
        RectRecord record = (RectRecord)ReadRecord(recordData, typeof(RectRecord));
        RectangleF bounds = LogicalToDeviceRect(RectangleCodec.ToRectangleF(record.Bounds));
        GetCanvas().Apply(Rectangle.Truncate(bounds));
    }

    /// <summary>
    /// The fill uses the float bounds, while the second call gets an integer rectangle. The int
    /// casts truncate toward zero, so a Left of 2.9 becomes 2 and a Width of 5.5 becomes 5.
    /// </summary>
    private void PlayRectangleWithFill(nint recordData) {
        RectRecord record = (RectRecord)ReadRecord(recordData, typeof(RectRecord));
        RectangleF bounds = LogicalToDeviceRect(RectangleCodec.ToRectangleF(record.Bounds));
        GetCanvas().FillRectangle(bounds);
        GetCanvas().Apply(new Rectangle((int)bounds.Left, (int)bounds.Top, (int)bounds.Width, (int)bounds.Height));
    }

    /// <summary>
    /// Reads a bounds rectangle, a point count, the points, and then one type byte per point. The
    /// type bytes are turned into GDI+ path point types so that GraphicsPath can build the figure
    /// in a single step.
    /// </summary>
    private void PlayPolyDraw(byte[] data, bool shortPoints) {
        if (data == null) {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 14));
        }
        int offset = 0;
        int step = ByteSizes.Int32Size;
        ReadRect(data, ref offset);
        int pointCount = BitConverter.ToInt32(data, offset);
        offset += step;
        int pointSize = shortPoints ? step : step * 2;
        if (pointCount < 0 || pointCount > (data.Length - offset) / pointSize) {
            return;
        }
        Point[] points = ReadPoints(data, pointCount, ref offset, shortPoints);
        // The type count is capped at the bytes left after the points, so a short record cannot
        // make the type array longer than the data behind it.
        int typeCount = Math.Min(points.Length, data.Length - offset);
        GetDeviceContext().PreparePath();
        byte[] types = new byte[typeCount];
        for (int index = offset; index < typeCount; index += step) {
            PT_POINT_TYPE pointType = (PT_POINT_TYPE)data[index];
            PathPointType pathType = PathPointType.Start;
            // PathPointType.Start is zero, so each flag found in the EMF type byte ORs its
            // matching GDI+ type onto that base.
            if ((pointType & PT_POINT_TYPE.PT_CLOSEFIGURE) != 0) {
                pathType |= PathPointType.CloseSubpath;
            }
            if ((pointType & PT_POINT_TYPE.PT_LINETO) != 0) {
                pathType |= PathPointType.Line;
            }
            if ((pointType & PT_POINT_TYPE.PT_BEZIERTO) != 0) {
                pathType |= PathPointType.Bezier;
            }
            types[index] = (byte)pathType;
        }
        GraphicsPath path = new GraphicsPath(points, types);
        // The fill mode is applied after construction, because the GraphicsPath(points, types)
        // constructor used here takes no fill mode.
        path.FillMode = GetDeviceContext().GetFillMode();
        if (GetDeviceContext().IsPathOpen()) {
            GetDeviceContext().GetPath().AddPath(path, false);
            return;
        }
        if (GetDeviceContext().GetPen() != null) {
            GetCanvas().Apply(GetDeviceContext().GetPen(), path);
            path.Dispose();
        }
    }

    /// <summary>
    /// The arc direction is only stored on the device context, so it affects later arc records
    /// played through that context.
    /// </summary>
    private void PlaySetArcDirection(nint recordData) {
        ArcDirectionRecord record = (ArcDirectionRecord)ReadRecord(recordData, typeof(ArcDirectionRecord));
        AD_ANGLEDIRECTION direction = (AD_ANGLEDIRECTION)record.Direction;
        GetDeviceContext().Set(direction);
    }

    /// <summary>
    /// Flatten replaces the curves in the open path with line segments. Without a path, the record
    /// does nothing.
    /// </summary>
    private void PlayFlattenPath(nint recordData) {
        if (GetDeviceContext().GetPath() != null) {
            GetDeviceContext().GetPath().Flatten();
        }
    }

    /// <summary>
    /// Widen turns the path into the outline that the current pen would stroke. This needs both a
    /// path and a pen, and the record is ignored if either is missing.
    /// </summary>
    private void PlayWidenPath(nint recordData) {
        if (GetDeviceContext().GetPath() != null && GetDeviceContext().GetPen() != null) {
            GetDeviceContext().GetPath().Widen(GetDeviceContext().GetPen());
        }
    }

    /// <summary>
    /// The rectangles start right after the marshalled record header. The byte budget is rectCount
    /// times 16, capped by the data that is actually present. For example, a rectCount of 3 gives
    /// 48 bytes, but only 40 if the array holds just 40 bytes past the header.
    /// </summary>
    private void PlayPaintRegion(byte[] data, nint recordData) {
        if (data == null) {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 0));
        }
        Type recordType = typeof(RegionRecord);
        RegionRecord record = (RegionRecord)ReadRecord(recordData, recordType);
        int headerSize = Marshal.SizeOf(recordType);
        int rectCount = record.RegionData.Header.RectCount;
        int offset = headerSize;
        int length = Math.Min(rectCount * ByteSizes.Int32Size * 4, data.Length - offset);
        int rectSize = Marshal.SizeOf(typeof(RectangleCodec));
        Region region = new Region(Rectangle.Empty);
        for (int position = 0; position < length; position += rectSize) {
            RectangleF rect = RectangleCodec.ToRectangleF(ReadRect(data, ref offset));
            rect = LogicalToDeviceRect(rect);
            region.Union(rect);
        }
        // The brush is looked up in the object table by the record's index. An index outside the
        // table, or an entry that is not a Brush, leaves the region unpainted, and the region is
        // disposed on every return path.
        int brushIndex = record.BrushIndex;
        var objects = GetDeviceContext().GetObjectTable().GetObjects();
        if (brushIndex < 0 || brushIndex >= objects.Length) {
            region.Dispose();
            return;
        }
        object brushObject = objects[brushIndex];
        Brush brush = brushObject as Brush;
        if (brush != null) {
            GetCanvas().Apply(brush, region);
        }
        region.Dispose();
    }

    /// <summary>
    /// Parses the region the same way as PlayPaintRegion, but it fills with the brush currently
    /// selected in the context and does not use an index taken from the record.
    /// </summary>
    private void PlayFillRegion(byte[] data, nint recordData) {
        if (data == null) {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 6));
        }
        Type recordType = typeof(RegionRecord16);
        RegionRecord16 record = (RegionRecord16)ReadRecord(recordData, recordType);
        int headerSize = Marshal.SizeOf(recordType);
        int rectCount = record.RegionData.Header.RectCount;
        int offset = headerSize;
        int length = Math.Min(rectCount * ByteSizes.Int32Size * 4, data.Length - offset);
        int rectSize = Marshal.SizeOf(typeof(RectangleCodec));
        Region region = new Region(Rectangle.Empty);
        for (int position = 0; position < length; position += rectSize) {
            RectangleF rect = RectangleCodec.ToRectangleF(ReadRect(data, ref offset));
            rect = LogicalToDeviceRect(rect);
            region.Union(rect);
        }
        if (GetDeviceContext().GetBrush() != null) {
            GetCanvas().Apply(GetDeviceContext().GetBrush(), region);
        }
        region.Dispose();
    }

    private void PlayExtSelectClipRegion(byte[] data, nint recordData) {
        if (data == null) {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 19));
        }
        Type recordType = typeof(ExtCreateRegionRecord);
        ExtCreateRegionRecord record = (ExtCreateRegionRecord)ReadRecord(recordData, recordType);
        int headerSize = Marshal.SizeOf(recordType);
        // A region data size of zero or less means there are no rectangles, and the clip is left
        // unchanged.
        if (record.RegionDataSize <= 0) {
            return;
        }
        int rectCount = record.RegionData.Header.RectCount;
        int offset = headerSize;
        int length = Math.Min(rectCount * ByteSizes.Int32Size * 4, data.Length - offset);
        int rectSize = Marshal.SizeOf(typeof(RectangleCodec));
        Region region = new Region(Rectangle.Empty);
        for (int position = 0; position < length; position += rectSize) {
            RectangleF rect = RectangleCodec.ToRectangleF(ReadRect(data, ref offset));
            switch ((COMBINE_RGN)record.Mode) {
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
                    region.Union(rect);
                    break;
            }
        }
        COMBINE_RGN mode = (COMBINE_RGN)record.Mode;
        // The Win32 combine values 1 to 4 (AND, OR, XOR, DIFF) match CombineMode's Intersect,
        // Union, Xor and Exclude, so a plain cast works for them. COPY is 5, which would cast to
        // Complement, so it is mapped to Replace explicitly.
        CombineMode combineMode = mode == COMBINE_RGN.RGN_COPY ? CombineMode.Replace : (CombineMode)(int)mode;
        GetCanvas().Apply(region, combineMode);
        region.Dispose();
    }

    /// <summary>
    /// The background mode is written straight to the HDC and is not stored on the device context.
    /// </summary>
    private void PlaySetBkMode(nint recordData) {
        SingleValueRecord record = (SingleValueRecord)ReadRecord(recordData, typeof(SingleValueRecord));
        GdiFunctions.SetBkMode(GetDeviceContext().GetHdc(), record.Value);
    }

    private void PlaySetTextAlign(nint recordData) {
        SingleValueRecord record = (SingleValueRecord)ReadRecord(recordData, typeof(SingleValueRecord));
        TA_TEXT_ALIGN alignment = (TA_TEXT_ALIGN)record.Value;
        GetDeviceContext().Set(alignment);
    }

    /// <summary>
    /// FromWin32 reads a COLORREF laid out as 0x00BBGGRR, so the value 0x000000FF gives red.
    /// </summary>
    private void PlaySetBkColor(nint recordData) {
        ColorRecord record = (ColorRecord)ReadRecord(recordData, typeof(ColorRecord));
        Color color = ColorTranslator.FromWin32(record.Color);
        GetDeviceContext().SetBackgroundColor(color);
    }

    private void PlaySetTextColor(nint recordData) {
        ColorRecord record = (ColorRecord)ReadRecord(recordData, typeof(ColorRecord));
        Color color = ColorTranslator.FromWin32(record.Color);
        GetDeviceContext().Set(color);
    }

    private void PlaySetWorldTransform(nint recordData) {
        TransformRecord record = (TransformRecord)ReadRecord(recordData, typeof(TransformRecord));
        // GDI rejects SetWorldTransform unless the HDC is in advanced graphics mode, so the mode
        // is ensured first. The call's boolean result is then passed to CheckResult.
        EnsureAdvancedGraphicsMode();
        bool succeeded = GdiFunctions.SetWorldTransform(GetDeviceContext().GetHdc(), ref record.Transform);
        ByteSizes.CheckResult(succeeded);
    }
}
