using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using LanvoDex.Native;

internal partial class MetafileRenderer3 : MetafileRenderContext
{
    /// <summary>
    /// Plays a stretched device-independent bitmap record.
    /// </summary>
    /// <param name="record">Pointer to the record.</param>
    private void DrawImageRecord(IntPtr record)
    {
        Type recordType = typeof(LayoutRecord);
        LayoutRecord dbp = (LayoutRecord)ReadStructure(record, recordType);

        if (Gdi().ImageBuffer() != null)
        {
            RectangleF srcRect = RectangleF.Empty;
            srcRect.X = LogicalToDeviceX(dbp.SourceX);
            srcRect.Y = LogicalToDeviceY(dbp.SourceY);
            srcRect.Width = LogicalLengthX(dbp.SourceWidth);
            srcRect.Height = LogicalLengthY(dbp.SourceHeight);

            RectangleF dstRectF = RectangleF.Empty;
            dstRectF.X = LogicalToDeviceX(dbp.DestX);
            dstRectF.Y = LogicalToDeviceY(dbp.DestY);
            dstRectF.Width = LogicalLengthX(dbp.DestWidth);
            dstRectF.Height = LogicalLengthY(dbp.DestHeight);

            Owner().DrawImage((Image)Gdi().ImageBuffer(), dstRectF, srcRect, Gdi().Graphics().PageUnit);
            return;
        }

        int bitmapInfoOffset = dbp.BitmapInfoOffset;
        bitmapInfoOffset -= 2 * IntSize;
        IntPtr bitmapInfoPtr = new IntPtr(record.ToInt64() + bitmapInfoOffset);
        BitmapInfo2 bitmapInfo = (BitmapInfo2)ReadStructure(bitmapInfoPtr, typeof(BitmapInfo2));

        Rectangle clipRect = new Rectangle(dbp.SourceX, dbp.SourceY, dbp.SourceWidth, dbp.SourceHeight);
        Rectangle dstRect = new Rectangle(dbp.DestX, dbp.DestY, dbp.DestWidth, dbp.DestHeight);

        dstRect = Rectangle.Truncate(ConvertRectangleToDevice(dstRect));
        clipRect = Rectangle.Truncate(ConvertRectangleToDevice(clipRect));

        // Create the image
        Image image = CreateImageFromDib(dbp.BitsOffset, dbp.BitsSize, record, bitmapInfoPtr, bitmapInfo, dbp.ColorUsage);
        Graphics graphics = Graphics.FromImage(image);

        if (dstRect.Height > 0 && dstRect.Location.Y != 0)
        {
            Point loc = dstRect.Location;
            Dimensions2 range = new Dimensions2((float)loc.Y, (float)dstRect.Height);

            Brush().AddRange(range);
        }

        // Draw to the buffer, using the source rectangle
        Owner().DrawImage(image, dstRect, clipRect, graphics.PageUnit);
        graphics.Dispose();
    }

    /// <summary>
    /// Plays a Bézier record with 16-bit points.
    /// </summary>
    /// <param name="record">Pointer to the record.</param>
    private void PlayPolyBezier16(IntPtr record)
    {
        PolyPoint16Record dbp = default(PolyPoint16Record);
        dbp = (PolyPoint16Record)ReadStructureFields(record, dbp);
        PointF[] points = ConvertDevicePointsToPointFs(dbp.Points);

        if (Gdi().IsRecordingPath())
        {
            Gdi().Path().AddBeziers(points);
            return;
        }

        if (Gdi().Pen() != null)
        {
            Owner().DrawBeziers(Gdi().Pen(), points);
        }
    }

    /// <summary>
    /// Plays a Bézier record with 32-bit points.
    /// </summary>
    /// <param name="record">Pointer to the record.</param>
    private void PlayPolyBezier32(IntPtr record)
    {
        TableEntry dbp = default(TableEntry);
        dbp = (TableEntry)ReadStructureFields(record, dbp);
        PointF[] points = ConvertFixedPointsToPointFs(dbp.Points);

        if (Gdi().IsRecordingPath())
        {
            Gdi().Path().AddBeziers(points);
            return;
        }

        if (Gdi().Pen() != null)
        {
            Owner().DrawBeziers(Gdi().Pen(), points);
        }
    }

