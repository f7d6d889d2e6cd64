/*
 * Replays individual metafile drawing records onto a GDI+ canvas. Each Play method reads its
 * record either as a structure from an unmanaged pointer or from a raw byte array, then maps the
 * coordinates through the transform helpers. When the shared state has a path open, the geometry
 * is appended to that path and nothing is drawn. Otherwise it is stroked with the state's current
 * pen or filled with a brush, and either step is skipped when that pen or brush is null. The "To"
 * variants also start their geometry at the current position and pass the record's points to the
 * native GDI call on the state's device context.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using LanvoDex.Native;

internal partial class EmfPlusRecordPlayer : ByteSizes
{
    /// <summary>
    /// When the state holds a target image, that image is drawn with source and destination
    /// converted by the ToDevice helpers, and the record's embedded bitmap is never read. Otherwise
    /// the bitmap header and bits are located inside the record, a bitmap is built from them, and
    /// it is drawn between the transformed rectangles.
    /// </summary>
    private void PlayStretchBltRecord(IntPtr recordPtr)
    {
        Rectangle sourceRect;
        Rectangle destRect;
        Image image;
        Graphics graphics;
        Type recordType = typeof(DrawImageRecord);
        DrawImageRecord record = (DrawImageRecord)ReadStructure(recordPtr, recordType);
        if (GetState().GetTargetImage() != null)
        {
            RectangleF source = RectangleF.Empty;
            source.X = ToDeviceX(record.SrcX);
            source.Y = ToDeviceY(record.SrcY);
            source.Width = ToDeviceWidth(record.SrcWidth);
            source.Height = ToDeviceHeight(record.SrcHeight);
            RectangleF dest = RectangleF.Empty;
            dest.X = ToDeviceX(record.DestX);
            dest.Y = ToDeviceY(record.DestY);
            dest.Width = ToDeviceWidth(record.DestWidth);
            dest.Height = ToDeviceHeight(record.DestHeight);
            GetCanvas().DrawImage((Image)GetState().GetTargetImage(), dest, source,
                GetState().GetGraphics().PageUnit);
            return;
        }

        int bitmapInfoOffset = record.BitmapInfoOffset;
        // The stored offset is reduced by two 32-bit integers (8 bytes) before it is added to
        // recordPtr, so a stored offset of 76 points 68 bytes past recordPtr.
        bitmapInfoOffset -= 2 * ByteSizes.Int32Size;
        IntPtr bitmapInfoPtr = new IntPtr(recordPtr.ToInt64() + bitmapInfoOffset);
        recordType = typeof(BitmapInfo);
        BitmapInfo bitmapInfo = (BitmapInfo)ReadStructure(bitmapInfoPtr, recordType);
        int bitsOffset = record.BitsOffset;
        uint bitsSize = record.BitsSize;
        sourceRect = new Rectangle(record.SrcX, record.SrcY, record.SrcWidth,
            record.SrcHeight);
        destRect = new Rectangle(record.DestX, record.DestY, record.DestWidth,
            record.DestHeight);
        // Truncate drops the fractional part of each transformed coordinate, so 10.9 becomes 10;
        // both rectangles go through the same transform before drawing.
        destRect = Rectangle.Truncate(TransformRectangle(destRect));
        sourceRect = Rectangle.Truncate(TransformRectangle(sourceRect));
        image = CreateBitmap(bitsOffset, bitsSize, recordPtr, bitmapInfoPtr, bitmapInfo,
            record.UsageSrc);
        // This Graphics is only used to supply the PageUnit for DrawImage and is disposed once the
        // image has been drawn.
        graphics = Graphics.FromImage(image);
        // A clip range is recorded only for a destination with positive height whose top is not
        // zero; a destination at Y = 0 or with height 0 or less adds nothing.
        if (destRect.Height > 0)
        {
            Point location = destRect.Location;
            if (location.Y != 0)
            {
                ClipRange range = new ClipRange(location.Y, destRect.Height);
                GetClipRanges().Add(range);
            }
        }
        GetCanvas().DrawImage(image, (RectangleF)destRect, (RectangleF)sourceRect,
            graphics.PageUnit);
        graphics.Dispose();
    }

    /// <summary>
    /// With a path open, the transformed points are appended as Bezier segments and the method
    /// returns; otherwise they are stroked with the current pen. GDI+ expects a point count of 1 +
    /// 3n (4, 7, 10…) for these calls.
    /// </summary>
    private void PlayPolyBezierRecord(IntPtr recordPtr)
    {
        PointListRecord record = default(PointListRecord);
        record = (PointListRecord)ReadStructureFields(recordPtr, record);
        PointF[] points = TransformPoints(record.Points);
        if (GetState().IsPathOpen())
        {
            GetState().GetPath().AddBeziers(points);
            return;
        }
        if (GetState().GetPen() != null)
        {
            GetCanvas().DrawBeziers(GetState().GetPen(), points);
        }
    }

    /// <summary>
    /// Same flow as the 32-bit Bezier record, but the points come from a record with 16-bit
    /// coordinates and go through TransformShortPoints.
    /// </summary>
    private void PlayPolyBezier16Record(IntPtr recordPtr)
    {
        PolygonRecord record = default(PolygonRecord);
        record = (PolygonRecord)ReadStructureFields(recordPtr, record);
        PointF[] points = TransformShortPoints(record.Points);
        if (GetState().IsPathOpen())
        {
            GetState().GetPath().AddBeziers(points);
            return;
        }
        if (GetState().GetPen() != null)
        {
            GetCanvas().DrawBeziers(GetState().GetPen(), points);
        }
    }

    /// <summary>
    /// Outside an open path, a temporary path is built with the state's fill mode, filled with the
    /// brush first and then stroked with the pen, so the outline is painted over the fill.
    /// </summary>
    private void PlayPolygonRecord(IntPtr recordPtr)
    {
        GraphicsPath path = null;
        PointListRecord record = default(PointListRecord);
        record = (PointListRecord)ReadStructureFields(recordPtr, record);
        PointF[] points = TransformPoints(record.Points);
        // Any exception raised while adding or drawing the polygon is caught and ignored, so
        // playback goes on to the next record.
        try
        {
            if (GetState().IsPathOpen())
            {
                GetState().GetPath().AddPolygon(points);
                return;
            }
            path = new GraphicsPath(GetState().GetFillMode());
            path.AddPolygon(points);
            if (GetState().GetBrush() != null)
            {
                GetCanvas().FillPath(GetState().GetBrush(), path);
            }
            if (GetState().GetPen() != null)
            {
                GetCanvas().DrawPath(GetState().GetPen(), path);
            }
            path.Dispose();
        }
        catch
        {
        }
    }

    /// <summary>
    /// Appends the transformed points as connected lines to an open path, or else strokes them as a
    /// polyline with the current pen.
    /// </summary>
    private void PlayPolylineRecord(IntPtr recordPtr)
    {
        PointListRecord record = default(PointListRecord);
        record = (PointListRecord)ReadStructureFields(recordPtr, record);
        PointF[] points = TransformPoints(record.Points);
        if (GetState().IsPathOpen())
        {
            GetState().GetPath().AddLines(points);
            return;
        }
        if (GetState().GetPen() != null)
        {
            GetCanvas().DrawLines(GetState().GetPen(), points);
        }
    }

    /// <summary>
    /// 16-bit version of the polyline record; apart from using TransformShortPoints it behaves the
    /// same way.
    /// </summary>
    private void PlayPolyline16Record(IntPtr recordPtr)
    {
        PolygonRecord record = default(PolygonRecord);
        record = (PolygonRecord)ReadStructureFields(recordPtr, record);
        PointF[] points = TransformShortPoints(record.Points);
        if (GetState().IsPathOpen())
        {
            GetState().GetPath().AddLines(points);
            return;
        }
        if (GetState().GetPen() != null)
        {
            GetCanvas().DrawLines(GetState().GetPen(), points);
        }
    }

    /// <summary>
    /// Adding the current position in front of the transformed points makes the curve start where
    /// the previous drawing ended; three record points become four, which is one cubic segment. The
    /// untransformed record points and count are also sent to the native PolyBezierTo on the
    /// state's device context.
    /// </summary>
    private void PlayPolyBezierToRecord(IntPtr recordPtr)
    {
        PointListRecord record = default(PointListRecord);
        record = (PointListRecord)ReadStructureFields(recordPtr, record);
        PointF[] points = TransformPoints(record.Points);
        PointF[] pathPoints = PrependCurrentPosition(points);
        NativeGdi.PolyBezierTo(GetState().GetHdc(), record.Points, record.Count);
        if (GetState().IsPathOpen())
        {
            GetState().GetPath().AddBeziers(pathPoints);
            return;
        }
        if (GetState().GetPen() != null)
        {
            GetCanvas().DrawBeziers(GetState().GetPen(), pathPoints);
        }
    }

    private void PlayPolyBezierTo16Record(IntPtr recordPtr)
    {
        PolygonRecord record = default(PolygonRecord);
        record = (PolygonRecord)ReadStructureFields(recordPtr, record);
        PointF[] points = TransformShortPoints(record.Points);
        PointF[] pathPoints = PrependCurrentPosition(points);
        // The native call takes DevicePoint values, so the 16-bit record points are converted
        // before they are passed.
        DevicePoint[] devicePoints = ToDevicePoints(record.Points);
        NativeGdi.PolyBezierTo(GetState().GetHdc(), devicePoints, record.Count);
        if (GetState().IsPathOpen())
        {
            GetState().GetPath().AddBeziers(pathPoints);
            return;
        }
        if (GetState().GetPen() != null)
        {
            GetCanvas().DrawBeziers(GetState().GetPen(), pathPoints);
        }
    }

    /// <summary>
    /// Works like the Bezier "To" record, but the current position plus the record points are
    /// treated as straight line segments, and the native PolylineTo receives the raw points.
    /// </summary>
    private void PlayPolylineToRecord(IntPtr recordPtr)
    {
        PointListRecord record = default(PointListRecord);
        record = (PointListRecord)ReadStructureFields(recordPtr, record);
        PointF[] points = TransformPoints(record.Points);
        PointF[] pathPoints = PrependCurrentPosition(points);
        NativeGdi.PolylineTo(GetState().GetHdc(), record.Points, record.Count);
        if (GetState().IsPathOpen())
        {
            GetState().GetPath().AddLines(pathPoints);
            return;
        }
        if (GetState().GetPen() != null)
        {
            GetCanvas().DrawLines(GetState().GetPen(), pathPoints);
        }
    }

    private void PlayPolylineTo16Record(IntPtr recordPtr)
    {
        PolygonRecord record = default(PolygonRecord);
        record = (PolygonRecord)ReadStructureFields(recordPtr, record);
        PointF[] points = TransformShortPoints(record.Points);
        PointF[] pathPoints = PrependCurrentPosition(points);
        // As in the 16-bit Bezier "To" record, the short points are converted to DevicePoint
        // values for the native call.
        DevicePoint[] devicePoints = ToDevicePoints(record.Points);
        NativeGdi.PolylineTo(GetState().GetHdc(), devicePoints, record.Count);
        if (GetState().IsPathOpen())
        {
            GetState().GetPath().AddLines(pathPoints);
            return;
        }
        if (GetState().GetPen() != null)
        {
            GetCanvas().DrawLines(GetState().GetPen(), pathPoints);
        }
    }

    /// <summary>
    /// The data holds a bounding rectangle, which is read and discarded, then the polygon count,
    /// the total point count, one point count for each polygon, and finally all points as 16- or
    /// 32-bit values.
    /// </summary>
    private void PlayPolyPolygonRecord(byte[] data, bool is16Bit)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        int offset = 0;
        int intSize = ByteSizes.Int32Size;
        ReadRectangle(data, ref offset);
        int polygonCount = BitConverter.ToInt32(data, offset);
        offset += intSize;
        int pointCount = BitConverter.ToInt32(data, offset);
        offset += intSize;
        int[] polygonPointCounts = ReadInt32Array(data, polygonCount, ref offset);
        Point[] points = ReadPoints(data, pointCount, ref offset, is16Bit);
        // start walks through the shared point array, so counts {3, 4} take points 0–2 for the
        // first polygon and points 3–6 for the second.
        int start = 0;
        GraphicsPath path = new GraphicsPath(GetState().GetFillMode());
        for (int polygon = 0; polygon < polygonCount; polygon++)
        {
            int count = polygonPointCounts[polygon];
            PointF[] polygonPoints = new PointF[count];
            int copied = 0;
            int end = start + count;
            for (int index = start; index < end; index++)
            {
                PointF point = (PointF)points[index];
                polygonPoints[copied] = point;
                copied++;
            }
            start += copied;
            // Figures are added only when a pen is set, so with no pen the combined path stays
            // empty; it is closed for each polygon and only stroked, never filled, in this method.
            if (GetState().GetPen() != null)
            {
                path.AddLines(polygonPoints);
                path.CloseFigure();
            }
        }
        // With a path open, the combined path is appended without joining its first figure to the
        // open path's last one.
        if (GetState().IsPathOpen())
        {
            GetState().GetPath().AddPath(path, false);
            return;
        }
        if (GetState().GetPen() != null)
        {
            GetCanvas().DrawPath(GetState().GetPen(), path);
            path.Dispose();
        }
    }

    /// <summary>
    /// Converts the record point to device coordinates and moves the canvas's current position
    /// there without drawing.
    /// </summary>
    private void PlayMoveToRecord(IntPtr recordPtr)
    {
        Type recordType = typeof(PointRecord2);
        PointRecord2 record = (PointRecord2)ReadStructure(recordPtr, recordType);
        float x = ToDeviceX((float)record.Point.X);
        float y = ToDeviceY((float)record.Point.Y);
        GetCanvas().MoveTo(x, y);
    }

    /// <summary>
    /// The transformed rectangle is truncated to whole pixels and set as the canvas clip.
    /// </summary>
    private void PlayIntersectClipRectRecord(IntPtr recordPtr)
    {
        Type recordType = typeof(RectangleRecord);
        RectangleRecord record = (RectangleRecord)ReadStructure(recordPtr, recordType);
        RectangleF rectangle = TransformRectangle(BoundingBox.ToRectangleF(record.Rect));
        GetCanvas().SetClip(Rectangle.Truncate(rectangle));
    }

    /// <summary>
    /// Transforms the rectangle, passes it to ExcludeClip, and then passes it again as a truncated
    /// integer rectangle to SetClip.
    /// </summary>
    private void PlayExcludeClipRectRecord(IntPtr recordPtr)
    {
        Type recordType = typeof(RectangleRecord);
        RectangleRecord record = (RectangleRecord)ReadStructure(recordPtr, recordType);
        RectangleF rectangle = TransformRectangle(BoundingBox.ToRectangleF(record.Rect));
        GetCanvas().ExcludeClip(rectangle);
        GetCanvas().SetClip(new Rectangle((int)rectangle.Left, (int)rectangle.Top,
            (int)rectangle.Width, (int)rectangle.Height));
    }

    /// <summary>
    /// After the rectangle, the point count and the points, the data holds one type byte for each
    /// point. The loop reads no more type bytes than remain in the data.
    /// </summary>
    private void PlayPolyDrawRecord(byte[] data, bool is16Bit)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        int offset = 0;
        int intSize = ByteSizes.Int32Size;
        ReadRectangle(data, ref offset);
        int pointCount = BitConverter.ToInt32(data, offset);
        offset += intSize;
        Point[] points = ReadPoints(data, pointCount, ref offset, is16Bit);
        int count = Math.Min(points.Length, data.Length - offset);
        GetState().Synchronize();
        byte[] types = new byte[count];
        for (int index = 0; index < count; index++)
        {
            // Each flag bit is ORed onto Start: bit 1 adds CloseSubpath, bit 2 adds Line and bit 4
            // adds Bezier. A byte of 3 therefore gives Line | CloseSubpath.
            PT_POINT_TYPE pointType = (PT_POINT_TYPE)data[offset + index];
            PathPointType type = PathPointType.Start;
            if (((byte)pointType & 1) > 0)
            {
                type |= PathPointType.CloseSubpath;
            }
            if (((byte)pointType & 2) > 0)
            {
                type |= PathPointType.Line;
            }
            if (((byte)pointType & 4) > 0)
            {
                type |= PathPointType.Bezier;
            }
            types[index] = (byte)type;
        }
        // The new path gets the state's fill mode, then it is either appended to the open path or
        // stroked with the current pen.
        GraphicsPath path = new GraphicsPath(points, types);
        path.FillMode = GetState().GetFillMode();
        if (GetState().IsPathOpen())
        {
            GetState().GetPath().AddPath(path, false);
            return;
        }
        if (GetState().GetPen() != null)
        {
            GetCanvas().DrawPath(GetState().GetPen(), path);
            path.Dispose();
        }
    }

    /// <summary>
    /// The direction value is taken from the Length field of the ByteRange layout and stored in the
    /// state, where later arc drawing can use it.
    /// </summary>
    private void PlaySetArcDirectionRecord(IntPtr recordPtr)
    {
        Type recordType = typeof(ByteRange);
        ByteRange record = (ByteRange)ReadStructure(recordPtr, recordType);
        AD_ANGLEDIRECTION direction = (AD_ANGLEDIRECTION)record.Length;
        GetState().SetArcDirection(direction);
    }

    /// <summary>
    /// Flattening replaces the curves in the open path with line segments; without a path the
    /// record does nothing.
    /// </summary>
    private void PlayFlattenPathRecord(IntPtr recordPtr)
    {
        if (GetState().GetPath() != null)
        {
            GetState().GetPath().Flatten();
        }
    }

    /// <summary>
    /// Widening replaces the path with the outline the current pen would paint; both a path and a
    /// pen must be present.
    /// </summary>
    private void PlayWidenPathRecord(IntPtr recordPtr)
    {
        if (GetState().GetPath() != null)
        {
            if (GetState().GetPen() != null)
            {
                GetState().GetPath().Widen(GetState().GetPen());
            }
        }
    }

    /// <summary>
    /// The rectangles start right after the fixed-size record structure in the data. Each rectangle
    /// takes four 32-bit integers, and the byte length is capped by what remains in the data. With
    /// a count of 3 that is 48 bytes, and if BoundingBox is 16 bytes the loop runs three times,
    /// joining each transformed rectangle into a region that starts empty.
    /// </summary>
    private void PlayFillRegionRecord(byte[] data, IntPtr recordPtr)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        Type recordType = typeof(RegionClipRecord);
        RegionClipRecord record = (RegionClipRecord)ReadStructure(recordPtr, recordType);
        int recordSize = Marshal.SizeOf(recordType);
        int rectangleCount = record.RegionData.Header.Count;
        int offset = recordSize;
        int length = Math.Min(rectangleCount * ByteSizes.Int32Size * 4, data.Length - offset);
        int rectangleSize = Marshal.SizeOf(typeof(BoundingBox));
        Region region = new Region(Rectangle.Empty);
        for (int position = 0; position < length; position += rectangleSize)
        {
            RectangleF rectangle = BoundingBox.ToRectangleF(ReadRectangle(data, ref offset));
            rectangle = TransformRectangle(rectangle);
            region.Union(rectangle);
        }
        // The brush is looked up in the object table by the record's index, and the region is
        // filled only when that entry is a Brush.
        int brushIndex = record.BrushIndex;
        object brushObject = GetState().GetObjectTable().GetObjects()[brushIndex];
        Brush brush = brushObject as Brush;
        if (brush != null)
        {
            GetCanvas().FillRegion(brush, region);
        }
        region.Dispose();
    }

    /// <summary>
    /// Builds the region from the record's rectangles just as the fill-region record does, but
    /// fills it with the state's current brush instead of one from the object table.
    /// </summary>
    private void PlayPaintRegionRecord(byte[] data, IntPtr recordPtr)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        Type recordType = typeof(RegionFillRecord);
        RegionFillRecord record = (RegionFillRecord)ReadStructure(recordPtr, recordType);
        int recordSize = Marshal.SizeOf(recordType);
        int rectangleCount = record.RegionData.Header.Count;
        int offset = recordSize;
        int length = Math.Min(rectangleCount * ByteSizes.Int32Size * 4, data.Length - offset);
        int rectangleSize = Marshal.SizeOf(typeof(BoundingBox));
        Region region = new Region(Rectangle.Empty);
        for (int position = 0; position < length; position += rectangleSize)
        {
            RectangleF rectangle = BoundingBox.ToRectangleF(ReadRectangle(data, ref offset));
            rectangle = TransformRectangle(rectangle);
            region.Union(rectangle);
        }
        if (GetState().GetBrush() != null)
        {
            GetCanvas().FillRegion(GetState().GetBrush(), region);
        }
        region.Dispose();
    }
}
