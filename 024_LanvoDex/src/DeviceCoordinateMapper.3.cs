/*
 * Replays individual metafile drawing records onto a drawing context. Each handler reads its
 * record from a pointer (ReadStructure or FillStructureFields) or from a byte array, and converts
 * logical coordinates to device space. It then either appends the geometry to the GraphicsPath
 * from GetSurface().aegn() when GetSurface().aegr() is true, or draws it through Context() using
 * the pen from aegm() and, for fills, aegl(). The "To" variants also call GdiNative on the handle
 * from aegh(), so the native current position moves in both branches. Region records union their
 * rectangles into one Region before it is painted.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Web;

internal partial class DeviceCoordinateMapper : MetafileRenderer2 {
    /// <summary>
    /// Takes one of two paths. If the surface already holds an image it draws that image directly;
    /// otherwise it decodes a bitmap from the bits that follow the record and draws that.
    /// </summary>
    private void DrawImageRecord(System.IntPtr recordPtr) {
        ImageRecord2 record = (ImageRecord2)ReadStructure(recordPtr, typeof(ImageRecord2));
        // When aego() is non-null, the record's pixel data is not decoded. Each of the eight
        // source and destination values is converted on its own axis, and the existing image is
        // drawn using the page unit of aegp().
        if (GetSurface().aego() != null) {
            System.Drawing.RectangleF sourceBounds = System.Drawing.RectangleF.Empty;
            sourceBounds.X = LogicalToDeviceX((float) record.arlf);
            sourceBounds.Y = LogicalToDeviceY((float) record.arlg);
            sourceBounds.Width = LogicalToDeviceWidth((float) record.arlo);
            sourceBounds.Height = LogicalToDeviceHeight((float) record.arlp);
            System.Drawing.RectangleF destinationBounds = System.Drawing.RectangleF.Empty;
            destinationBounds.X = LogicalToDeviceX((float) record.arla);
            destinationBounds.Y = LogicalToDeviceY((float) record.arlb);
            destinationBounds.Width = LogicalToDeviceWidth((float) record.arlc);
            destinationBounds.Height = LogicalToDeviceHeight((float) record.arld);
            Context().xol((System.Drawing.Image) GetSurface().aego(), destinationBounds, sourceBounds, GetSurface().aegp().PageUnit);
            return;
        }
        // record.arlk is treated as measured from two ints past recordPtr, so two IntSize are
        // taken off before the header is addressed from recordPtr itself. With IntSize 4, an
        // offset of 80 becomes 72.
        int headerOffset = record.arlk;
        headerOffset -= 2 * MetafileRenderer2.IntSize;
        System.IntPtr headerPtr = new System.IntPtr(recordPtr.ToInt64() + headerOffset);
        BitmapInfoHeader header = (BitmapInfoHeader)ReadStructure(headerPtr, typeof(BitmapInfoHeader));
        System.Drawing.Rectangle source = new System.Drawing.Rectangle(record.arlf, record.arlg, record.arlo, record.arlp);
        System.Drawing.Rectangle destination = new System.Drawing.Rectangle(record.arla, record.arlb, record.arlc, record.arld);
        // Truncate drops the fractional part of each converted value, so a destination of 10.7 by
        // 20.9 becomes 10 by 20.
        destination = System.Drawing.Rectangle.Truncate(LogicalToDeviceRectangle((System.Drawing.RectangleF) destination));
        source = System.Drawing.Rectangle.Truncate(LogicalToDeviceRectangle((System.Drawing.RectangleF) source));
        System.Drawing.Image image = CreateImageFromBits(record.arlm, record.arln, recordPtr, headerPtr, header, record.arlj);
        System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(image);
        // The span is passed to the brush state only when the destination has positive height and
        // does not start at Y 0. A destination at Y 50 with height 30 produces a VerticalSpan of
        // 50 and 30.
        if (destination.Height > 0 && destination.Location.Y != 0) {
            System.Drawing.Point location = destination.Location;
            VerticalSpan span = new VerticalSpan((System.Single) location.Y, (System.Single) destination.Height);
            GetBrushState().tly(span);
        }
        // The Graphics made from the decoded image is used only for its PageUnit and is disposed
        // right after the draw.
        Context().xol(image, (System.Drawing.RectangleF) destination, (System.Drawing.RectangleF) source, graphics.PageUnit);
        graphics.Dispose();
    }


    /// <summary>
    /// Converts the record's points with ToDevicePointFArray. It then adds them to the recording
    /// path when aegr() is true, or strokes them as Béziers with aegm() when that pen is set; with
    /// neither, nothing happens.
    /// </summary>
    private void DrawBeziersRecord(System.IntPtr recordPtr) {
        PointsRecord record = default(PointsRecord);
        record = (PointsRecord)FillStructureFields(recordPtr, record);
        System.Drawing.PointF[] points = ToDevicePointFArray(record.arky);
        if (GetSurface().aegr()) {
            GetSurface().aegn().AddBeziers(points);
            return;
        }
        if (GetSurface().aegm() != null) {
            Context().xon(GetSurface().aegm(), points);
        }
    }


    /// <summary>
    /// Same flow as DrawBeziersRecord, but the points come from PolygonRecord.arkv through
    /// ToPointFArray rather than ToDevicePointFArray.
    /// </summary>
    private void DrawBeziersWideRecord(System.IntPtr recordPtr) {
        PolygonRecord record = default(PolygonRecord);
        record = (PolygonRecord)FillStructureFields(recordPtr, record);
        System.Drawing.PointF[] points = ToPointFArray(record.arkv);
        if (GetSurface().aegr()) {
            GetSurface().aegn().AddBeziers(points);
            return;
        }
        if (GetSurface().aegm() != null) {
            Context().xon(GetSurface().aegm(), points);
        }
    }


    /// <summary>
    /// The whole body is wrapped in a catch that swallows any exception and returns, so a bad point
    /// list leaves the polygon undrawn instead of failing the replay.
    /// </summary>
    private void FillPolygonRecord(System.IntPtr recordPtr) {
        System.Drawing.Drawing2D.GraphicsPath path = null;
        PointsRecord record = default(PointsRecord);
        record = (PointsRecord)FillStructureFields(recordPtr, record);
        System.Drawing.PointF[] points = ToDevicePointFArray(record.arky);
        try {
            if (GetSurface().aegr()) {
                GetSurface().aegn().AddPolygon(points);
                return;
            }
            // The path takes its fill mode from aegx(), the same value used by the other path
            // builders in this class.
            path = new System.Drawing.Drawing2D.GraphicsPath(GetSurface().aegx());
            path.AddPolygon(points);
            // aegl() is used before aegm(), so the aegm() stroke lands on top of whatever the
            // aegl() call paints.
            if (GetSurface().aegl() != null) {
                Context().xol(GetSurface().aegl(), path);
            }
            if (GetSurface().aegm() != null) {
                Context().xol(GetSurface().aegm(), path);
            }
            path.Dispose();
        }
        catch {
            return;
        }
    }


    /// <summary>
    /// Polyline counterpart of DrawBeziersRecord: the points go into the recording path as lines,
    /// or are drawn through xoh with the aegm() pen.
    /// </summary>
    private void DrawLinesRecord(System.IntPtr recordPtr) {
        PointsRecord record = default(PointsRecord);
        record = (PointsRecord)FillStructureFields(recordPtr, record);
        System.Drawing.PointF[] points = ToDevicePointFArray(record.arky);
        if (GetSurface().aegr()) {
            GetSurface().aegn().AddLines(points);
            return;
        }
        if (GetSurface().aegm() != null) {
            Context().xoh(GetSurface().aegm(), points);
        }
    }


    /// <summary>
    /// Wide-point variant of DrawLinesRecord, reading PolygonRecord.arkv through ToPointFArray.
    /// </summary>
    private void DrawLinesWideRecord(System.IntPtr recordPtr) {
        PolygonRecord record = default(PolygonRecord);
        record = (PolygonRecord)FillStructureFields(recordPtr, record);
        System.Drawing.PointF[] points = ToPointFArray(record.arkv);
        if (GetSurface().aegr()) {
            GetSurface().aegn().AddLines(points);
            return;
        }
        if (GetSurface().aegm() != null) {
            Context().xoh(GetSurface().aegm(), points);
        }
    }


    /// <summary>
    /// The managed path or pen receives fullPoints, which has the current position prepended. The
    /// native PolyBezierTo receives the record's own point array and count.
    /// </summary>
    private void PolyBezierToRecord(System.IntPtr recordPtr) {
        PointsRecord record = default(PointsRecord);
        record = (PointsRecord)FillStructureFields(recordPtr, record);
        System.Drawing.PointF[] points = ToDevicePointFArray(record.arky);
        System.Drawing.PointF[] fullPoints = PrependCurrentPosition(points);
        // The native call comes before the aegr() branch, so it runs whether the points are
        // recorded into a path or drawn.
        GdiNative.PolyBezierTo(GetSurface().aegh(), record.arky, record.arkx);
        if (GetSurface().aegr()) {
            GetSurface().aegn().AddBeziers(fullPoints);
            return;
        }
        if (GetSurface().aegm() != null) {
            Context().xon(GetSurface().aegm(), fullPoints);
        }
    }


    /// <summary>
    /// Wide-point variant of PolyBezierToRecord. The same arkv points are converted twice: to
    /// PointF for the managed side and, through ToNativePointArray, for GdiNative.
    /// </summary>
    private void PolyBezierToWideRecord(System.IntPtr recordPtr) {
        PolygonRecord record = default(PolygonRecord);
        record = (PolygonRecord)FillStructureFields(recordPtr, record);
        System.Drawing.PointF[] points = ToPointFArray(record.arkv);
        System.Drawing.PointF[] fullPoints = PrependCurrentPosition(points);
        PointConverter[] nativePoints = ToNativePointArray(record.arkv);
        GdiNative.PolyBezierTo(GetSurface().aegh(), nativePoints, record.arku);
        if (GetSurface().aegr()) {
            GetSurface().aegn().AddBeziers(fullPoints);
            return;
        }
        if (GetSurface().aegm() != null) {
            Context().xon(GetSurface().aegm(), fullPoints);
        }
    }


    /// <summary>
    /// Line-segment counterpart of PolyBezierToRecord, using PolylineTo natively and AddLines or
    /// xoh on the managed side.
    /// </summary>
    private void PolylineToRecord(System.IntPtr recordPtr) {
        PointsRecord record = default(PointsRecord);
        record = (PointsRecord)FillStructureFields(recordPtr, record);
        System.Drawing.PointF[] points = ToDevicePointFArray(record.arky);
        System.Drawing.PointF[] fullPoints = PrependCurrentPosition(points);
        GdiNative.PolylineTo(GetSurface().aegh(), record.arky, record.arkx);
        if (GetSurface().aegr()) {
            GetSurface().aegn().AddLines(fullPoints);
            return;
        }
        if (GetSurface().aegm() != null) {
            Context().xoh(GetSurface().aegm(), fullPoints);
        }
    }


    /// <summary>
    /// Wide-point variant of PolylineToRecord, with the same double conversion as
    /// PolyBezierToWideRecord.
    /// </summary>
    private void PolylineToWideRecord(System.IntPtr recordPtr) {
        PolygonRecord record = default(PolygonRecord);
        record = (PolygonRecord)FillStructureFields(recordPtr, record);
        System.Drawing.PointF[] points = ToPointFArray(record.arkv);
        System.Drawing.PointF[] fullPoints = PrependCurrentPosition(points);
        PointConverter[] nativePoints = ToNativePointArray(record.arkv);
        GdiNative.PolylineTo(GetSurface().aegh(), nativePoints, record.arku);
        if (GetSurface().aegr()) {
            GetSurface().aegn().AddLines(fullPoints);
            return;
        }
        if (GetSurface().aegm() != null) {
            Context().xoh(GetSurface().aegm(), fullPoints);
        }
    }


    /// <summary>
    /// The data is read in this order: bounds, figure count, point count, one Int32 size per
    /// figure, then the points (short or full width per shortPoints). The points are then split
    /// into figures in that order.
    /// </summary>
    private void ReadPathRecord(byte[] data, bool shortPoints) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 14));
        }
        int offset = 0;
        int intSize = MetafileRenderer2.IntSize;
        // The bounds are read only to advance offset; the value is not used.
        ReadBounds(data, ref offset);
        int figureCount = System.BitConverter.ToInt32(data, offset);
        offset += intSize;
        int pointCount = System.BitConverter.ToInt32(data, offset);
        offset += intSize;
        int[] figureSizes = ReadInt32Array(data, figureCount, ref offset);
        System.Drawing.Point[] allPoints = ReadPointArray(data, pointCount, ref offset, shortPoints);
        int start = 0;
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath(GetSurface().aegx());
        // The loop stops at the first size that is negative or larger than the points left. With
        // sizes [3, 2] and 4 points, figure 0 takes points 0 to 2, start becomes 3, and figure 1
        // needs 2 but only 1 remains, so the loop ends.
        for (int figure = 0; figure < figureCount && figure < figureSizes.Length; figure++) {
            int size = figureSizes[figure];
            if (size < 0 || size > allPoints.Length - start) {
                break;
            }
            System.Drawing.PointF[] figurePoints = new System.Drawing.PointF[size];
            int copied = 0;
            for (int index = start; index < start + size; index++) {
                figurePoints[copied] = (System.Drawing.PointF) allPoints[index];
                copied++;
            }
            start += copied;
            // Figures are added to the path only when aegm() is set. Without it the path stays
            // empty, although it is still appended when aegr() is true.
            if (GetSurface().aegm() != null) {
                path.AddLines(figurePoints);
                path.CloseFigure();
            }
        }
        if (GetSurface().aegr()) {
            GetSurface().aegn().AddPath(path, false);
            return;
        }
        if (GetSurface().aegm() != null) {
            Context().xol(GetSurface().aegm(), path);
            path.Dispose();
        }
    }


    /// <summary>
    /// Converts the single point in arlu on each axis and hands the device coordinates to
    /// Context().xol.
    /// </summary>
    private void DrawPointRecord(System.IntPtr recordPtr) {
        OffsetRecord record = (OffsetRecord)ReadStructure(recordPtr, typeof(OffsetRecord));
        float x = LogicalToDeviceX((float) record.arlu.ariq);
        float y = LogicalToDeviceY((float) record.arlu.arir);
        Context().xol(x, y);
    }


    /// <summary>
    /// Converts the record's rectangle to device space and truncates it to whole units before
    /// drawing.
    /// </summary>
    private void DrawRectangleRecord(System.IntPtr recordPtr) {
        HeaderWrapper record = (HeaderWrapper)ReadStructure(recordPtr, typeof(HeaderWrapper));
        System.Drawing.RectangleF bounds = LogicalToDeviceRectangle(RectangleConverter.arjk(record.Header));
        Context().xol(System.Drawing.Rectangle.Truncate(bounds));
    }


    private void DrawFilledRectangleRecord(System.IntPtr recordPtr) {
        HeaderWrapper record = (HeaderWrapper)ReadStructure(recordPtr, typeof(HeaderWrapper));
        System.Drawing.RectangleF bounds = LogicalToDeviceRectangle(RectangleConverter.arjk(record.Header));
        // The rectangle is passed twice: as RectangleF to xoh, then rebuilt with int casts to xol.
        // The casts truncate toward zero, just like Rectangle.Truncate.
        Context().xoh(bounds);
        Context().xol(new System.Drawing.Rectangle((int) bounds.Left, (int) bounds.Top, (int) bounds.Width, (int) bounds.Height));
    }


    /// <summary>
    /// Reads bounds, a point count and the points, then one type byte per point. It rebuilds a
    /// GraphicsPath from those points and types.
    /// </summary>
    private void ReadPathPointTypesRecord(byte[] data, bool shortPoints) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 13));
        }
        int offset = 0;
        int intSize = MetafileRenderer2.IntSize;
        ReadBounds(data, ref offset);
        int pointCount = System.BitConverter.ToInt32(data, offset);
        offset += intSize;
        System.Drawing.Point[] points = ReadPointArray(data, pointCount, ref offset, shortPoints);
        // typeCount is capped by the bytes remaining after the points, so a short buffer yields
        // fewer type entries than points.
        int typeCount = System.Math.Min(points.Length, data.Length - offset);
        GetSurface().aegq();
        byte[] types = new byte[typeCount];
        for (int index = offset; index < typeCount; index += intSize) {
            LanvoDex.Native.PT_POINT_TYPE pointType = (LanvoDex.Native.PT_POINT_TYPE) data[index];
            // Start is zero in PathPointType, so a type byte with none of the low three bits set
            // stays Start. Bit 1 adds CloseSubpath, bit 2 adds Line and bit 4 adds Bezier; a byte
            // of 6 therefore gives Line or Bezier, which equals Bezier.
            System.Drawing.Drawing2D.PathPointType pathType = System.Drawing.Drawing2D.PathPointType.Start;
            if (((byte) pointType & 1) != 0) {
                pathType |= System.Drawing.Drawing2D.PathPointType.CloseSubpath;
            }
            if (((byte) pointType & 2) != 0) {
                pathType |= System.Drawing.Drawing2D.PathPointType.Line;
            }
            if (((byte) pointType & 4) != 0) {
                pathType |= System.Drawing.Drawing2D.PathPointType.Bezier;
            }
            types[index] = (byte) pathType;
        }
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath(points, types);
        // The fill mode is set after construction because this GraphicsPath constructor takes
        // points and types rather than a FillMode.
        path.FillMode = GetSurface().aegx();
        if (GetSurface().aegr()) {
            GetSurface().aegn().AddPath(path, false);
            return;
        }
        if (GetSurface().aegm() != null) {
            Context().xol(GetSurface().aegm(), path);
            path.Dispose();
        }
    }


    /// <summary>
    /// Casts arlw to AD_ANGLEDIRECTION without a range check, so any integer in the record reaches
    /// aegj unchanged.
    /// </summary>
    private void SetAngleDirectionRecord(System.IntPtr recordPtr) {
        AngleDirectionRecord record = (AngleDirectionRecord)ReadStructure(recordPtr, typeof(AngleDirectionRecord));
        LanvoDex.Native.AD_ANGLEDIRECTION direction = (LanvoDex.Native.AD_ANGLEDIRECTION) record.arlw;
        GetSurface().aegj(direction);
    }


    /// <summary>
    /// Flattening happens only if a path exists; the record has no payload that is read.
    /// </summary>
    private void FlattenPathRecord(System.IntPtr recordPtr) {
        if (GetSurface().aegn() != null) {
            GetSurface().aegn().Flatten();
        }
    }


    /// <summary>
    /// Widening needs both the path and the aegm() pen; if either is missing, the record is
    /// ignored.
    /// </summary>
    private void WidenPathRecord(System.IntPtr recordPtr) {
        if (GetSurface().aegn() == null) {
            return;
        }
        if (GetSurface().aegm() != null) {
            GetSurface().aegn().Widen(GetSurface().aegm());
        }
    }


    /// <summary>
    /// The record's rectangle data starts right after the marshalled Block header. Each rectangle
    /// is four ints, converted to device space and unioned into a region that starts empty.
    /// </summary>
    private void FillRegionRecord(byte[] data, System.IntPtr recordPtr) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }
        Type blockType = typeof(Block);
        Block block = (Block)ReadStructure(recordPtr, blockType);
        int headerSize = System.Runtime.InteropServices.Marshal.SizeOf(blockType);
        int rectangleCount = block.arma.armb.arme;
        int offset = headerSize;
        // The byte count is the smaller of what the header claims and what the buffer holds. With
        // 3 rectangles and IntSize 4 that is 48 bytes, but if only 40 bytes follow the header, 40
        // is used.
        int dataLength = System.Math.Min(rectangleCount * MetafileRenderer2.IntSize * 4, data.Length - offset);
        int rectangleSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(RectangleConverter));
        System.Drawing.Region region = new System.Drawing.Region(System.Drawing.Rectangle.Empty);
        // position only counts bytes; ReadBounds advances offset itself. With zero rectangles the
        // loop never runs and the region stays empty.
        for (int position = 0; position < dataLength; position += rectangleSize) {
            System.Drawing.RectangleF bounds = RectangleConverter.arjk(ReadBounds(data, ref offset));
            bounds = LogicalToDeviceRectangle(bounds);
            region.Union(bounds);
        }
        int brushIndex = block.arlz;
        // arlz indexes the object table from aegg().amel(). If that entry is not a Brush, the
        // region is built but nothing is filled.
        object brushObject = GetSurface().aegg().amel()[brushIndex];
        System.Drawing.Brush brush = brushObject as System.Drawing.Brush;
        if (brush != null) {
            Context().xol(brush, region);
        }
        region.Dispose();
    }


    /// <summary>
    /// Builds the region exactly as FillRegionRecord does, but reads a ClipRegionData header and
    /// paints with aegl() instead of a brush from the object table.
    /// </summary>
    private void SetClipRegionRecord(byte[] data, System.IntPtr recordPtr) {
        if (data == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
        Type clipType = typeof(ClipRegionData);
        ClipRegionData clipData = (ClipRegionData)ReadStructure(recordPtr, clipType);
        int headerSize = System.Runtime.InteropServices.Marshal.SizeOf(clipType);
        int rectangleCount = clipData.armj.armb.arme;
        int offset = headerSize;
        int dataLength = System.Math.Min(rectangleCount * MetafileRenderer2.IntSize * 4, data.Length - offset);
        int rectangleSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(RectangleConverter));
        System.Drawing.Region region = new System.Drawing.Region(System.Drawing.Rectangle.Empty);
        for (int position = 0; position < dataLength; position += rectangleSize) {
            System.Drawing.RectangleF bounds = RectangleConverter.arjk(ReadBounds(data, ref offset));
            bounds = LogicalToDeviceRectangle(bounds);
            region.Union(bounds);
        }
        // When aegl() is null the region is only built and disposed, so the record has no visible
        // effect.
        if (GetSurface().aegl() != null) {
            Context().xol(GetSurface().aegl(), region);
        }
        region.Dispose();
    }
}