    /// <summary>
    /// Plays a polygon record with 16-bit points.
    /// </summary>
    /// <param name="record">Pointer to the record.</param>
    private void PlayPolyPolygon16(IntPtr record)
    {
        var dbp = default(PolyPoint16Record);
        dbp = (PolyPoint16Record)ReadStructureFields(record, dbp);
        PointF[] points = ConvertDevicePointsToPointFs(dbp.Points);

        try
        {
            if (Gdi().IsRecordingPath())
            {
                Gdi().Path().AddPolygon(points);
            }
            else
            {
                var path =
                    new GraphicsPath(Gdi().FillMode());

                path.AddPolygon(points);

                if (Gdi().Brush() != null)
                {
                    Owner().FillPath(Gdi().Brush(), path);
                }

                if (Gdi().Pen() != null)
                {
                    Owner().DrawPath(Gdi().Pen(), path);
                }

                path.Dispose();
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Plays a polyline record with 16-bit points.
    /// </summary>
    /// <param name="record">Pointer to the record.</param>
    private void PlayPolyline16(IntPtr record)
    {
        PolyPoint16Record dbp = default(PolyPoint16Record);
        dbp = (PolyPoint16Record)ReadStructureFields(record, dbp);
        PointF[] points = ConvertDevicePointsToPointFs(dbp.Points);

        if (Gdi().IsRecordingPath())
        {
            Gdi().Path().AddLines(points);
            return;
        }

        if (Gdi().Pen() != null)
        {
            Owner().DrawLines(Gdi().Pen(), points);
        }
    }

    /// <summary>
    /// Plays a polyline record with 32-bit points.
    /// </summary>
    /// <param name="record">Pointer to the record.</param>
    private void PlayPolyline32(IntPtr record)
    {
        TableEntry dbp = default(TableEntry);
        dbp = (TableEntry)ReadStructureFields(record, dbp);
        PointF[] points = ConvertFixedPointsToPointFs(dbp.Points);

        if (Gdi().IsRecordingPath())
        {
            Gdi().Path().AddLines(points);
            return;
        }

        if (Gdi().Pen() != null)
        {
            Owner().DrawLines(Gdi().Pen(), points);
        }
    }

    /// <summary>
    /// Plays a Bézier record with 16-bit points that starts at the current position.
    /// </summary>
    /// <param name="record">Pointer to the record.</param>
    private void PlayPolyBezierTo16(IntPtr record)
    {
        PolyPoint16Record dbp = default(PolyPoint16Record);
        dbp = (PolyPoint16Record)ReadStructureFields(record, dbp);
        PointF[] points = ConvertDevicePointsToPointFs(dbp.Points);
        PointF[] lines = AppendCurrentPoint(points);

        NativeGdi.PolyBezierTo(Gdi().Hdc(), dbp.Points, dbp.Count);

        if (Gdi().IsRecordingPath())
        {
            Gdi().Path().AddBeziers(lines);
            return;
        }

        if (Gdi().Pen() != null)
        {
            Owner().DrawBeziers(Gdi().Pen(), lines);
        }
    }

    /// <summary>
    /// Plays a Bézier record with 32-bit points that starts at the current position.
    /// </summary>
    /// <param name="record">Pointer to the record.</param>
    private void PlayPolyBezierTo32(IntPtr record)
    {
        TableEntry dbp = default(TableEntry);
        dbp = (TableEntry)ReadStructureFields(record, dbp);
        PointF[] points = ConvertFixedPointsToPointFs(dbp.Points);
        PointF[] lines = AppendCurrentPoint(points);
        PackedPoint[] devicePoints = ConvertFixedPointsToDevicePoints(dbp.Points);

        NativeGdi.PolyBezierTo(Gdi().Hdc(), devicePoints, dbp.Count);

        if (Gdi().IsRecordingPath())
        {
            Gdi().Path().AddBeziers(lines);
            return;
        }

        if (Gdi().Pen() != null)
        {
            Owner().DrawBeziers(Gdi().Pen(), lines);
        }
    }

    /// <summary>
    /// Plays a polyline record with 16-bit points that starts at the current position.
    /// </summary>
    /// <param name="record">Pointer to the record.</param>
    private void PlayPolylineTo16(IntPtr record)
    {
        PolyPoint16Record dbp = default(PolyPoint16Record);
        dbp = (PolyPoint16Record)ReadStructureFields(record, dbp);
        PointF[] points = ConvertDevicePointsToPointFs(dbp.Points);
        PointF[] lines = AppendCurrentPoint(points);

        NativeGdi.PolylineTo(Gdi().Hdc(), dbp.Points, dbp.Count);

        if (Gdi().IsRecordingPath())
        {
            Gdi().Path().AddLines(lines);
            return;
        }

        if (Gdi().Pen() != null)
        {
            Owner().DrawLines(Gdi().Pen(), lines);
        }
    }

    /// <summary>
    /// Plays a polyline record with 32-bit points that starts at the current position.
    /// </summary>
    /// <param name="record">Pointer to the record.</param>
    private void PlayPolylineTo32(IntPtr record)
    {
        TableEntry dbp = default(TableEntry);
        dbp = (TableEntry)ReadStructureFields(record, dbp);
        PointF[] points = ConvertFixedPointsToPointFs(dbp.Points);
        PointF[] lines = AppendCurrentPoint(points);
        PackedPoint[] devicePoints = ConvertFixedPointsToDevicePoints(dbp.Points);

        NativeGdi.PolylineTo(Gdi().Hdc(), devicePoints, dbp.Count);

        if (Gdi().IsRecordingPath())
        {
            Gdi().Path().AddLines(lines);
            return;
        }

        if (Gdi().Pen() != null)
        {
            Owner().DrawLines(Gdi().Pen(), lines);
        }
    }

    /// <summary>
    /// Plays a record holding several polylines.
    /// </summary>
    /// <param name="polyByteCodes">Raw record data.</param>
    /// <param name="is16Bit">Point format flag used when reading the points.</param>
    private void PlayPolyPolyline(byte[] polyByteCodes, bool is16Bit)
    {
        if (polyByteCodes == null)
            throw new ArgumentNullException("polyByteCodes");

        var index = 0;
        var intSize = IntSize;

        ReadNativeRect(polyByteCodes, ref index);

        // first get the polyline count and the point count
        var polyCount = BitConverter.ToInt32(polyByteCodes, index);
        index += intSize;

        var pointCount = BitConverter.ToInt32(polyByteCodes, index);
        index += intSize;

        int[] counts = ReadIntArray(polyByteCodes, polyCount, ref index);
        Point[] points = ReadPointArray(polyByteCodes, pointCount, ref index, is16Bit);

        var start = 0;
        var path = new GraphicsPath(Gdi().FillMode());

        for (var i = 0; i < polyCount; i++)
        {
            var count = counts[i];
            var lines = new PointF[count];
            var n = 0;
            var end = start + count;

            for (var p = start; p < end; p++)
            {
                lines[n] = points[p];
                n++;
            }

            start += n;

            if (Gdi().Pen() != null)
            {
                path.AddLines(lines);
                path.CloseFigure();
            }
        }

        if (Gdi().IsRecordingPath())
        {
            Gdi().Path().AddPath(path, false);
            return;
        }

        if (Gdi().Pen() != null)
        {
            Owner().DrawPath(Gdi().Pen(), path);
            path.Dispose();
        }
    }

    /// <summary>
    /// Sets the viewport origin.
    /// </summary>
    /// <param name="record">Pointer to the record.</param>
    private void SetViewportOrigin(IntPtr record)
    {
        ViewportOriginRecord dbp = (ViewportOriginRecord)ReadStructure(record, typeof(ViewportOriginRecord));
        float x = LogicalToDeviceX(dbp.Origin.X);
        float y = LogicalToDeviceY(dbp.Origin.Y);

        Owner().SetOrigin(x, y);
    }

    /// <summary>
    /// Clips to a rectangle.
    /// </summary>
    /// <param name="record">Pointer to the record.</param>
    private void ClipRectangle(IntPtr record)
    {
        ResourceHandle dbp = (ResourceHandle)ReadStructure(record, typeof(ResourceHandle));
        RectangleF rect = ConvertRectangleToDevice(IntRectangle.ToRectangleF(dbp.Bounds));

        Owner().IntersectClip(Rectangle.Truncate(rect));
    }

    /// <summary>
    /// Sets the clipping rectangle.
    /// </summary>
    /// <param name="record">Pointer to the record.</param>
    private void SetClipRectangle(IntPtr record)
    {
        ResourceHandle dbp = (ResourceHandle)ReadStructure(record, typeof(ResourceHandle));
        RectangleF clip = ConvertRectangleToDevice(IntRectangle.ToRectangleF(dbp.Bounds));

        Owner().SetClip(clip);
        Owner().IntersectClip(Rectangle.Truncate(clip));
    }

    /// <summary>
    /// Converts a byte array containing a path with poly byte codes to a <see cref="GraphicsPath"/> and plays it.
    /// </summary>
    /// <param name="polyByteCodes">PolyByteCodes to create path from.</param>
    /// <param name="is16Bit">Point format flag used when reading the points.</param>
    private void PlayPathData(byte[] polyByteCodes, bool is16Bit)
    {
        if (polyByteCodes == null)
            throw new ArgumentNullException("polyByteCodes");

        var index = 0;
        var intSize = IntSize;

        ReadNativeRect(polyByteCodes, ref index);

        // first get the point count
        var pointCount = BitConverter.ToInt32(polyByteCodes, index);
        index += intSize;

        Point[] points = ReadPointArray(polyByteCodes, pointCount, ref index, is16Bit);

        // one type byte follows for each point
        var codeCount = Math.Min(points.Length, polyByteCodes.Length - index);
        Gdi().Prepare();
        var codes = new byte[codeCount];

        for (var code = 0; code < codeCount; code++)
        {
            var type = (PT_POINT_TYPE)polyByteCodes[index + code];
            var codeType = PathPointType.Start;

            if ((type & PT_POINT_TYPE.PT_CLOSEFIGURE) != 0)
            {
                codeType |= PathPointType.CloseSubpath;
            }

            if ((type & PT_POINT_TYPE.PT_LINETO) != 0)
            {
                codeType |= PathPointType.Line;
            }

            if ((type & PT_POINT_TYPE.PT_BEZIERTO) != 0)
            {
                codeType |= PathPointType.Bezier;
            }

            codes[code] = (byte)codeType;
        }

        var path = new GraphicsPath(points, codes);
        path.FillMode = Gdi().FillMode();

        if (Gdi().IsRecordingPath())
        {
            Gdi().Path().AddPath(path, false);
            return;
        }

        if (Gdi().Pen() != null)
        {
            Owner().DrawPath(Gdi().Pen(), path);
            path.Dispose();
        }
    }

    /// <summary>
    /// Sets the arc direction.
    /// </summary>
    /// <param name="record">Pointer to the record.</param>
    private void SetArcDirection(IntPtr record)
    {
        IntBox dbp = (IntBox)ReadStructure(record, typeof(IntBox));
        var val = (AD_ANGLEDIRECTION)dbp.Value;

        Gdi().SetArcDirection(val);
    }

    /// <summary>
    /// Flattens the current path.
    /// </summary>
    /// <param name="record">Pointer to the record.</param>
    private void FlattenPath(IntPtr record)
    {
        if (Gdi().Path() != null)
        {
            Gdi().Path().Flatten();
        }
    }

    /// <summary>
    /// Widens the current path with the current pen.
    /// </summary>
    /// <param name="record">Pointer to the record.</param>
    private void WidenPath(IntPtr record)
    {
        if (Gdi().Path() != null && Gdi().Pen() != null)
        {
            Gdi().Path().Widen(Gdi().Pen());
        }
    }

    /// <summary>
    /// Builds a <see cref="Region"/> from the rectangles of a region record and fills it with the brush the record names.
    /// </summary>
    /// <param name="polyByteCodes">Raw record data.</param>
    /// <param name="polyByteCodesPtr">A pointer to the record.</param>
    private void PaintRegion(byte[] polyByteCodes, IntPtr polyByteCodesPtr)
    {
        if (polyByteCodes == null)
            throw new ArgumentNullException("polyByteCodes");

        System.Type type = typeof(RegionPaintRecord);
        RegionPaintRecord dbp = (RegionPaintRecord)ReadStructure(polyByteCodesPtr, type);
        int size = Marshal.SizeOf(type);

        var rectCount = dbp.RegionData.Header.RectangleCount;

        var index = size;
        var cost = Math.Min(rectCount * IntSize * 4, polyByteCodes.Length - index);
        var rectBytes = Marshal.SizeOf(typeof(IntRectangle));
        var region = new Region(Rectangle.Empty);

        for (var i = 0; i < cost; i += rectBytes)
        {
            RectangleF rect = IntRectangle.ToRectangleF(ReadNativeRect(polyByteCodes, ref index));
            rect = ConvertRectangleToDevice(rect);
            region.Union(rect);
        }

        object brushObject = Gdi().ObjectTable().Items()[dbp.BrushIndex];
        Brush brush = brushObject as Brush;

        if (brush != null)
        {
            Owner().FillRegion(brush, region);
        }

        region.Dispose();
    }

    /// <summary>
    /// Builds a <see cref="Region"/> from the rectangles of a region record and fills it with the current brush.
    /// </summary>
    /// <param name="polyByteCodes">Raw record data.</param>
    /// <param name="polyByteCodesPtr">A pointer to the record.</param>
    private void FillRegion(byte[] polyByteCodes, IntPtr polyByteCodesPtr)
    {
        if (polyByteCodes == null)
            throw new ArgumentNullException("polyByteCodes");

        System.Type type = typeof(RegionFillRecord);
        RegionFillRecord dbp = (RegionFillRecord)ReadStructure(polyByteCodesPtr, type);
        int size = Marshal.SizeOf(type);

        var rectCount = dbp.RegionData.Header.RectangleCount;

        var index = size;
        var cost = Math.Min(rectCount * IntSize * 4, polyByteCodes.Length - index);
        var rectBytes = Marshal.SizeOf(typeof(IntRectangle));
        var region = new Region(Rectangle.Empty);

        for (var i = 0; i < cost; i += rectBytes)
        {
            RectangleF rect = IntRectangle.ToRectangleF(ReadNativeRect(polyByteCodes, ref index));
            rect = ConvertRectangleToDevice(rect);
            region.Union(rect);
        }

        if (Gdi().Brush() != null)
        {
            Owner().FillRegion(Gdi().Brush(), region);
        }

        region.Dispose();
    }
}
