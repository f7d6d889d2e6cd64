/*
 * Replays individual metafile drawing records onto a rendering target. Each handler reads a
 * fixed-layout structure from a native record pointer, or walks a byte array with a running
 * offset. It converts the coordinates with the class's logical and device helpers. It then either
 * appends the geometry to the surface's current path, when a path is being recorded, or draws it
 * with the surface's current pen or brush. Pen, brush, fill mode, path, device context and object
 * table all live on the shared surface, so these handlers depend on earlier records having set
 * that state. The "To" variants also forward their points to the native device context before
 * drawing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using LanvoDex.Native;

internal partial class MetafileRenderer : EmfRenderBase
{
    // Methods
    private void PlayBitmapRecord(System.IntPtr record)
    {
        System.Drawing.Rectangle rectangle;
        System.Drawing.Image image;
        System.Drawing.Rectangle rectangle2;
        System.Type type1;
        System.Drawing.Graphics graphics;
        EmfImageRecord TxBITMAPINFO;
        System.Drawing.Point point;
        System.Drawing.RectangleF ef;
        System.IntPtr ptr;
        BitmapHeader2 BITMAPINFO;
        int num;
        uint num2;
        Span BLENDFUNCTION;
        type1 = typeof(EmfImageRecord);
        // The record is marshaled into an EmfImageRecord whose source and destination fields drive
        // both branches below.
        TxBITMAPINFO = (EmfImageRecord) ReadStructure(record, type1);
        // When the surface already holds a buffer image, that buffer is drawn instead of decoding
        // the record's bitmap. X and Y go through the width and height device conversions, while
        // sizes go through the logical ones. The early return skips the whole decode path.
        if (Surface().BufferImage() != null)
        {
            ef = System.Drawing.RectangleF.Empty;
            ef.X = ConvertWidthToDevice((float) TxBITMAPINFO.SourceX);
            ef.Y = ConvertHeightToDevice((float) TxBITMAPINFO.SourceY);
            ef.Width = ToLogicalWidth((float) TxBITMAPINFO.SourceWidth);
            ef.Height = ToLogicalHeight((float) TxBITMAPINFO.SourceHeight);
            System.Drawing.RectangleF ef2 = System.Drawing.RectangleF.Empty;
            ef2.X = ConvertWidthToDevice((float) TxBITMAPINFO.DestX);
            ef2.Y = ConvertHeightToDevice((float) TxBITMAPINFO.DestY);
            ef2.Width = ToLogicalWidth((float) TxBITMAPINFO.DestWidth);
            ef2.Height = ToLogicalHeight((float) TxBITMAPINFO.DestHeight);
            // The source rectangle comes from the buffer, the destination from the record, and the
            // page unit from the buffer's graphics.
            Target().Render((System.Drawing.Image) Surface().BufferImage(), ef2, ef, Surface().BufferGraphics().PageUnit);
            return;
        }
        // The header position is BitmapInfoOffset less two int sizes, measured from the record
        // pointer. For example, an offset of 76 with 4-byte ints reads the header 68 bytes past
        // the record start.
        num = TxBITMAPINFO.BitmapInfoOffset - EmfRenderBase.IntSize * 2;
        ptr = new System.IntPtr(record.ToInt64() + (long) num);
        type1 = typeof(BitmapHeader2);
        BITMAPINFO = (BitmapHeader2) ReadStructure(ptr, type1);
        num2 = TxBITMAPINFO.Operation;
        rectangle = new System.Drawing.Rectangle(TxBITMAPINFO.SourceX, TxBITMAPINFO.SourceY, TxBITMAPINFO.SourceWidth, TxBITMAPINFO.SourceHeight);
        rectangle2 = new System.Drawing.Rectangle(TxBITMAPINFO.DestX, TxBITMAPINFO.DestY, TxBITMAPINFO.DestWidth, TxBITMAPINFO.DestHeight);
        // Both rectangles are built in record coordinates, mapped through ToDeviceRectangle, then
        // truncated, so fractional device values drop toward zero.
        rectangle2 = System.Drawing.Rectangle.Truncate(ToDeviceRectangle(rectangle2));
        rectangle = System.Drawing.Rectangle.Truncate(ToDeviceRectangle(rectangle));
        // Decoding uses the usage and operation fields, the header read above, and BitsOffset
        // relative to the record.
        image = CreateImageFromBuffer(TxBITMAPINFO.Usage, num2, record, ptr, BITMAPINFO, TxBITMAPINFO.BitsOffset);
        // This Graphics is only used to supply PageUnit to Render and is disposed straight after
        // drawing.
        graphics = System.Drawing.Graphics.FromImage(image);
        point = rectangle2.Location;
        // A Span of destination top and height is added to BrushTable only for a positive height
        // and a non-zero top. For example, a destination at y=120 with height 40 adds Span(120,
        // 40), while one at y=0 adds nothing.
        if (rectangle2.Height > 0 && point.Y != 0)
        {
            BLENDFUNCTION = new Span((float) point.Y, (float) rectangle2.Height);
            BrushTable().Add(BLENDFUNCTION);
        }
        Target().Render(image, (System.Drawing.RectangleF) rectangle2, (System.Drawing.RectangleF) rectangle, graphics.PageUnit);
        graphics.Dispose();
    }

    private void PlayPolyBezier(System.IntPtr record)
    {
        EmfPointsRecord Draw_POLYBEZIER_D;
        System.Drawing.PointF[] tfArray;
        // Points are read as an EmfPointsRecord and converted to logical PointF values before use.
        Draw_POLYBEZIER_D = (EmfPointsRecord) ReadStructureFields(record, default(EmfPointsRecord));
        tfArray = ToLogicalPointFs(Draw_POLYBEZIER_D.Points);
        // In path mode the curve only extends the surface path and nothing is drawn. Otherwise it
        // is stroked only when a pen is selected. GraphicsPath.AddBeziers expects one start point
        // plus three points per segment.
        if (Surface().InPath())
        {
            Surface().Path().AddBeziers(tfArray);
            return;
        }
        if (Surface().Pen() != null)
        {
            Target().RenderBeziers(Surface().Pen(), tfArray);
        }
    }

    private void PlayPolyBezierF(System.IntPtr record)
    {
        PixelBlock POINTF;
        System.Drawing.PointF[] tfArray;
        // Same flow as PlayPolyBezier, but the points come from a PixelBlock's Entries and are
        // converted with ToLogicalPointFArray.
        POINTF = (PixelBlock) ReadStructureFields(record, default(PixelBlock));
        tfArray = ToLogicalPointFArray(POINTF.Entries);
        if (Surface().InPath())
        {
            Surface().Path().AddBeziers(tfArray);
            return;
        }
        if (Surface().Pen() != null)
        {
            Target().RenderBeziers(Surface().Pen(), tfArray);
        }
    }

    private void PlayPolygon2(System.IntPtr record)
    {
        System.Drawing.Drawing2D.GraphicsPath path;
        EmfPointsRecord Draw_POLYPOLYGON_D;
        Draw_POLYPOLYGON_D = (EmfPointsRecord) ReadStructureFields(record, default(EmfPointsRecord));
        System.Drawing.PointF[] tfArray = ToLogicalPointFs(Draw_POLYPOLYGON_D.Points);
        // Any exception while building or drawing the polygon is caught, and the record then draws
        // nothing.
        try
        {
            if (Surface().InPath())
            {
                Surface().Path().AddPolygon(tfArray);
            }
            else
            {
                // The temporary path takes the surface fill mode, so self-intersecting polygons
                // fill by the current rule.
                path = new System.Drawing.Drawing2D.GraphicsPath(Surface().FillMode());
                path.AddPolygon(tfArray);
                // The brush fill is rendered before the pen outline, so the outline stays on top
                // of the fill.
                if (Surface().Brush() != null)
                {
                    Target().Render(Surface().Brush(), path);
                }
                if (Surface().Pen() != null)
                {
                    Target().Render(Surface().Pen(), path);
                }
                path.Dispose();
            }
        }
        catch
        {
        }
    }

    private void PlayPolyline(System.IntPtr record)
    {
        EmfPointsRecord Draw_POLYPOLYGON_D;
        Draw_POLYPOLYGON_D = (EmfPointsRecord) ReadStructureFields(record, default(EmfPointsRecord));
        System.Drawing.PointF[] tfArray = ToLogicalPointFs(Draw_POLYPOLYGON_D.Points);
        // In path mode the points become connected line segments in the surface path. Otherwise
        // they are stroked as a polyline when a pen exists.
        if (Surface().InPath())
        {
            Surface().Path().AddLines(tfArray);
            return;
        }
        if (Surface().Pen() != null)
        {
            Target().Render(Surface().Pen(), tfArray);
        }
    }

    private void PlayPolylineF(System.IntPtr record)
    {
        PixelBlock POINTF;
        System.Drawing.PointF[] tfArray;
        // Same as PlayPolyline, with points read from a PixelBlock.
        POINTF = (PixelBlock) ReadStructureFields(record, default(PixelBlock));
        tfArray = ToLogicalPointFArray(POINTF.Entries);
        if (Surface().InPath())
        {
            Surface().Path().AddLines(tfArray);
            return;
        }
        if (Surface().Pen() != null)
        {
            Target().Render(Surface().Pen(), tfArray);
        }
    }

    private void PlayPolyBezierTo(System.IntPtr record)
    {
        EmfPointsRecord Draw_POLYPOLYGON_D;
        System.Drawing.PointF[] tfArray;
        System.Drawing.PointF[] tfArray2;
        Draw_POLYPOLYGON_D = (EmfPointsRecord) ReadStructureFields(record, default(EmfPointsRecord));
        tfArray = ToLogicalPointFs(Draw_POLYPOLYGON_D.Points);
        // What gets drawn or added is the array returned by PrependOriginPoint rather than the
        // converted record points alone.
        tfArray2 = PrependOriginPoint(tfArray);
        // The unconverted record points and their count go to the native PolyBezierTo on the
        // surface's device context. This happens before, and regardless of, the path or pen branch
        // below.
        GdiNative.PolyBezierTo(Surface().Hdc(), Draw_POLYPOLYGON_D.Points, Draw_POLYPOLYGON_D.Count);
        if (Surface().InPath())
        {
            Surface().Path().AddBeziers(tfArray2);
            return;
        }
        if (Surface().Pen() != null)
        {
            Target().RenderBeziers(Surface().Pen(), tfArray2);
        }
    }

    private void PlayPolyBezierToF(System.IntPtr record)
    {
        System.Drawing.PointF[] tfArray;
        System.Drawing.PointF[] tfArray2;
        DevicePoint[] M_ZPOINTF;
        PixelBlock POINTF;
        POINTF = (PixelBlock) ReadStructureFields(record, default(PixelBlock));
        tfArray = ToLogicalPointFArray(POINTF.Entries);
        tfArray2 = PrependOriginPoint(tfArray);
        // The native call needs DevicePoint values, so the same entries are converted a second
        // time with ToDevicePoints.
        M_ZPOINTF = ToDevicePoints(POINTF.Entries);
        GdiNative.PolyBezierTo(Surface().Hdc(), M_ZPOINTF, POINTF.Count);
        if (Surface().InPath())
        {
            Surface().Path().AddBeziers(tfArray2);
            return;
        }
        if (Surface().Pen() != null)
        {
            Target().RenderBeziers(Surface().Pen(), tfArray2);
        }
    }

    private void PlayPolylineTo(System.IntPtr record)
    {
        System.Drawing.PointF[] tfArray;
        System.Drawing.PointF[] tfArray2;
        EmfPointsRecord Draw_POLYPOLYGON_D;
        Draw_POLYPOLYGON_D = (EmfPointsRecord) ReadStructureFields(record, default(EmfPointsRecord));
        tfArray = ToLogicalPointFs(Draw_POLYPOLYGON_D.Points);
        tfArray2 = PrependOriginPoint(tfArray);
        // As in PlayPolyBezierTo, the raw record points reach native PolylineTo first, and the
        // drawn array comes from PrependOriginPoint.
        GdiNative.PolylineTo(Surface().Hdc(), Draw_POLYPOLYGON_D.Points, Draw_POLYPOLYGON_D.Count);
        if (Surface().InPath())
        {
            Surface().Path().AddLines(tfArray2);
            return;
        }
        if (Surface().Pen() != null)
        {
            Target().Render(Surface().Pen(), tfArray2);
        }
    }

    private void PlayPolylineToF(System.IntPtr record)
    {
        DevicePoint[] M_ZPOINTF;
        System.Drawing.PointF[] tfArray;
        System.Drawing.PointF[] tfArray2;
        PixelBlock POINTF;
        POINTF = (PixelBlock) ReadStructureFields(record, default(PixelBlock));
        tfArray = ToLogicalPointFArray(POINTF.Entries);
        tfArray2 = PrependOriginPoint(tfArray);
        // The entries are converted to DevicePoint for the native call, separately from the PointF
        // array used for drawing.
        M_ZPOINTF = ToDevicePoints(POINTF.Entries);
        GdiNative.PolylineTo(Surface().Hdc(), M_ZPOINTF, POINTF.Count);
        if (Surface().InPath())
        {
            Surface().Path().AddLines(tfArray2);
            return;
        }
        if (Surface().Pen() != null)
        {
            Target().Render(Surface().Pen(), tfArray2);
        }
    }

    /// <summary>
    /// Byte layout: a native rectangle, then the figure count, then the total point count, then one
    /// int per figure with its point count, then the points. Points are read short or full width
    /// according to shortPoints.
    /// </summary>
    private void BuildGraphicsPath(System.Byte[] data, bool shortPoints)
    {
        int num;
        int num3;
        int num4;
        int num5;
        int[] pointArray1;
        int num6;
        System.Drawing.Point[] pointArray;
        int num7;
        System.Drawing.Drawing2D.GraphicsPath path;
        int num8;
        int num9;
        System.Drawing.PointF[] tfArray;
        if (data == null)
        {
            throw new ArgumentNullException("polyTypes");
        }
        num3 = 0;
        // The rectangle is read only to advance the offset past it.
        ReadNativeRect(data, ref num3);
        num4 = BitConverter.ToInt32(data, num3);
        num3 = num3 + EmfRenderBase.IntSize;
        num5 = BitConverter.ToInt32(data, num3);
        num3 = num3 + EmfRenderBase.IntSize;
        pointArray1 = ReadInt32Array(data, num4, ref num3);
        pointArray = ReadPointArray(data, num5, ref num3, shortPoints);
        num6 = 0;
        path = new System.Drawing.Drawing2D.GraphicsPath(Surface().FillMode());
        // num6 holds the index of the first point of the current figure. For example, counts [3,
        // 4] over 7 points give a first figure of points 0 to 2 and a second of points 3 to 6.
        for (num8 = 0; num8 < num4; num8++)
        {
            num7 = pointArray1[num8];
            tfArray = new System.Drawing.PointF[num7];
            num = 0;
            for (num9 = num6; num9 < num6 + num7; num9++)
            {
                tfArray[num] = pointArray[num9];
                num++;
            }
            num6 = num6 + num;
            if (Surface().Pen() != null)
            {
                path.AddLines(tfArray);
                // Closing each figure makes every point list an enclosed polygon outline.
                path.CloseFigure();
            }
        }
        if (Surface().InPath())
        {
            // Passing false to AddPath keeps these figures separate from whatever the surface path
            // already holds.
            Surface().Path().AddPath(path, false);
            return;
        }
        if (Surface().Pen() != null)
        {
            Target().Render(Surface().Pen(), path);
            path.Dispose();
        }
    }

    private void PlayWindowOffset(System.IntPtr record)
    {
        System.Type type1;
        ContextHolder FRAME;
        float single;
        float single2;
        type1 = typeof(ContextHolder);
        // The record's origin is converted with the width helper for X and the height helper for
        // Y, then passed to Target().Render as two floats.
        FRAME = (ContextHolder) ReadStructure(record, type1);
        single = ConvertWidthToDevice((float) FRAME.Origin.X);
        single2 = ConvertHeightToDevice((float) FRAME.Origin.Y);
        Target().Render(single, single2);
    }

    private void PlayRectangleRecord(System.IntPtr record)
    {
        System.Type type1;
        EmfBoundsRecord RECT;
        System.Drawing.RectangleF ef;
        type1 = typeof(EmfBoundsRecord);
        RECT = (EmfBoundsRecord) ReadStructure(record, type1);
        // The record bounds are mapped to device space and truncated to an integer rectangle
        // before rendering.
        ef = ToDeviceRectangle(RectangleConverter.ToRectangleF(RECT.Bounds));
        Target().Render(System.Drawing.Rectangle.Truncate(ef));
    }

    private void PlayRectangleClip(System.IntPtr record)
    {
        System.Type type1;
        EmfBoundsRecord RECT;
        type1 = typeof(EmfBoundsRecord);
        RECT = (EmfBoundsRecord) ReadStructure(record, type1);
        System.Drawing.RectangleF ef = ToDeviceRectangle(RectangleConverter.ToRectangleF(RECT.Bounds));
        // The clip is intersected with the fractional device rectangle. The rectangle then
        // rendered is built with int casts, which truncate each value toward zero.
        Target().IntersectClip(ef);
        Target().Render(new System.Drawing.Rectangle((int) ef.Left, (int) ef.Top, (int) ef.Width, (int) ef.Height));
    }

    /// <summary>
    /// Byte layout: a native rectangle, a point count, the points, then one type byte per point.
    /// </summary>
    private void BuildPathFromPoints(System.Byte[] data, bool shortPoints)
    {
        int num;
        int num2;
        int num4;
        System.Drawing.Point[] pointArray;
        byte[] buffer;
        int num6;
        System.Drawing.Drawing2D.PathPointType type1;
        PT_POINT_TYPE M_PT_POINT_TYPE;
        System.Drawing.Drawing2D.GraphicsPath path;
        if (data == null)
        {
            throw new ArgumentNullException("aPolyTypes");
        }
        num2 = 0;
        ReadNativeRect(data, ref num2);
        num = BitConverter.ToInt32(data, num2);
        num2 = num2 + EmfRenderBase.IntSize;
        pointArray = ReadPointArray(data, num, ref num2, shortPoints);
        // The number of type bytes read is the smaller of the point count and the bytes remaining,
        // so the loop never indexes past the end of data.
        num4 = Math.Min(pointArray.Length, data.Length - num2);
        // The surface path is reset before this record's figure is built and, in path mode,
        // appended to it.
        Surface().ResetPath();
        buffer = new byte[num4];
        for (num6 = 0; num6 < num4; num6++)
        {
            M_PT_POINT_TYPE = (PT_POINT_TYPE) data[num2 + num6];
            // Each byte starts as Start, then adds CloseSubpath, Line and Bezier for the matching
            // flags. A byte with only the lineto flag becomes Line, lineto plus close becomes Line
            // with CloseSubpath, and a byte with no flags stays Start and begins a new figure.
            type1 = System.Drawing.Drawing2D.PathPointType.Start;
            if ((M_PT_POINT_TYPE & PT_POINT_TYPE.PT_CLOSEFIGURE) > 0)
            {
                type1 = type1 | System.Drawing.Drawing2D.PathPointType.CloseSubpath;
            }
            if ((M_PT_POINT_TYPE & PT_POINT_TYPE.PT_LINETO) > 0)
            {
                type1 = type1 | System.Drawing.Drawing2D.PathPointType.Line;
            }
            if ((M_PT_POINT_TYPE & PT_POINT_TYPE.PT_BEZIERTO) > 0)
            {
                type1 = type1 | System.Drawing.Drawing2D.PathPointType.Bezier;
            }
            buffer[num6] = (byte) type1;
        }
        path = new System.Drawing.Drawing2D.GraphicsPath(pointArray, buffer);
        // The fill mode is set after construction because this GraphicsPath constructor takes no
        // fill mode.
        path.FillMode = Surface().FillMode();
        if (Surface().InPath())
        {
            Surface().Path().AddPath(path, false);
            return;
        }
        if (Surface().Pen() != null)
        {
            Target().Render(Surface().Pen(), path);
            path.Dispose();
        }
    }

    private void SetArcDirection(System.IntPtr record)
    {
        ValueBox DRAWING_TEXT_DIRECTION = (ValueBox) ReadStructure(record, typeof(ValueBox));
        // The stored integer is cast directly to AD_ANGLEDIRECTION and kept on the surface for
        // later arc records.
        Surface().SetArcDirection((AD_ANGLEDIRECTION) DRAWING_TEXT_DIRECTION.Value);
    }

    private void FlattenCurrentPath(System.IntPtr record)
    {
        // With no current path the record is ignored. Otherwise Flatten replaces the path's curves
        // with line segments.
        if (Surface().Path() == null)
        {
            return;
        }
        Surface().Path().Flatten();
    }

    private void WidenCurrentPath(System.IntPtr record)
    {
        // Widening needs both a path and a pen. It turns the path into the outline of the area the
        // pen would cover.
        if (Surface().Path() == null || Surface().Pen() == null)
        {
            return;
        }
        Surface().Path().Widen(Surface().Pen());
    }

    private void FillRegionWithBrush(System.Byte[] data, System.IntPtr record)
    {
        int num;
        int num2;
        int num3;
        System.Drawing.Region region;
        int num4;
        int num5;
        int num6;
        System.Drawing.Brush brush;
        System.Type type1;
        EmfClipRegionRecord POLYINDICESANDREGIONMASK;
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        type1 = typeof(EmfClipRegionRecord);
        POLYINDICESANDREGIONMASK = (EmfClipRegionRecord) ReadStructure(record, type1);
        // The rectangles in data start right after the marshaled size of the header structure, and
        // num3 is the running offset that ReadNativeRect advances.
        num = Marshal.SizeOf(type1);
        num2 = POLYINDICESANDREGIONMASK.Payload.Header.RectCount;
        num3 = num;
        // The byte budget is four ints per rectangle, capped at the bytes left in data. For
        // example, RectCount 3 with 4-byte ints gives 48 bytes, which is three loop steps when
        // each step is 16 bytes.
        num5 = Math.Min(num2 * EmfRenderBase.IntSize * 4, data.Length - num3);
        num4 = Marshal.SizeOf(typeof(RectangleConverter));
        // The region starts empty, and each device-space rectangle is unioned into it.
        region = new System.Drawing.Region(System.Drawing.Rectangle.Empty);
        for (num6 = 0; num6 < num5; num6 = num6 + num4)
        {
            System.Drawing.RectangleF ef = RectangleConverter.ToRectangleF(ReadNativeRect(data, ref num3));
            ef = ToDeviceRectangle(ef);
            region.Union(ef);
        }
        // The brush is looked up in the object table by the record's index. If that entry is not a
        // Brush, nothing is drawn, but the region is still disposed.
        object obj1 = Surface().Objects().Table()[POLYINDICESANDREGIONMASK.BrushIndex];
        brush = obj1 as System.Drawing.Brush;
        if (brush != null)
        {
            Target().Render(brush, region);
        }
        region.Dispose();
    }

    private void FillRegionFromData(System.Byte[] data, System.IntPtr record)
    {
        int num;
        int num2;
        int num3;
        System.Drawing.Region region;
        int num4;
        int num5;
        int num6;
        System.Type type1;
        EntryHeader POINT_TYPE_AND_REGION_MASK;
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        type1 = typeof(EntryHeader);
        POINT_TYPE_AND_REGION_MASK = (EntryHeader) ReadStructure(record, type1);
        num = Marshal.SizeOf(type1);
        // Same rectangle walk as FillRegionWithBrush, but the header is read as an EntryHeader and
        // the fill uses the surface's current brush.
        num2 = POINT_TYPE_AND_REGION_MASK.Payload.Header.RectCount;
        num3 = num;
        num5 = Math.Min(num2 * EmfRenderBase.IntSize * 4, data.Length - num3);
        num4 = Marshal.SizeOf(typeof(RectangleConverter));
        region = new System.Drawing.Region(System.Drawing.Rectangle.Empty);
        for (num6 = 0; num6 < num5; num6 = num6 + num4)
        {
            System.Drawing.RectangleF ef = RectangleConverter.ToRectangleF(ReadNativeRect(data, ref num3));
            ef = ToDeviceRectangle(ef);
            region.Union(ef);
        }
        if (Surface().Brush() != null)
        {
            Target().Render(Surface().Brush(), region);
        }
        region.Dispose();
    }
}
