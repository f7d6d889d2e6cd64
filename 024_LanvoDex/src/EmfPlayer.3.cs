internal partial class EmfPlayer : MetafilePlayerBase {
    /// <summary>
    /// Handles a record that carries a source and a destination rectangle, and the branch depends
    /// on whether CurrentContext().adnp() is null. When it is null, a bitmap is built from the
    /// record's own DIB data and drawn. Otherwise the image that adnp() returns is drawn with the
    /// same rectangles, converted with float precision.
    /// </summary>
    private void RenderPageImage(System.IntPtr record) {
        System.Type type = typeof(PageRecord);
        PageRecord page = (PageRecord)ReadStructure(record, type);
        if (CurrentContext().adnp() == null) {
            // The DeviceSizeRecord sits two pfr-sized integers before offset aqsg from the record
            // start. For example, with aqsg 100 and pfr 4 it is read at record + 92.
            int offset = page.aqsg;
            offset -= (2 * MetafilePlayerBase.pfr);
            System.IntPtr sizeRecordPointer = new System.IntPtr((long)record + offset);
            type = typeof(DeviceSizeRecord);
            DeviceSizeRecord sizeRecord = (DeviceSizeRecord)ReadStructure(sizeRecordPointer, type);
            int bitmapOffset = page.aqsi;
            uint bitmapSize = page.aqsj;
            System.Drawing.Rectangle source = new System.Drawing.Rectangle(page.aqsb, page.aqsc, page.aqsk, page.aqsl);
            System.Drawing.Rectangle destination = new System.Drawing.Rectangle(page.aqrw, page.aqrx, page.aqry, page.aqrz);
            // Truncate drops fractions toward zero, so a device edge at 10.7 becomes 10. Both
            // rectangles are converted the same way, so source and destination stay consistent.
            destination = System.Drawing.Rectangle.Truncate(LogicalToDeviceRectangle(destination));
            source = System.Drawing.Rectangle.Truncate(LogicalToDeviceRectangle(source));
            // The bitmap offset and size from the page record locate the DIB bits relative to the
            // record pointer. The size record and aqsf are passed along with them.
            System.Drawing.Image image = CreateImageFromDib(bitmapOffset, bitmapSize, record, sizeRecordPointer, sizeRecord, page.aqsf);
            System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(image);
            // The vertical range goes to ResolveFont().ssw only when the destination has a
            // positive height and a non-zero top. Zero or negative heights, and a top of exactly
            // 0, skip this step.
            if (destination.Height > 0) {
                System.Drawing.Point location = destination.Location;
                if (location.Y != 0) {
                    VerticalRange range = new VerticalRange(location.Y, destination.Height);
                    ResolveFont().ssw(range);
                }
            }
            // The page unit comes from a Graphics created over the new image, so the drawing call
            // gets that image's unit rather than the context's.
            pgc().wve(image, (System.Drawing.RectangleF)destination, (System.Drawing.RectangleF)source, graphics.PageUnit);
            // Only the Graphics is disposed here; the image object is passed on as it stands.
            graphics.Dispose();
        }
        else {
            // Unlike the first branch, each edge is converted separately and kept as a float, with
            // no truncation, and the page unit comes from adnq().
            System.Drawing.RectangleF sourceRect = System.Drawing.RectangleF.Empty;
            sourceRect.X = LogicalToDeviceX(page.aqsb);
            sourceRect.Y = LogicalToDeviceY(page.aqsc);
            sourceRect.Width = LogicalToDeviceWidth(page.aqsk);
            sourceRect.Height = LogicalToDeviceHeight(page.aqsl);
            System.Drawing.RectangleF destinationRect = System.Drawing.RectangleF.Empty;
            destinationRect.X = LogicalToDeviceX(page.aqrw);
            destinationRect.Y = LogicalToDeviceY(page.aqrx);
            destinationRect.Width = LogicalToDeviceWidth(page.aqry);
            destinationRect.Height = LogicalToDeviceHeight(page.aqrz);
            pgc().wve((System.Drawing.Image)CurrentContext().adnp(), destinationRect, sourceRect, CurrentContext().adnq().PageUnit);
        }
    }
    /// <summary>
    /// Reads logical points from aqru and routes them one of two ways. When adns() is false they
    /// are drawn with pgc().wvk, but only if adnn() is non-null, so a null adnn() silently drops
    /// the record. When adns() is true they are appended as Bezier segments to the path from
    /// adno().
    /// </summary>
    private void AppendBezierCurve(System.IntPtr record) {
        BezierData data = default(BezierData);
        data = (BezierData)FillStructFromPointer(record, (System.ValueType)data);
        System.Drawing.PointF[] points = ToLogicalPointFs(data.aqru);
        if ((!CurrentContext().adns())) {
            if (CurrentContext().adnn() != null) {
                pgc().wvk(CurrentContext().adnn(), points);
            }
        }
        else {
            CurrentContext().adno().AddBeziers(points);
        }
    }
    /// <summary>
    /// Same routing as AppendBezierCurve, but the record is read as a PolygonRecord and its aqrr
    /// points go through ToDevicePointFs instead of the logical conversion.
    /// </summary>
    private void AppendBezierCurveF(System.IntPtr record) {
        PolygonRecord data = default(PolygonRecord);
        data = (PolygonRecord)FillStructFromPointer(record, (System.ValueType)data);
        System.Drawing.PointF[] points = ToDevicePointFs(data.aqrr);
        if ((!CurrentContext().adns())) {
            if (CurrentContext().adnn() != null) {
                pgc().wvk(CurrentContext().adnn(), points);
            }
        }
        else {
            CurrentContext().adno().AddBeziers(points);
        }
    }
    /// <summary>
    /// When adns() is true the polygon is appended to the adno() path. Otherwise a temporary path
    /// using the adny() fill mode is passed first with adnm(), then with adnn(), each only if
    /// non-null, and disposed afterwards.
    /// </summary>
    private void AppendPolygon(System.IntPtr record) {
        BezierData data;
        data = default(BezierData);
        data = (BezierData)FillStructFromPointer(record, (System.ValueType)data);
        System.Drawing.PointF[] points = ToLogicalPointFs(data.aqru);
        // Any exception raised while adding or passing the polygon is discarded, so playback
        // continues with the next record.
        try {
            if (CurrentContext().adns()) {
                CurrentContext().adno().AddPolygon(points);
            }
            else {
                System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath(CurrentContext().adny());
                path.AddPolygon(points);
                if (CurrentContext().adnm() != null) {
                    pgc().wve(CurrentContext().adnm(), path);
                }
                if (CurrentContext().adnn() != null) {
                    pgc().wve(CurrentContext().adnn(), path);
                }
                path.Dispose();
            }
        }
        catch {
        }
    }
    /// <summary>
    /// Same routing as AppendBezierCurve, except that the direct branch calls pgc().wve and the
    /// path branch uses AddLines, so points are joined by straight segments.
    /// </summary>
    private void AppendLines(System.IntPtr record) {
        BezierData data = default(BezierData);
        data = (BezierData)FillStructFromPointer(record, (System.ValueType)data);
        System.Drawing.PointF[] points = ToLogicalPointFs(data.aqru);
        if ((!CurrentContext().adns())) {
            if (CurrentContext().adnn() != null) {
                pgc().wve(CurrentContext().adnn(), points);
            }
        }
        else {
            CurrentContext().adno().AddLines(points);
        }
    }
    /// <summary>
    /// The PolygonRecord counterpart of AppendLines: aqrr points converted by ToDevicePointFs, then
    /// identical routing.
    /// </summary>
    private void AppendLinesF(System.IntPtr record) {
        PolygonRecord data = default(PolygonRecord);
        data = (PolygonRecord)FillStructFromPointer(record, (System.ValueType)data);
        System.Drawing.PointF[] points = ToDevicePointFs(data.aqrr);
        if ((!CurrentContext().adns())) {
            if (CurrentContext().adnn() != null) {
                pgc().wve(CurrentContext().adnn(), points);
            }
        }
        else {
            CurrentContext().adno().AddLines(points);
        }
    }
    /// <summary>
    /// The "to" form starts at the current point, so PrependCurrentPoint builds allPoints for the
    /// managed drawing or path. The native PolyBezierTo call on adni() gets only the record's own
    /// points and count.
    /// </summary>
    private void AppendBezierPolyTo(System.IntPtr record) {
        BezierData data = default(BezierData);
        data = (BezierData)FillStructFromPointer(record, (System.ValueType)data);
        System.Drawing.PointF[] points = ToLogicalPointFs(data.aqru);
        System.Drawing.PointF[] allPoints = PrependCurrentPoint(points);
        // The native call runs only when the declared count aqrt lies between 0 and the array
        // length. This keeps a count larger than the array from reaching native code.
        if (IsPointCountInRange(data.aqrt, data.aqru)) {
            GdiNative.PolyBezierTo(CurrentContext().adni(), data.aqru, data.aqrt);
        }
        if ((!CurrentContext().adns())) {
            if (CurrentContext().adnn() != null) {
                pgc().wvk(CurrentContext().adnn(), allPoints);
            }
        }
        else {
            CurrentContext().adno().AddBeziers(allPoints);
        }
    }
    /// <summary>
    /// Same sequence as AppendBezierPolyTo, except the native call gets aqrr converted by
    /// ToNativePoints. The count aqrq is checked against that converted array.
    /// </summary>
    private void AppendBezierPolyToF(System.IntPtr record) {
        PolygonRecord data = default(PolygonRecord);
        data = (PolygonRecord)FillStructFromPointer(record, (System.ValueType)data);
        System.Drawing.PointF[] points = ToDevicePointFs(data.aqrr);
        System.Drawing.PointF[] allPoints = PrependCurrentPoint(points);
        NativePoint[] nativePoints = ToNativePoints(data.aqrr);
        if (IsPointCountInRange(data.aqrq, nativePoints)) {
            GdiNative.PolyBezierTo(CurrentContext().adni(), nativePoints, data.aqrq);
        }
        if ((!CurrentContext().adns())) {
            if (CurrentContext().adnn() != null) {
                pgc().wvk(CurrentContext().adnn(), allPoints);
            }
        }
        else {
            CurrentContext().adno().AddBeziers(allPoints);
        }
    }
    /// <summary>
    /// Same sequence as AppendBezierPolyTo, but with PolylineTo natively and straight lines (wve or
    /// AddLines) on the managed side.
    /// </summary>
    private void AppendPolylineTo(System.IntPtr record) {
        BezierData data = default(BezierData);
        data = (BezierData)FillStructFromPointer(record, (System.ValueType)data);
        System.Drawing.PointF[] points = ToLogicalPointFs(data.aqru);
        System.Drawing.PointF[] allPoints = PrependCurrentPoint(points);
        if (IsPointCountInRange(data.aqrt, data.aqru)) {
            GdiNative.PolylineTo(CurrentContext().adni(), data.aqru, data.aqrt);
        }
        if ((!CurrentContext().adns())) {
            if (CurrentContext().adnn() != null) {
                pgc().wve(CurrentContext().adnn(), allPoints);
            }
        }
        else {
            CurrentContext().adno().AddLines(allPoints);
        }
    }
    /// <summary>
    /// The PolygonRecord form of AppendPolylineTo, with native points produced by ToNativePoints
    /// and the count aqrq checked against them.
    /// </summary>
    private void AppendPolylineToF(System.IntPtr record) {
        PolygonRecord data = default(PolygonRecord);
        data = (PolygonRecord)FillStructFromPointer(record, (System.ValueType)data);
        System.Drawing.PointF[] points = ToDevicePointFs(data.aqrr);
        System.Drawing.PointF[] allPoints = PrependCurrentPoint(points);
        NativePoint[] nativePoints = ToNativePoints(data.aqrr);
        if (IsPointCountInRange(data.aqrq, nativePoints)) {
            GdiNative.PolylineTo(CurrentContext().adni(), nativePoints, data.aqrq);
        }
        if ((!CurrentContext().adns())) {
            if (CurrentContext().adnn() != null) {
                pgc().wve(CurrentContext().adnn(), allPoints);
            }
        }
        else {
            CurrentContext().adno().AddLines(allPoints);
        }
    }
    /// <summary>
    /// Rejects null arrays and negative counts and accepts any count up to the length. For example,
    /// count 0 with 4 points passes, count 5 with 4 points fails.
    /// </summary>
    private static bool IsPointCountInRange(long count, System.Array points) {
        return points != null && count >= 0 && count <= points.Length;
    }
    /// <summary>
    /// Parses a byte layout of a bounding integer rectangle, a polygon count, a point count, one
    /// size per polygon, then the points. shortPoints selects the point encoding for
    /// ReadPointArray. Consecutive runs of points form closed figures in one path.
    /// </summary>
    private void ReadGraphicsPath(byte[] data, bool shortPoints) {
        if (data == null) {
            throw new System.ArgumentNullException("PT_BYTES");
        }
        int offset = 0;
        int intSize = pfr;
        // The returned rectangle is not used; the call only advances offset past the bounds.
        ReadIntRect(data, ref offset);
        int polygonCount = System.BitConverter.ToInt32(data, offset);
        offset += intSize;
        int pointCount = System.BitConverter.ToInt32(data, offset);
        offset += intSize;
        int[] polygonSizes = ReadIntArray(data, polygonCount, ref offset);
        System.Drawing.Point[] points = ReadPointArray(data, pointCount, ref offset, shortPoints);
        int start = 0;
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath(CurrentContext().adny());
        // Each polygon takes the next size points in order. For example, sizes [3, 4] take points
        // 0–2 and then 3–6. Sizes that add up to more than the points read make points[source]
        // throw IndexOutOfRangeException.
        for (int i = 0; i < polygonCount; i++) {
            int size = polygonSizes[i];
            System.Drawing.PointF[] polygon = new System.Drawing.PointF[size];
            int target = 0;
            int source = start;
            int end = start + size;
            while (source < end) {
                System.Drawing.PointF point = (System.Drawing.PointF)points[source];
                polygon[target] = point;
                target++;
                source++;
            }
            // Figures are added only when adnn() is non-null, so with a null adnn() the path stays
            // empty.
            if (CurrentContext().adnn() != null) {
                path.AddLines(polygon);
                path.CloseFigure();
            }
            start += target;
        }
        // Routing matches the other path records: direct drawing with adnn() then disposal, or
        // appending to adno() with connect set to false, so figures stay separate.
        if ((!CurrentContext().adns())) {
            if (CurrentContext().adnn() != null) {
                pgc().wve(CurrentContext().adnn(), path);
                path.Dispose();
            }
        }
        else {
            CurrentContext().adno().AddPath(path, false);
        }
    }
    /// <summary>
    /// Converts the aqsq point from logical to device coordinates axis by axis and passes the pair
    /// to pgc().wve.
    /// </summary>
    private void DrawTextPosition(System.IntPtr record) {
        System.Type type = typeof(PositionData);
        PositionData position = (PositionData)ReadStructure(record, type);
        float x = LogicalToDeviceX(position.aqsq.aqpm);
        float y = LogicalToDeviceY(position.aqsq.aqpn);
        pgc().wve(x, y);
    }
    private void DrawRectangle(System.IntPtr record) {
        System.Type type = typeof(RectangleData);
        RectangleData rectangleData = (RectangleData)ReadStructure(record, type);
        // GeometryConverter.aqqf turns the stored aqsr value into a rectangle, which is converted
        // to device space and truncated to integers before drawing.
        System.Drawing.RectangleF rectangle = LogicalToDeviceRectangle(GeometryConverter.aqqf(rectangleData.aqsr));
        pgc().wve(System.Drawing.Rectangle.Truncate(rectangle));
    }
    private void FillRectangle(System.IntPtr record) {
        System.Type type = typeof(RectangleData);
        RectangleData rectangleData = (RectangleData)ReadStructure(record, type);
        System.Drawing.RectangleF rectangle = LogicalToDeviceRectangle(GeometryConverter.aqqf(rectangleData.aqsr));
        // The float rectangle goes to pgc().wwh and an integer copy to pgc().wve. Each (int) cast
        // truncates on its own, so Left 1.6 and Width 2.6 become 1 and 2.
        pgc().wwh(rectangle);
        pgc().wve(new System.Drawing.Rectangle((int)rectangle.Left, (int)rectangle.Top, (int)rectangle.Width, (int)rectangle.Height));
    }
    /// <summary>
    /// Parses a bounding integer rectangle, a point count and the points, then per-point type
    /// bytes. The number of types is capped at the smaller of the point count and the bytes left
    /// after the points.
    /// </summary>
    private void ReadPathPoints(byte[] data, bool shortPoints) {
        if (data == null) {
            throw new System.ArgumentNullException("PT_BYTES");
        }
        int offset = 0;
        int intSize = pfr;
        ReadIntRect(data, ref offset);
        int pointCount = System.BitConverter.ToInt32(data, offset);
        offset += intSize;
        System.Drawing.Point[] points = ReadPointArray(data, pointCount, ref offset, shortPoints);
        int typeCount = System.Math.Min(points.Length, data.Length - offset);
        CurrentContext().adnr();
        byte[] types = new byte[typeCount];
        int index = offset;
        while ((index - offset) < typeCount) {
            // Each GDI point-type flag maps to its GDI+ counterpart on top of Start (0):
            // CLOSEFIGURE to CloseSubpath, LINETO to Line, BEZIERTO to Bezier. A byte with none of
            // these flags stays a subpath start.
            LanvoDex.Native.PT_POINT_TYPE pointType = (LanvoDex.Native.PT_POINT_TYPE)data[index];
            System.Drawing.Drawing2D.PathPointType pathType = System.Drawing.Drawing2D.PathPointType.Start;
            if ((((byte)(pointType & LanvoDex.Native.PT_POINT_TYPE.PT_CLOSEFIGURE)) > 0)) {
                pathType |= System.Drawing.Drawing2D.PathPointType.CloseSubpath;
            }
            if ((((byte)(pointType & LanvoDex.Native.PT_POINT_TYPE.PT_LINETO)) > 0)) {
                pathType |= System.Drawing.Drawing2D.PathPointType.Line;
            }
            if ((((byte)(pointType & LanvoDex.Native.PT_POINT_TYPE.PT_BEZIERTO)) > 0)) {
                pathType |= System.Drawing.Drawing2D.PathPointType.Bezier;
            }
            types[index - offset] = (byte)pathType;
            index += intSize;
        }
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath(points, types);
        // The fill mode from adny() is set after construction because this GraphicsPath
        // constructor takes points and types but no fill mode.
        path.FillMode = CurrentContext().adny();
        if ((!CurrentContext().adns())) {
            if (CurrentContext().adnn() != null) {
                pgc().wve(CurrentContext().adnn(), path);
                path.Dispose();
            }
        }
        else {
            CurrentContext().adno().AddPath(path, false);
        }
    }
    /// <summary>
    /// The stored aqss value is cast to AD_ANGLEDIRECTION and handed to the current context through
    /// adnk.
    /// </summary>
    private void SetAngleDirection(System.IntPtr record) {
        System.Type type = typeof(AngleData);
        AngleData angle = (AngleData)ReadStructure(record, type);
        LanvoDex.Native.AD_ANGLEDIRECTION direction = (LanvoDex.Native.AD_ANGLEDIRECTION)angle.aqss;
        CurrentContext().adnk(direction);
    }
    /// <summary>
    /// Ignores the record and flattens the adno() path in place, but only when that path exists.
    /// </summary>
    private void FlattenPath(System.IntPtr record) {
        if ((CurrentContext().adno() != null)) {
            CurrentContext().adno().Flatten();
        }
    }
    /// <summary>
    /// Widening needs both the adno() path and the pen from adnn(); if either is null the record
    /// has no effect.
    /// </summary>
    private void WidenPath(System.IntPtr record) {
        if ((CurrentContext().adno() != null) && (CurrentContext().adnn() != null)) {
            CurrentContext().adno().Widen(CurrentContext().adnn());
        }
    }
    /// <summary>
    /// Rectangle data starts right after the marshalled RegionData header. The byte budget is count
    /// × pfr × 4, capped by the bytes actually present; for example, 3 rectangles with pfr 4 give
    /// 48 bytes.
    /// </summary>
    private void FillRegion(byte[] data, System.IntPtr record) {
        if ((data == null)) {
            throw new System.ArgumentNullException(nameof(data));
        }
        System.Type type = typeof(RegionData);
        RegionData regionData = (RegionData)ReadStructure(record, type);
        int headerSize = System.Runtime.InteropServices.Marshal.SizeOf(type);
        int rectangleCount = regionData.aqsw.aqsx.aqta;
        int offset = headerSize;
        int length = System.Math.Min(((rectangleCount * pfr) * 4), (data.Length - offset));
        int rectangleSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(GeometryConverter));
        System.Drawing.Region region = new System.Drawing.Region(System.Drawing.Rectangle.Empty);
        int position = 0;
        // Each pass reads one integer rectangle, advancing offset, and converts it to device
        // space. It is unioned into a region that starts empty, and the loop steps by the
        // marshalled GeometryConverter size.
        while (position < length) {
            System.Drawing.RectangleF rectangle = (System.Drawing.RectangleF)GeometryConverter.aqqf(ReadIntRect(data, ref offset));
            rectangle = LogicalToDeviceRectangle(rectangle);
            region.Union(rectangle);
            position += rectangleSize;
        }
        int brushIndex = regionData.aqsv;
        // The brush is looked up by the record's index in adnh().allf(). The as-cast gives null
        // for an entry that is not a Brush, and then nothing is filled.
        System.Drawing.Brush brush = CurrentContext().adnh().allf()[brushIndex] as System.Drawing.Brush;
        if (brush != null) {
            pgc().wve(brush, region);
        }
        region.Dispose();
    }
    /// <summary>
    /// Builds a device-space region from the rectangle list exactly as FillRegion does, but reads
    /// the ClipData header. The result goes to pgc().wve with adnm() only when adnm() is non-null.
    /// </summary>
    private void ReadClipRegion(byte[] data, System.IntPtr record) {
        if ((data == null)) {
            throw new System.ArgumentNullException(nameof(data));
        }
        System.Type type = typeof(ClipData);
        ClipData clipData = (ClipData)ReadStructure(record, type);
        int headerSize = System.Runtime.InteropServices.Marshal.SizeOf(type);
        int rectangleCount = clipData.aqtf.aqsx.aqta;
        int offset = headerSize;
        int length = System.Math.Min(((rectangleCount * pfr) * 4), (data.Length - offset));
        int rectangleSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(GeometryConverter));
        System.Drawing.Region region = new System.Drawing.Region(System.Drawing.Rectangle.Empty);
        for (int position = 0; position < length; position += rectangleSize) {
            System.Drawing.RectangleF rectangle = (System.Drawing.RectangleF)GeometryConverter.aqqf(ReadIntRect(data, ref offset));
            rectangle = LogicalToDeviceRectangle(rectangle);
            region.Union(rectangle);
        }
        if (CurrentContext().adnm() != null) {
            pgc().wve(CurrentContext().adnm(), region);
        }
        // The region is disposed here whether or not it was passed on.
        region.Dispose();
    }
}
