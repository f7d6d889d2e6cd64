/*
 * Replays single metafile records onto a canvas. Each Play method reads one record, either by
 * marshalling a struct from a native pointer or by parsing a byte array with readers that advance
 * a shared offset. It then converts logical coordinates to device space and acts through the
 * shared device context. Drawing records follow one pattern: while the device context is recording
 * a path, geometry is added to its current path and nothing is painted; otherwise the current pen
 * strokes and, for polygons, the current brush fills. The ...To records also pass their points to
 * the native device context handle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.Native;

internal partial class MetafileRecordPlayer : MetafileRendererBase
{
    /// <summary>
    /// Draws a bitmap record in one of two ways. If the device context has no selected image, an
    /// image is built from the pixel bits carried in the record. Otherwise the selected image is
    /// drawn, and the record only supplies the source and destination rectangles.
    /// </summary>
    private void PlayDrawImage(IntPtr recordPtr)
    {
        ImageRecord record = (ImageRecord)MarshalRecord(recordPtr, typeof(ImageRecord));
        if (GetDeviceContext().GetSelectedImage() == null)
        {
            int bitmapInfoOffset = record.BitmapInfoOffset;
            // The record's bitmap info offset is reduced by two Int32 sizes before it is added to
            // recordPtr. For example, with an Int32Size of 4 and an offset of 76, the header is
            // read at recordPtr + 68.
            bitmapInfoOffset -= 2 * MetafileRendererBase.Int32Size;
            IntPtr bitmapInfoPtr = new IntPtr(recordPtr.ToInt64() + bitmapInfoOffset);
            BitmapInfo bitmapInfo = (BitmapInfo)MarshalRecord(bitmapInfoPtr, typeof(BitmapInfo));
            int bitsOffset = record.BitsOffset;
            uint bitsSize = record.BitsSize;
            Rectangle source = new Rectangle(record.SourceX, record.SourceY, record.SourceWidth, record.SourceHeight);
            Rectangle destination = new Rectangle(record.DestX, record.DestY, record.DestWidth, record.DestHeight);
            // This branch truncates both rectangles to whole device pixels after converting them,
            // so fractional device coordinates are dropped.
            destination = Rectangle.Truncate(ToDeviceRectangle(destination));
            source = Rectangle.Truncate(ToDeviceRectangle(source));
            Image image = CreateImageFromPixels(bitsOffset, bitsSize, recordPtr, bitmapInfoPtr, bitmapInfo, record.UsageSource);
            // This Graphics is only used to read the image's PageUnit for the draw call, and it is
            // disposed right after.
            Graphics graphics = Graphics.FromImage(image);
            // A vertical span is added to the current brush only when the destination has positive
            // height and does not start at Y = 0. A destination at (10, 0, 50, 20) adds no span,
            // while one at (10, 5, 50, 20) adds a span starting at 5 with height 20.
            if (destination.Height > 0)
            {
                Point location = destination.Location;
                if (location.Y != 0)
                {
                    Point spanLocation = destination.Location;
                    VerticalSpan span = new VerticalSpan(spanLocation.Y, destination.Height);
                    GetBrush().AddVerticalSpan(span);
                }
            }
            GetCanvas().DrawImage(image, destination, source, graphics.PageUnit);
            graphics.Dispose();
            return;
        }

        // When an image is selected, each coordinate is converted on its own with the
        // X/Y/width/height helpers and kept as a float, unlike the truncated rectangles in the
        // branch above.
        RectangleF sourceRect = RectangleF.Empty;
        sourceRect.X = ToDeviceX(record.SourceX);
        sourceRect.Y = ToDeviceY(record.SourceY);
        sourceRect.Width = ToDeviceWidth(record.SourceWidth);
        sourceRect.Height = ToDeviceHeight(record.SourceHeight);
        RectangleF destinationRect = RectangleF.Empty;
        destinationRect.X = ToDeviceX(record.DestX);
        destinationRect.Y = ToDeviceY(record.DestY);
        destinationRect.Width = ToDeviceWidth(record.DestWidth);
        destinationRect.Height = ToDeviceHeight(record.DestHeight);
        GetCanvas().DrawImage((Image)GetDeviceContext().GetSelectedImage(), destinationRect, sourceRect, GetDeviceContext().GetGraphics().PageUnit);
    }

    /// <summary>
    /// Full-size point records are converted with NativeToDevicePoints, while the compact variants
    /// below use ToDevicePoints. Otherwise both forms behave the same: they add to the recording
    /// path, or stroke with the current pen, or do nothing when there is no pen.
    /// </summary>
    private void PlayBeziers(IntPtr recordPtr)
    {
        PathRecord record = (PathRecord)ReadStructFields(recordPtr, default(PathRecord));
        PointF[] points = NativeToDevicePoints(record.Points);
        if (GetDeviceContext().IsRecordingPath())
        {
            GetDeviceContext().GetCurrentPath().AddBeziers(points);
            return;
        }
        if (GetDeviceContext().GetCurrentPen() != null)
        {
            GetCanvas().DrawBeziers(GetDeviceContext().GetCurrentPen(), points);
        }
    }

    private void PlayBeziersCompact(IntPtr recordPtr)
    {
        CompactPathRecord record = (CompactPathRecord)ReadStructFields(recordPtr, default(CompactPathRecord));
        PointF[] points = ToDevicePoints(record.Points);
        if (GetDeviceContext().IsRecordingPath())
        {
            GetDeviceContext().GetCurrentPath().AddBeziers(points);
            return;
        }
        if (GetDeviceContext().GetCurrentPen() != null)
        {
            GetCanvas().DrawBeziers(GetDeviceContext().GetCurrentPen(), points);
        }
    }

    /// <summary>
    /// A polygon is filled with the current brush before it is outlined with the current pen, so
    /// the outline is painted over the fill. Either step is skipped when its tool is null.
    /// </summary>
    private void PlayPolygon(IntPtr recordPtr)
    {
        GraphicsPath path = null;
        PathRecord record = (PathRecord)ReadStructFields(recordPtr, default(PathRecord));
        PointF[] points = NativeToDevicePoints(record.Points);
        // Any exception raised while adding, filling or stroking the polygon is discarded, so the
        // record is skipped and playback goes on.
        try
        {
            if (GetDeviceContext().IsRecordingPath())
            {
                GetDeviceContext().GetCurrentPath().AddPolygon(points);
                return;
            }
            // The fill mode comes from the device context, so alternate and winding filling follow
            // the state set by earlier records.
            path = new GraphicsPath(GetDeviceContext().GetFillMode());
            path.AddPolygon(points);
            if (GetDeviceContext().GetCurrentBrush() != null)
            {
                GetCanvas().FillPath(GetDeviceContext().GetCurrentBrush(), path);
            }
            if (GetDeviceContext().GetCurrentPen() != null)
            {
                GetCanvas().DrawPath(GetDeviceContext().GetCurrentPen(), path);
            }
            path.Dispose();
        }
        catch
        {
        }
    }

    private void PlayLines(IntPtr recordPtr)
    {
        PathRecord record = (PathRecord)ReadStructFields(recordPtr, default(PathRecord));
        PointF[] points = NativeToDevicePoints(record.Points);
        if (GetDeviceContext().IsRecordingPath())
        {
            GetDeviceContext().GetCurrentPath().AddLines(points);
            return;
        }
        if (GetDeviceContext().GetCurrentPen() != null)
        {
            GetCanvas().DrawLines(GetDeviceContext().GetCurrentPen(), points);
        }
    }

    private void PlayLinesCompact(IntPtr recordPtr)
    {
        CompactPathRecord record = (CompactPathRecord)ReadStructFields(recordPtr, default(CompactPathRecord));
        PointF[] points = ToDevicePoints(record.Points);
        if (GetDeviceContext().IsRecordingPath())
        {
            GetDeviceContext().GetCurrentPath().AddLines(points);
            return;
        }
        if (GetDeviceContext().GetCurrentPen() != null)
        {
            GetCanvas().DrawLines(GetDeviceContext().GetCurrentPen(), points);
        }
    }

    /// <summary>
    /// The current point is put in front of the record's points, so the curves start at the present
    /// position. For example, three record points become four, which is one cubic segment for
    /// DrawBeziers.
    /// </summary>
    private void PlayPolyBezierTo(IntPtr recordPtr)
    {
        PathRecord record = (PathRecord)ReadStructFields(recordPtr, default(PathRecord));
        PointF[] points = NativeToDevicePoints(record.Points);
        PointF[] allPoints = PrependCurrentPoint(points);
        // The native call gets the raw record points and count, not the device-space points, and
        // it runs on the device context handle before any recording or drawing.
        GdiNative.PolyBezierTo(GetDeviceContext().GetHandle(), record.Points, record.Count);
        if (GetDeviceContext().IsRecordingPath())
        {
            GetDeviceContext().GetCurrentPath().AddBeziers(allPoints);
            return;
        }
        if (GetDeviceContext().GetCurrentPen() != null)
        {
            GetCanvas().DrawBeziers(GetDeviceContext().GetCurrentPen(), allPoints);
        }
    }

    private void PlayPolyBezierToCompact(IntPtr recordPtr)
    {
        CompactPathRecord record = (CompactPathRecord)ReadStructFields(recordPtr, default(CompactPathRecord));
        PointF[] points = ToDevicePoints(record.Points);
        PointF[] allPoints = PrependCurrentPoint(points);
        // The compact point form is converted to native points for the GDI call, while the managed
        // drawing uses the device-space copy.
        NativePoint[] nativePoints = ToNativePoints(record.Points);
        GdiNative.PolyBezierTo(GetDeviceContext().GetHandle(), nativePoints, record.Count);
        if (GetDeviceContext().IsRecordingPath())
        {
            GetDeviceContext().GetCurrentPath().AddBeziers(allPoints);
            return;
        }
        if (GetDeviceContext().GetCurrentPen() != null)
        {
            GetCanvas().DrawBeziers(GetDeviceContext().GetCurrentPen(), allPoints);
        }
    }

    /// <summary>
    /// Works like PlayPolyBezierTo, but as connected lines. The prepended current point makes the
    /// first segment run from the present position to the first record point.
    /// </summary>
    private void PlayPolylineTo(IntPtr recordPtr)
    {
        PathRecord record = (PathRecord)ReadStructFields(recordPtr, default(PathRecord));
        PointF[] points = NativeToDevicePoints(record.Points);
        PointF[] allPoints = PrependCurrentPoint(points);
        GdiNative.PolylineTo(GetDeviceContext().GetHandle(), record.Points, record.Count);
        if (GetDeviceContext().IsRecordingPath())
        {
            GetDeviceContext().GetCurrentPath().AddLines(allPoints);
            return;
        }
        if (GetDeviceContext().GetCurrentPen() != null)
        {
            GetCanvas().DrawLines(GetDeviceContext().GetCurrentPen(), allPoints);
        }
    }

    private void PlayPolylineToCompact(IntPtr recordPtr)
    {
        CompactPathRecord record = (CompactPathRecord)ReadStructFields(recordPtr, default(CompactPathRecord));
        PointF[] points = ToDevicePoints(record.Points);
        PointF[] allPoints = PrependCurrentPoint(points);
        NativePoint[] nativePoints = ToNativePoints(record.Points);
        GdiNative.PolylineTo(GetDeviceContext().GetHandle(), nativePoints, record.Count);
        if (GetDeviceContext().IsRecordingPath())
        {
            GetDeviceContext().GetCurrentPath().AddLines(allPoints);
            return;
        }
        if (GetDeviceContext().GetCurrentPen() != null)
        {
            GetCanvas().DrawLines(GetDeviceContext().GetCurrentPen(), allPoints);
        }
    }

    /// <summary>
    /// The byte layout is read in this order: a rectangle, the polygon count, the total point
    /// count, one point count per polygon, and then all points back to back.
    /// </summary>
    private void PlayPolyPolygon(byte[] data, bool compact)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 13));
        }
        int offset = 0;
        int intSize = MetafileRendererBase.Int32Size;
        ReadRectData(data, ref offset);
        int polygonCount = BitConverter.ToInt32(data, offset);
        offset += intSize;
        int pointCount = BitConverter.ToInt32(data, offset);
        offset += intSize;
        int[] polygonPointCounts = ReadInt32Array(data, polygonCount, ref offset);
        Point[] points = ReadPointArray(data, pointCount, ref offset, compact);
        int start = 0;
        GraphicsPath path = new GraphicsPath(GetDeviceContext().GetFillMode());
        // Points are split into polygons in order. For example, counts [3, 4] take points 0–2 for
        // the first polygon and 3–6 for the second. Each polygon becomes a closed figure.
        for (int polygon = 0; polygon < polygonCount; polygon++)
        {
            int count = polygonPointCounts[polygon];
            PointF[] polygonPoints = new PointF[count];
            int copied = 0;
            for (int index = start; index < start + count; index++)
            {
                polygonPoints[copied] = points[index];
                copied++;
            }
            start += copied;
            // Figures are added only when a current pen exists. With no pen the path stays empty,
            // even when it is appended to a recording path.
            if (GetDeviceContext().GetCurrentPen() != null)
            {
                path.AddLines(polygonPoints);
                path.CloseFigure();
            }
        }
        if (GetDeviceContext().IsRecordingPath())
        {
            GetDeviceContext().GetCurrentPath().AddPath(path, false);
            return;
        }
        if (GetDeviceContext().GetCurrentPen() != null)
        {
            GetCanvas().DrawPath(GetDeviceContext().GetCurrentPen(), path);
            path.Dispose();
        }
    }

    private void PlayTranslate(IntPtr recordPtr)
    {
        OffsetRecord record = (OffsetRecord)MarshalRecord(recordPtr, typeof(OffsetRecord));
        float x = ToDeviceX(record.Offset.X);
        float y = ToDeviceY(record.Offset.Y);
        GetCanvas().TranslateTransform(x, y);
    }

    private void PlayRectangle(IntPtr recordPtr)
    {
        RectangleRecord record = (RectangleRecord)MarshalRecord(recordPtr, typeof(RectangleRecord));
        RectangleF rectangle = ToDeviceRectangle(NativeRect.ToRectangleF(record.Rect));
        GetCanvas().DrawRectangle(Rectangle.Truncate(rectangle));
    }

    private void PlayRectangleWithBounds(IntPtr recordPtr)
    {
        RectangleRecord record = (RectangleRecord)MarshalRecord(recordPtr, typeof(RectangleRecord));
        RectangleF rectangle = ToDeviceRectangle(NativeRect.ToRectangleF(record.Rect));
        GetCanvas().SetBounds(rectangle);
        GetCanvas().DrawRectangle(new Rectangle((int)rectangle.Left, (int)rectangle.Top, (int)rectangle.Width, (int)rectangle.Height));
    }

    /// <summary>
    /// Reads a rectangle, a point count, the points, and then one type byte per point. These type
    /// bytes are turned into GDI+ path point types.
    /// </summary>
    private void PlayPath(byte[] data, bool compact)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 15));
        }
        int offset = 0;
        ReadRectData(data, ref offset);
        int pointCount = BitConverter.ToInt32(data, offset);
        offset += MetafileRendererBase.Int32Size;
        Point[] points = ReadPointArray(data, pointCount, ref offset, compact);
        // The number of type bytes read is capped by the bytes left after the points, so a short
        // buffer cannot be read past its end.
        int count = Math.Min(points.Length, data.Length - offset);
        GetDeviceContext().PreparePath();
        byte[] types = new byte[count];
        for (int index = 0; index < count; index++)
        {
            PT_POINT_TYPE pointType = (PT_POINT_TYPE)data[offset + index];
            // Each type starts as Start (0) and has flags added to it. A byte with both the line
            // and close-figure flags becomes Line | CloseSubpath, and one with no known flag stays
            // a figure start.
            PathPointType pathType = PathPointType.Start;
            if ((pointType & PT_POINT_TYPE.PT_CLOSEFIGURE) != 0)
            {
                pathType |= PathPointType.CloseSubpath;
            }
            if ((pointType & PT_POINT_TYPE.PT_LINETO) != 0)
            {
                pathType |= PathPointType.Line;
            }
            if ((pointType & PT_POINT_TYPE.PT_BEZIERTO) != 0)
            {
                pathType |= PathPointType.Bezier;
            }
            types[index] = (byte)pathType;
        }
        GraphicsPath path = new GraphicsPath(points, types);
        path.FillMode = GetDeviceContext().GetFillMode();
        if (GetDeviceContext().IsRecordingPath())
        {
            GetDeviceContext().GetCurrentPath().AddPath(path, false);
            return;
        }
        if (GetDeviceContext().GetCurrentPen() != null)
        {
            GetCanvas().DrawPath(GetDeviceContext().GetCurrentPen(), path);
            path.Dispose();
        }
    }

    /// <summary>
    /// The raw direction value is cast straight to the enum and stored on the device context
    /// without any range check.
    /// </summary>
    private void PlaySetArcDirection(IntPtr recordPtr)
    {
        AngleDirectionRecord record = (AngleDirectionRecord)MarshalRecord(recordPtr, typeof(AngleDirectionRecord));
        AD_ANGLEDIRECTION direction = (AD_ANGLEDIRECTION)record.Direction;
        GetDeviceContext().SetArcDirection(direction);
    }

    /// <summary>
    /// Flattening only happens when a current path exists. Otherwise the record has no effect.
    /// </summary>
    private void PlayFlattenPath(IntPtr recordPtr)
    {
        if (GetDeviceContext().GetCurrentPath() != null)
        {
            GetDeviceContext().GetCurrentPath().Flatten();
        }
    }

    /// <summary>
    /// Widening needs both a current path and a current pen, because the pen's width and style set
    /// the outline of the widened path.
    /// </summary>
    private void PlayWidenPath(IntPtr recordPtr)
    {
        if (GetDeviceContext().GetCurrentPath() != null && GetDeviceContext().GetCurrentPen() != null)
        {
            GetDeviceContext().GetCurrentPath().Widen(GetDeviceContext().GetCurrentPen());
        }
    }

    /// <summary>
    /// The region data follows the marshalled record struct. Its rectangles are unioned, and the
    /// region is filled with the brush found at the record's index in the object table.
    /// </summary>
    private void PlayFillRegion(byte[] data, IntPtr recordPtr)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 2));
        }
        Type recordType = typeof(PaintRegionRecord);
        PaintRegionRecord record = (PaintRegionRecord)MarshalRecord(recordPtr, recordType);
        int recordSize = Marshal.SizeOf(recordType);
        int rectCount = record.RegionData.Header.RectCount;
        int offset = recordSize;
        // Each rectangle is four Int32 values, and the total is capped by the bytes left in data.
        // For example, 3 rectangles with 4-byte integers give 48 bytes, and so three loop passes.
        int dataLength = Math.Min(rectCount * MetafileRendererBase.Int32Size * 4, data.Length - offset);
        int rectSize = Marshal.SizeOf(typeof(NativeRect));
        Region region = new Region(Rectangle.Empty);
        // The loop counts bytes by rectSize, while ReadRectData moves offset forward to the next
        // rectangle.
        for (int read = 0; read < dataLength; read += rectSize)
        {
            RectangleF rectangle = NativeRect.ToRectangleF(ReadRectData(data, ref offset));
            rectangle = ToDeviceRectangle(rectangle);
            region.Union(rectangle);
        }
        int brushIndex = record.BrushIndex;
        object brushObject = GetDeviceContext().GetObjectTable().GetObjects()[brushIndex];
        // If the table entry at that index is not a Brush, nothing is painted, but the region is
        // still disposed.
        Brush brush = brushObject as Brush;
        if (brush != null)
        {
            GetCanvas().FillRegion(brush, region);
        }
        region.Dispose();
    }

    /// <summary>
    /// Uses the same rectangle-union steps as PlayFillRegion, but it reads its header through
    /// CellEntry and fills with the device context's current brush instead of an indexed object.
    /// </summary>
    private void PlayRegionUnion(byte[] data, IntPtr recordPtr)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 7));
        }
        Type recordType = typeof(CellEntry);
        CellEntry record = (CellEntry)MarshalRecord(recordPtr, recordType);
        int recordSize = Marshal.SizeOf(recordType);
        int rectCount = record.Style.Header.RectCount;
        int offset = recordSize;
        int dataLength = Math.Min(rectCount * MetafileRendererBase.Int32Size * 4, data.Length - offset);
        int rectSize = Marshal.SizeOf(typeof(NativeRect));
        Region region = new Region(Rectangle.Empty);
        for (int read = 0; read < dataLength; read += rectSize)
        {
            RectangleF rectangle = NativeRect.ToRectangleF(ReadRectData(data, ref offset));
            rectangle = ToDeviceRectangle(rectangle);
            region.Union(rectangle);
        }
        // When there is no current brush, the unioned region is built and then disposed without
        // being painted.
        if (GetDeviceContext().GetCurrentBrush() != null)
        {
            GetCanvas().FillRegion(GetDeviceContext().GetCurrentBrush(), region);
        }
        region.Dispose();
    }
}
