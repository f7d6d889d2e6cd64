/*
 * Replays individual metafile drawing records read from unmanaged memory onto the canvas from
 * GetCanvas(). Images, curves, lines, polygons, rectangles, points and filled regions are covered,
 * along with path edits. Each handler reads its record with ReadStructure or parses a byte array,
 * then maps logical coordinates to device space. Most shape handlers share one branching rule:
 * while the graphics buffer reports an open path, geometry is appended to that path; otherwise it
 * is drawn at once with the buffer's current pen or brush, and is skipped when that pen or brush
 * is null. The buffer therefore holds the shared state: pen, brush, fill mode, path, arc
 * direction, object table and device context.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.Native;

internal partial class EmfRecordPlayer : EmfRecordBase
{
    /// <summary>
    /// Draws a bitmap record. If the graphics buffer already holds an image, that image is drawn;
    /// otherwise a new image is built from the bitmap data embedded in the record.
    /// </summary>
    private void DrawImageObject(IntPtr recordPointer)
    {
        Type type = typeof(ImageRecord);
        ImageRecord record = (ImageRecord)ReadStructure(recordPointer, type);

        if (GetGraphicsBuffer().GetImage() != null)
        {
            // Each edge of both rectangles is mapped separately through the per-axis
            // logical-to-device helpers. The buffered graphics' PageUnit is then passed to
            // DrawImage.
            RectangleF bitmapBounds = RectangleF.Empty;
            bitmapBounds.X = LogicalToDeviceX(record.bitmap_XPos);
            bitmapBounds.Y = LogicalToDeviceY(record.bitmap_YPos);
            bitmapBounds.Width = LogicalToDeviceWidth(record.bitmap_Width);
            bitmapBounds.Height = LogicalToDeviceHeight(record.bitmap_Height);
            RectangleF sourceBounds = RectangleF.Empty;
            sourceBounds.X = LogicalToDeviceX(record.xSrc);
            sourceBounds.Y = LogicalToDeviceY(record.ySrc);
            sourceBounds.Width = LogicalToDeviceWidth(record.cxSrc);
            sourceBounds.Height = LogicalToDeviceHeight(record.cySrc);
            GetCanvas().DrawImage((Image)GetGraphicsBuffer().GetImage(), sourceBounds, bitmapBounds, GetGraphicsBuffer().GetGraphics().PageUnit);
            return;
        }

        int offset = record.bitmapInfoOffset;
        // The bitmap-info offset is shortened by two Int32 widths, so it is measured from
        // recordPointer itself. With Int32Size 4, an offset of 76 becomes 68 bytes past
        // recordPointer.
        offset -= 2 * EmfRecordBase.Int32Size;
        IntPtr headerPointer = new IntPtr(recordPointer.ToInt64() + offset);
        BitmapHeader header = (BitmapHeader)ReadStructure(headerPointer, typeof(BitmapHeader));
        int paletteCount = record.PaletteCount;
        uint paletteStrategy = record.PaletteStrategy;
        Rectangle bitmapRectangle = new Rectangle(record.bitmap_XPos, record.bitmap_YPos, record.bitmap_Width, record.bitmap_Height);
        Rectangle sourceRectangle = new Rectangle(record.xSrc, record.ySrc, record.cxSrc, record.cySrc);
        // Both rectangles are converted to device space and then truncated to whole pixels before
        // drawing, so fractional parts are dropped.
        sourceRectangle = Rectangle.Truncate(LogicalToDeviceRectangle(sourceRectangle));
        bitmapRectangle = Rectangle.Truncate(LogicalToDeviceRectangle(bitmapRectangle));
        Image image = CreateImageFromDib(paletteCount, paletteStrategy, recordPointer, headerPointer, header, record.barrayLength);
        // This Graphics object is used only to supply the image's PageUnit to DrawImage, and it is
        // disposed right after.
        Graphics graphics = Graphics.FromImage(image);

        // A point entry is recorded in the handle table only when the source rectangle has
        // positive height and a nonzero top. For example, a source at Y 10 with height 40 adds
        // PointRecord(10, 40).
        if (sourceRectangle.Height > 0)
        {
            Point location = sourceRectangle.Location;
            if (location.Y != 0)
            {
                location = sourceRectangle.Location;
                PointRecord point = new PointRecord(location.Y, sourceRectangle.Height);
                GetHandleTable().Add(point);
            }
        }

        GetCanvas().DrawImage(image, sourceRectangle, bitmapRectangle, graphics.PageUnit);
        graphics.Dispose();
    }

    /// <summary>
    /// Bezier points are added to the open path if there is one; otherwise they are stroked
    /// immediately with the current pen. With no open path and no pen, the record has no effect.
    /// </summary>
    private void AppendBeziers(IntPtr recordPointer)
    {
        PolyPathRecord record = default(PolyPathRecord);
        record = (PolyPathRecord)ReadStructure(recordPointer, record);
        PointF[] points = ToPointFArray(record.points);
        if (!GetGraphicsBuffer().IsPathOpen())
        {
            if (GetGraphicsBuffer().GetPen() != null)
            {
                GetCanvas().DrawBeziers(GetGraphicsBuffer().GetPen(), points);
            }
        }
        else
        {
            GetGraphicsBuffer().GetPath().AddBeziers(points);
        }
    }

    /// <summary>
    /// Follows the same rule as AppendBeziers but reads the PolyCurveRecord layout.
    /// </summary>
    private void AppendBezierPoints(IntPtr recordPointer)
    {
        PolyCurveRecord record = default(PolyCurveRecord);
        record = (PolyCurveRecord)ReadStructure(recordPointer, record);
        PointF[] points = ToPointFArray(record.points);
        if (!GetGraphicsBuffer().IsPathOpen())
        {
            if (GetGraphicsBuffer().GetPen() != null)
            {
                GetCanvas().DrawBeziers(GetGraphicsBuffer().GetPen(), points);
            }
        }
        else
        {
            GetGraphicsBuffer().GetPath().AddBeziers(points);
        }
    }

    /// <summary>
    /// Closes the points into a polygon. Inside an open path the polygon is only appended.
    /// Otherwise a temporary path using the buffer's fill mode is filled with the brush first and
    /// then outlined with the pen, so the outline is drawn over the fill.
    /// </summary>
    private void FillPolygonPath(IntPtr recordPointer)
    {
        PolyPathRecord record = default(PolyPathRecord);
        record = (PolyPathRecord)ReadStructure(recordPointer, record);
        PointF[] points = ToPointFArray(record.points);
        try
        {
            if (GetGraphicsBuffer().IsPathOpen())
            {
                GetGraphicsBuffer().GetPath().AddPolygon(points);
                return;
            }

            GraphicsPath graphicsPath = new GraphicsPath(GetGraphicsBuffer().GetFillMode());
            graphicsPath.AddPolygon(points);

            if (GetGraphicsBuffer().GetBrush() != null)
            {
                GetCanvas().FillPath(GetGraphicsBuffer().GetBrush(), graphicsPath);
            }

            if (GetGraphicsBuffer().GetPen() != null)
            {
                GetCanvas().DrawPath(GetGraphicsBuffer().GetPen(), graphicsPath);
            }

            graphicsPath.Dispose();
        }
        catch
        {
            return;
        }
    }

    /// <summary>
    /// Line equivalent of AppendBeziers: a connected polyline is drawn with the pen, or appended to
    /// the open path.
    /// </summary>
    private void AppendLines(IntPtr recordPointer)
    {
        PolyPathRecord record = default(PolyPathRecord);
        record = (PolyPathRecord)ReadStructure(recordPointer, record);
        PointF[] points = ToPointFArray(record.points);
        if (!GetGraphicsBuffer().IsPathOpen())
        {
            if (GetGraphicsBuffer().GetPen() != null)
            {
                GetCanvas().DrawLines(GetGraphicsBuffer().GetPen(), points);
            }
        }
        else
        {
            GetGraphicsBuffer().GetPath().AddLines(points);
        }
    }

    /// <summary>
    /// Same as AppendLines for the PolyCurveRecord layout.
    /// </summary>
    private void AppendLinePoints(IntPtr recordPointer)
    {
        PolyCurveRecord record = default(PolyCurveRecord);
        record = (PolyCurveRecord)ReadStructure(recordPointer, record);
        PointF[] points = ToPointFArray(record.points);
        if (!GetGraphicsBuffer().IsPathOpen())
        {
            if (GetGraphicsBuffer().GetPen() != null)
            {
                GetCanvas().DrawLines(GetGraphicsBuffer().GetPen(), points);
            }
        }
        else
        {
            GetGraphicsBuffer().GetPath().AddLines(points);
        }
    }

    /// <summary>
    /// The points pass through TransformPoints before they are drawn or appended. The raw record
    /// points also go to the native PolyBezierTo on the buffer's device context, so that context
    /// sees the same curve.
    /// </summary>
    private void AppendPolyBezier(IntPtr recordPointer)
    {
        PolyPathRecord record = default(PolyPathRecord);
        record = (PolyPathRecord)ReadStructure(recordPointer, record);
        PointF[] beziers = ToPointFArray(record.points);
        PointF[] points = TransformPoints(beziers);
        GdiNative.PolyBezierTo(GetGraphicsBuffer().GetHdc(), record.points, record.count);
        if (!GetGraphicsBuffer().IsPathOpen())
        {
            if (GetGraphicsBuffer().GetPen() != null)
            {
                GetCanvas().DrawBeziers(GetGraphicsBuffer().GetPen(), points);
            }
        }
        else
        {
            GetGraphicsBuffer().GetPath().AddBeziers(points);
        }
    }

    private void AppendPolyBezierTo(IntPtr recordPointer)
    {
        PolyCurveRecord record = default(PolyCurveRecord);
        record = (PolyCurveRecord)ReadStructure(recordPointer, record);
        PointF[] beziers = ToPointFArray(record.points);
        PointF[] points = TransformPoints(beziers);
        // The record points are converted to NativePoint values before the native call.
        NativePoint[] nativePoints = ToNativePoints(record.points);
        GdiNative.PolyBezierTo(GetGraphicsBuffer().GetHdc(), nativePoints, record.count);
        if (!GetGraphicsBuffer().IsPathOpen())
        {
            if (GetGraphicsBuffer().GetPen() != null)
            {
                GetCanvas().DrawBeziers(GetGraphicsBuffer().GetPen(), points);
            }
        }
        else
        {
            GetGraphicsBuffer().GetPath().AddBeziers(points);
        }
    }

    /// <summary>
    /// Polyline counterpart of AppendPolyBezier: the transformed points are drawn or appended as
    /// lines, and the raw points go to the native PolylineTo.
    /// </summary>
    private void AppendPolyline(IntPtr recordPointer)
    {
        PolyPathRecord record = default(PolyPathRecord);
        record = (PolyPathRecord)ReadStructure(recordPointer, record);
        PointF[] array = ToPointFArray(record.points);
        PointF[] array2 = TransformPoints(array);
        GdiNative.PolylineTo(GetGraphicsBuffer().GetHdc(), record.points, record.count);
        if (!GetGraphicsBuffer().IsPathOpen())
        {
            if (GetGraphicsBuffer().GetPen() != null)
            {
                GetCanvas().DrawLines(GetGraphicsBuffer().GetPen(), array2);
            }
        }
        else
        {
            GetGraphicsBuffer().GetPath().AddLines(array2);
        }
    }

    private void AppendPolylineTo(IntPtr recordPointer)
    {
        PolyCurveRecord record = default(PolyCurveRecord);
        record = (PolyCurveRecord)ReadStructure(recordPointer, record);
        PointF[] array = ToPointFArray(record.points);
        PointF[] array2 = TransformPoints(array);
        NativePoint[] nativePoints = ToNativePoints(record.points);
        GdiNative.PolylineTo(GetGraphicsBuffer().GetHdc(), nativePoints, record.count);
        if (!GetGraphicsBuffer().IsPathOpen())
        {
            if (GetGraphicsBuffer().GetPen() != null)
            {
                GetCanvas().DrawLines(GetGraphicsBuffer().GetPen(), array2);
            }
        }
        else
        {
            GetGraphicsBuffer().GetPath().AddLines(array2);
        }
    }

    /// <summary>
    /// Parses a poly-polygon payload laid out as a bounding rectangle, a polygon count, a total
    /// point count, one Int32 point count per polygon, and then all points. When shortPoints is
    /// true the points are read as 16-bit values.
    /// </summary>
    private void ReadPathSegments(byte[] data, bool shortPoints)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.GetString("", 3));
        }

        int offset = 0;
        int size = EmfRecordBase.Int32Size;
        ReadRectl(data, ref offset);
        int polygonCount = BitConverter.ToInt32(data, offset);
        offset += size;
        int pointCount = BitConverter.ToInt32(data, offset);
        offset += size;
        int[] counts = ReadInt32Array(data, polygonCount, ref offset);
        Point[] points = ReadPoints(data, pointCount, ref offset, shortPoints);
        int start = 0;
        GraphicsPath graphicsPath = new GraphicsPath(GetGraphicsBuffer().GetFillMode());
        // Polygons consume the shared point array in order. For counts {3, 4}, polygon 0 takes
        // points 0–2, polygon 1 takes points 3–6, and start ends at 7.
        for (int i = 0; i < polygonCount; i++)
        {
            int count = counts[i];
            PointF[] array = new PointF[count];
            int index = 0;
            for (int j = start; j < start + count; j++)
            {
                PointF pointF = points[j];
                array[index] = pointF;
                index++;
            }

            start += index;
            // Figures are added and closed only when a pen is set. With no pen the path stays
            // empty, so nothing is appended or drawn.
            if (GetGraphicsBuffer().GetPen() != null)
            {
                graphicsPath.AddLines(array);
                graphicsPath.CloseFigure();
            }
        }

        if (GetGraphicsBuffer().IsPathOpen())
        {
            // The polygons are merged into the open path with connect false, so each keeps its own
            // start point instead of being joined to the previous figure.
            GetGraphicsBuffer().GetPath().AddPath(graphicsPath, connect: false);
            return;
        }

        if (GetGraphicsBuffer().GetPen() != null)
        {
            GetCanvas().DrawPath(GetGraphicsBuffer().GetPen(), graphicsPath);
            graphicsPath.Dispose();
        }
    }

    /// <summary>
    /// Plots a single point at the record's offset after mapping it to device coordinates.
    /// </summary>
    private void DrawPointOffset(IntPtr recordPointer)
    {
        Type type = typeof(PointOffsetRecord);
        PointOffsetRecord record = (PointOffsetRecord)ReadStructure(recordPointer, type);
        float x = LogicalToDeviceX(record.offset.x);
        float y = LogicalToDeviceY(record.offset.y);
        GetCanvas().DrawPoint(x, y);
    }

    /// <summary>
    /// Outlines the record's rectangle in device space, truncated to integer coordinates.
    /// </summary>
    private void DrawTruncatedRectangle(IntPtr recordPointer)
    {
        Type type = typeof(RectangleRecord);
        RectangleRecord record = (RectangleRecord)ReadStructure(recordPointer, type);
        RectangleF rc = LogicalToDeviceRectangle(BoundsRecord.ToRectangleF(record.rcl));
        GetCanvas().DrawRectangle(Rectangle.Truncate(rc));
    }

    /// <summary>
    /// Fills the device-space rectangle at full float precision, then outlines it with coordinates
    /// cast to int. A rectangle of (1.7, 2.2, 10.9, 5.5) is filled as given and outlined as (1, 2,
    /// 10, 5).
    /// </summary>
    private void FillAndOutlineRectangle(IntPtr recordPointer)
    {
        Type type = typeof(RectangleRecord);
        RectangleRecord record = (RectangleRecord)ReadStructure(recordPointer, type);
        RectangleF rc = LogicalToDeviceRectangle(BoundsRecord.ToRectangleF(record.rcl));
        GetCanvas().FillRectangle(rc);
        GetCanvas().DrawRectangle(new Rectangle((int)rc.Left, (int)rc.Top, (int)rc.Width, (int)rc.Height));
    }

    /// <summary>
    /// Parses a poly-draw payload laid out as a bounding rectangle, a point count, the points, and
    /// then one type byte per point. The number of type bytes used is capped by what remains in the
    /// array.
    /// </summary>
    private void ReadPolyDrawPath(byte[] data, bool shortPoints)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.GetString("", 6));
        }

        int offset = 0;
        int size = EmfRecordBase.Int32Size;
        ReadRectl(data, ref offset);
        int count = BitConverter.ToInt32(data, offset);
        offset += size;
        Point[] points = ReadPoints(data, count, ref offset, shortPoints);
        int typeCount = Math.Min(points.Length, data.Length - offset);
        GetGraphicsBuffer().Reset();
        byte[] types = new byte[typeCount];
        for (int i = offset; i < offset + typeCount; i++)
        {
            // Each metafile point-type bit is mapped to the GDI+ PathPointType value: bit 1 sets
            // CloseSubpath, bit 2 sets Line, and bit 4 sets Bezier, all starting from Start (0).
            // For example, byte 3 becomes CloseSubpath|Line (0x81), and byte 4 becomes Bezier (3).
            PT_POINT_TYPE pointType = (PT_POINT_TYPE)data[i];
            PathPointType pathPointType = PathPointType.Start;
            if (((byte)pointType & 1) > 0)
            {
                pathPointType |= PathPointType.CloseSubpath;
            }

            if (((byte)pointType & 2) > 0)
            {
                pathPointType |= PathPointType.Line;
            }

            if (((byte)pointType & 4) > 0)
            {
                pathPointType |= PathPointType.Bezier;
            }

            types[i - offset] = (byte)pathPointType;
        }

        GraphicsPath graphicsPath = new GraphicsPath(points, types);
        // The fill mode is copied from the buffer so later fills of this path use the current
        // polygon fill rule.
        graphicsPath.FillMode = GetGraphicsBuffer().GetFillMode();

        if (GetGraphicsBuffer().IsPathOpen())
        {
            GetGraphicsBuffer().GetPath().AddPath(graphicsPath, connect: false);
            return;
        }

        if (GetGraphicsBuffer().GetPen() != null)
        {
            GetCanvas().DrawPath(GetGraphicsBuffer().GetPen(), graphicsPath);
            graphicsPath.Dispose();
        }
    }

    /// <summary>
    /// Stores the record's arc direction in the graphics buffer for the records that are played
    /// after it.
    /// </summary>
    private void SetAngleDirection(IntPtr recordPointer)
    {
        Type type = typeof(AngleDirectionRecord);
        AngleDirectionRecord record = (AngleDirectionRecord)ReadStructure(recordPointer, type);
        AD_ANGLEDIRECTION aD_ANGLEDIRECTION = (AD_ANGLEDIRECTION)record.arcDirection;
        GetGraphicsBuffer().SetArcDirection(aD_ANGLEDIRECTION);
    }

    /// <summary>
    /// Replaces the curves in the current path with line segments. Nothing happens when there is no
    /// path.
    /// </summary>
    private void FlattenPath(IntPtr recordPointer)
    {
        if (GetGraphicsBuffer().GetPath() != null)
        {
            GetGraphicsBuffer().GetPath().Flatten();
        }
    }

    /// <summary>
    /// Turns the current path into the outline of its stroke with the current pen. Both a path and
    /// a pen are required, or the call does nothing.
    /// </summary>
    private void WidenPath(IntPtr recordPointer)
    {
        if (GetGraphicsBuffer().GetPath() != null)
        {
            if (GetGraphicsBuffer().GetPen() != null)
            {
                GetGraphicsBuffer().GetPath().Widen(GetGraphicsBuffer().GetPen());
            }
        }
    }

    /// <summary>
    /// Builds a region from the rectangle list that follows the fixed-size ClipRegionRecord header
    /// in data. Each rectangle is mapped to device space and unioned into a region that starts
    /// empty. The region is then filled with the brush from the object table entry at
    /// record.hbrush.
    /// </summary>
    private void FillRegionFromData(byte[] data, IntPtr recordPointer)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.GetString("", 15));
        }

        Type type = typeof(ClipRegionRecord);
        ClipRegionRecord record = (ClipRegionRecord)ReadStructure(recordPointer, type);
        int headerSize = Marshal.SizeOf(type);
        int count = record.RgnData.rdh.nCount;
        int offset = headerSize;
        // Each rectangle is four Int32 values, so the byte length is nCount × Int32Size × 4,
        // capped at the bytes left after the header. With nCount 3 and Int32Size 4 this is 48
        // bytes, and the loop reads rectangles in steps of rectangleSize.
        int length = Math.Min(count * EmfRecordBase.Int32Size * 4, data.Length - offset);
        int rectangleSize = Marshal.SizeOf(typeof(BoundsRecord));
        Region region = new Region(Rectangle.Empty);
        for (int i = 0; i < length; i += rectangleSize)
        {
            RectangleF rc = BoundsRecord.ToRectangleF(ReadRectl(data, ref offset));
            rc = LogicalToDeviceRectangle(rc);
            region.Union(rc);
        }

        int brushIndex = record.hbrush;
        // The object at the brush index is used only if it is a Brush. Any other object type
        // leaves the region unfilled.
        object brushObject = GetGraphicsBuffer().GetObjectTable().GetObjects()[brushIndex];
        Brush brush = brushObject as Brush;
        if (brush != null)
        {
            GetCanvas().FillRegion(brush, region);
        }

        region.Dispose();
    }

    /// <summary>
    /// Reads the rectangle list the same way as FillRegionFromData but fills with the buffer's
    /// current brush. Nothing is painted when no brush is set, but the region is still disposed.
    /// </summary>
    private void FillRegionFromSegments(byte[] data, IntPtr recordPointer)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.GetString("", 13));
        }

        Type type = typeof(RegionRecord2);
        RegionRecord2 record = (RegionRecord2)ReadStructure(recordPointer, type);
        int headerSize = Marshal.SizeOf(type);
        int count = record.RgnData.rdh.nCount;
        int offset = headerSize;
        int length = Math.Min(count * EmfRecordBase.Int32Size * 4, data.Length - offset);
        int rectangleSize = Marshal.SizeOf(typeof(BoundsRecord));
        Region region = new Region(Rectangle.Empty);
        for (int i = 0; i < length; i += rectangleSize)
        {
            RectangleF rc = BoundsRecord.ToRectangleF(ReadRectl(data, ref offset));
            rc = LogicalToDeviceRectangle(rc);
            region.Union(rc);
        }

        if (GetGraphicsBuffer().GetBrush() != null)
        {
            GetCanvas().FillRegion(GetGraphicsBuffer().GetBrush(), region);
        }

        region.Dispose();
    }
}
