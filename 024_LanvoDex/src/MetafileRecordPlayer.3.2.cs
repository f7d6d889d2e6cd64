/*
 * Replays metafile drawing records onto a canvas, one method per record kind, each reading its
 * record from a native pointer or a byte buffer. Coordinates go through the ToDevice and
 * TransformRectangleToDevice helpers before they are used. The shared device context decides where
 * the geometry goes: while a path bracket is open, shapes are appended to its current path instead
 * of drawn. Otherwise they are stroked with the current pen and, for filled shapes, filled with
 * the current brush. Clip, transform, arc direction and the brush store are also updated through
 * the device context and the canvas.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

using LanvoDex.Native;

internal partial class MetafileRecordPlayer : DataSizes
{
    /// <summary>
    /// Draws a stretched bitmap record, preferring a bitmap already selected into the device
    /// context over the bits embedded in the record.
    /// </summary>
    private void DrawBitmapRecord(IntPtr bits)
    {
        var bitmapStruct = (StretchBitmapRecord)ReadStructure(bits, typeof(StretchBitmapRecord));

        // With a selected bitmap, source and destination are converted one component at a time and
        // drawn in the target graphics' page unit, and the embedded bitmap is never loaded.
        if (GetDeviceContext().SelectedBitmap() != null)
        {
            RectangleF sourceRegion = RectangleF.Empty;
            sourceRegion.X = ToDeviceX((float)bitmapStruct.SourceX);
            sourceRegion.Y = ToDeviceY((float)bitmapStruct.SourceY);
            sourceRegion.Width = ToDeviceWidth((float)bitmapStruct.SourceWidth);
            sourceRegion.Height = ToDeviceHeight((float)bitmapStruct.SourceHeight);

            RectangleF locationRegion = RectangleF.Empty;
            locationRegion.X = ToDeviceX((float)bitmapStruct.DestX);
            locationRegion.Y = ToDeviceY((float)bitmapStruct.DestY);
            locationRegion.Width = ToDeviceWidth((float)bitmapStruct.DestWidth);
            locationRegion.Height = ToDeviceHeight((float)bitmapStruct.DestHeight);

            Canvas().DrawImage((Image)GetDeviceContext().SelectedBitmap(), locationRegion, sourceRegion, GetDeviceContext().TargetGraphics().PageUnit);
            return;
        }

        // The header position is measured from bits after stepping back two ints, so with IntSize
        // 4 a BitmapInfoOffset of 100 reads the header at bits + 92.
        int headerOffset = bitmapStruct.BitmapInfoOffset - 2 * DataSizes.IntSize;
        IntPtr headerPointer = new IntPtr(bits.ToInt64() + headerOffset);
        var header = (ISegmentSource)ReadStructure(headerPointer, typeof(ISegmentSource));

        Rectangle sourceRectangle = new Rectangle(bitmapStruct.SourceX, bitmapStruct.SourceY, bitmapStruct.SourceWidth, bitmapStruct.SourceHeight);
        Rectangle destRectangle = new Rectangle(bitmapStruct.DestX, bitmapStruct.DestY, bitmapStruct.DestWidth, bitmapStruct.DestHeight);

        // Unlike the selected-bitmap branch, whole rectangles are transformed and then truncated,
        // so 10.9 becomes 10.
        destRectangle = Rectangle.Truncate(TransformRectangleToDevice(destRectangle));
        sourceRectangle = Rectangle.Truncate(TransformRectangleToDevice(sourceRectangle));

        Image bitmap = LoadBitmap(bitmapStruct.BitsOffset, bitmapStruct.BitsSize, bits, headerPointer, header, bitmapStruct.Usage);
        // This Graphics is used only to supply the page unit for DrawImage and is disposed right
        // after the draw.
        Graphics graphics = Graphics.FromImage(bitmap);

        // A destination at Y 0 or with zero height records nothing; otherwise its Y and height are
        // added to the brush store, e.g. Y 40 and height 25 give PointSizeF(40, 25).
        if (destRectangle.Height > 0 && destRectangle.Location.Y != 0)
        {
            Point location = destRectangle.Location;
            GetBrushStore().Add(new PointSizeF((float)location.Y, (float)destRectangle.Height));
        }

        Canvas().DrawImage(bitmap, destRectangle, sourceRectangle, graphics.PageUnit);
        graphics.Dispose();
    }

    /// <summary>
    /// Reads 32-bit points; inside a path bracket they extend the current path, otherwise they are
    /// stroked only if a pen is selected, and nothing is drawn without one.
    /// </summary>
    private void DrawBezierRecord(IntPtr bits)
    {
        var path = (PointListRecord)ReadStructureFields(bits, default(PointListRecord));
        PointF[] poins = ToPoints(path.Points);

        if (GetDeviceContext().InPathBracket())
        {
            GetDeviceContext().CurrentPath().AddBeziers(poins);
            return;
        }

        if (GetDeviceContext().CurrentPen() != null)
        {
            Canvas().DrawBeziers(GetDeviceContext().CurrentPen(), poins);
        }
    }

    /// <summary>
    /// Same flow as DrawBezierRecord, but the record holds 16-bit points converted by ToPoints16.
    /// </summary>
    private void DrawBezier16Record(IntPtr bits)
    {
        var path = (PolygonRecord)ReadStructureFields(bits, default(PolygonRecord));
        PointF[] points = ToPoints16(path.Points);

        if (GetDeviceContext().InPathBracket())
        {
            GetDeviceContext().CurrentPath().AddBeziers(points);
            return;
        }

        if (GetDeviceContext().CurrentPen() != null)
        {
            Canvas().DrawBeziers(GetDeviceContext().CurrentPen(), points);
        }
    }

    /// <summary>
    /// Builds the polygon with the context's fill mode, fills it first and then strokes it, so the
    /// outline lies on top of the fill.
    /// </summary>
    private void FillPolygonRecord(IntPtr bits)
    {
        var polygonStruct = (PointListRecord)ReadStructureFields(bits, default(PointListRecord));
        PointF[] points = ToPoints(polygonStruct.Points);

        // Any exception in adding, filling or stroking is discarded, so this record draws nothing
        // further and playback goes on.
        try
        {
            if (GetDeviceContext().InPathBracket())
            {
                GetDeviceContext().CurrentPath().AddPolygon(points);
                return;
            }

            GraphicsPath path = new GraphicsPath(GetDeviceContext().FillMode());
            path.AddPolygon(points);

            if (GetDeviceContext().CurrentBrush() != null)
            {
                Canvas().FillPath(GetDeviceContext().CurrentBrush(), path);
            }

            if (GetDeviceContext().CurrentPen() != null)
            {
                Canvas().DrawPath(GetDeviceContext().CurrentPen(), path);
            }

            path.Dispose();
        }
        catch
        {
        }
    }

    /// <summary>
    /// Open polyline: no closing segment is added, and only the pen is used, never the brush.
    /// </summary>
    private void DrawPolyLineRecord(IntPtr bits)
    {
        var path = (PointListRecord)ReadStructureFields(bits, default(PointListRecord));
        PointF[] poins = ToPoints(path.Points);

        if (GetDeviceContext().InPathBracket())
        {
            GetDeviceContext().CurrentPath().AddLines(poins);
            return;
        }

        if (GetDeviceContext().CurrentPen() != null)
        {
            Canvas().DrawLines(GetDeviceContext().CurrentPen(), poins);
        }
    }

    private void DrawPolyLine16Record(IntPtr bits)
    {
        var path = (PolygonRecord)ReadStructureFields(bits, default(PolygonRecord));
        PointF[] points = ToPoints16(path.Points);

        if (GetDeviceContext().InPathBracket())
        {
            GetDeviceContext().CurrentPath().AddLines(points);
            return;
        }

        if (GetDeviceContext().CurrentPen() != null)
        {
            Canvas().DrawLines(GetDeviceContext().CurrentPen(), points);
        }
    }

    /// <summary>
    /// The points used for drawing come from WithCurrentPosition, while the native PolyBezierTo
    /// gets the raw record points on the context handle.
    /// </summary>
    private void DrawPolyBezierToRecord(IntPtr bits)
    {
        var pathStruct = (PointListRecord)ReadStructureFields(bits, default(PointListRecord));

        PointF[] points = ToPoints(pathStruct.Points);
        // points2 is built before the native call runs, so it reflects the state as it stood
        // before this record.
        PointF[] points2 = WithCurrentPosition(points);
        GdiNative.PolyBezierTo(GetDeviceContext().Handle(), pathStruct.Points, pathStruct.Count);

        if (GetDeviceContext().InPathBracket())
        {
            GetDeviceContext().CurrentPath().AddBeziers(points2);
            return;
        }

        if (GetDeviceContext().CurrentPen() != null)
        {
            Canvas().DrawBeziers(GetDeviceContext().CurrentPen(), points2);
        }
    }

    private void DrawPolyBezierTo16Record(IntPtr bits)
    {
        var pathStruct = (PolygonRecord)ReadStructureFields(bits, default(PolygonRecord));

        PointF[] points = ToPoints16(pathStruct.Points);
        PointF[] points2 = WithCurrentPosition(points);
        // The native call needs 32-bit points, so the 16-bit record points are widened first; the
        // 32-bit variant passes its points straight through.
        EmfPointConverter[] pointStruct = WidenPoints(pathStruct.Points);
        GdiNative.PolyBezierTo(GetDeviceContext().Handle(), pointStruct, pathStruct.Count);

        if (GetDeviceContext().InPathBracket())
        {
            GetDeviceContext().CurrentPath().AddBeziers(points2);
            return;
        }

        if (GetDeviceContext().CurrentPen() != null)
        {
            Canvas().DrawBeziers(GetDeviceContext().CurrentPen(), points2);
        }
    }

    /// <summary>
    /// Line counterpart of DrawPolyBezierToRecord, with the same order of WithCurrentPosition,
    /// native call, then path or pen.
    /// </summary>
    private void DrawPolylineToRecord(IntPtr bits)
    {
        var pathStruct = (PointListRecord)ReadStructureFields(bits, default(PointListRecord));

        PointF[] points = ToPoints(pathStruct.Points);
        PointF[] points2 = WithCurrentPosition(points);
        GdiNative.PolylineTo(GetDeviceContext().Handle(), pathStruct.Points, pathStruct.Count);

        if (GetDeviceContext().InPathBracket())
        {
            GetDeviceContext().CurrentPath().AddLines(points2);
            return;
        }

        if (GetDeviceContext().CurrentPen() != null)
        {
            Canvas().DrawLines(GetDeviceContext().CurrentPen(), points2);
        }
    }

    private void DrawPolylineTo16Record(IntPtr bits)
    {
        var path = (PolygonRecord)ReadStructureFields(bits, default(PolygonRecord));

        PointF[] points = ToPoints16(path.Points);
        PointF[] pointfArray2 = WithCurrentPosition(points);
        EmfPointConverter[] ptStruct = WidenPoints(path.Points);
        GdiNative.PolylineTo(GetDeviceContext().Handle(), ptStruct, path.Count);

        if (GetDeviceContext().InPathBracket())
        {
            GetDeviceContext().CurrentPath().AddLines(pointfArray2);
            return;
        }

        if (GetDeviceContext().CurrentPen() != null)
        {
            Canvas().DrawLines(GetDeviceContext().CurrentPen(), pointfArray2);
        }
    }

    #region private methods
    /// <summary>
    /// Parses a poly-polygon buffer laid out as bounds, polygon count, point count, one int size
    /// per polygon, then all points, compact or full.
    /// </summary>
    private void ReadPathRecord(byte[] points, bool isCompact)
    {
        if (points == null)
        {
            throw new ArgumentNullException();
        }

        int offset = 0;
        int intSize = DataSizes.IntSize;
        ReadBounds(points, ref offset);
        int polygonCount = BitConverter.ToInt32(points, offset);
        offset += intSize;
        int pointCount = BitConverter.ToInt32(points, offset);
        offset += intSize;
        int[] polygonSizes = ReadInt32Array(points, polygonCount, ref offset);
        Point[] allPoints = ReadPoints(points, pointCount, ref offset, isCompact);
        int start = 0;
        GraphicsPath path = new GraphicsPath(GetDeviceContext().FillMode());

        // Polygons take consecutive runs of the shared point list: sizes [3, 4] take points 0 to
        // 2, then 3 to 6.
        for (int index = 0; index < polygonCount; index++)
        {
            int size = polygonSizes[index];
            PointF[] polygon = new PointF[size];
            int count = 0;
            int end = start + size;
            for (int pointIndex = start; pointIndex < end; pointIndex++)
            {
                polygon[count] = allPoints[pointIndex];
                count++;
            }
            start += count;

            // Figures are added only while a pen is selected, so with no pen the path stays empty,
            // even inside a bracket.
            if (GetDeviceContext().CurrentPen() != null)
            {
                // Each polygon becomes its own closed figure, so its last point joins back to its
                // first.
                path.AddLines(polygon);
                path.CloseFigure();
            }
        }

        if (GetDeviceContext().InPathBracket())
        {
            GetDeviceContext().CurrentPath().AddPath(path, false);
            return;
        }

        if (GetDeviceContext().CurrentPen() != null)
        {
            Canvas().DrawPath(GetDeviceContext().CurrentPen(), path);
            // The path is disposed only after drawing; when it is added to a bracket, it is passed
            // to AddPath instead.
            path.Dispose();
        }
    }

    /// <summary>
    /// Converts the record offset to device units and applies it as a translation to the canvas
    /// transform.
    /// </summary>
    private void ApplyTranslationRecord(IntPtr bits)
    {
        var offsetStruct = (OffsetRecord)ReadStructure(bits, typeof(OffsetRecord));
        float offsetX = ToDeviceX((float)offsetStruct.Offset.X);
        float offsetY = ToDeviceY((float)offsetStruct.Offset.Y);
        Canvas().TranslateTransform(offsetX, offsetY);
    }

    /// <summary>
    /// Despite the name, this only sets the canvas clip to the transformed record bounds, truncated
    /// to whole pixels.
    /// </summary>
    private void DrawRectangleRecord(IntPtr bits)
    {
        var clipStruct = (ClipBoundsRecord)ReadStructure(bits, typeof(ClipBoundsRecord));
        RectangleF rect = TransformRectangleToDevice(BoundingBox3.ToRectangleF(clipStruct.Bounds));
        Canvas().SetClip(Rectangle.Truncate(rect));
    }

    /// <summary>
    /// Sets the canvas bounds to the unrounded rectangle, then clips to the same rectangle with
    /// each component cast to int.
    /// </summary>
    private void DrawRectangleWithBoundsRecord(IntPtr bits)
    {
        var clipStruct = (ClipBoundsRecord)ReadStructure(bits, typeof(ClipBoundsRecord));
        RectangleF rect = TransformRectangleToDevice(BoundingBox3.ToRectangleF(clipStruct.Bounds));

        Canvas().SetBounds(rect);
        Canvas().SetClip(new Rectangle((int)rect.Left, (int)rect.Top, (int)rect.Width, (int)rect.Height));
    }

    /// <summary>
    /// Parses a buffer of bounds, point count, points, then one type byte per point, and turns it
    /// into a GraphicsPath with the context's fill mode.
    /// </summary>
    private void BuildGraphicsPath(byte[] points, bool isCompact)
    {
        if (points == null)
        {
            throw new ArgumentNullException();
        }

        int offset = 0;
        int intSize = DataSizes.IntSize;
        ReadBounds(points, ref offset);
        int pointCount = BitConverter.ToInt32(points, offset);
        offset += intSize;
        Point[] pathPoints = ReadPoints(points, pointCount, ref offset, isCompact);
        // The type count is capped by the bytes left after the points: 10 points with 8 bytes left
        // gives 8.
        int typeCount = Math.Min(pathPoints.Length, points.Length - offset);
        GetDeviceContext().SyncState();
        byte[] types = new byte[typeCount];

        // Each byte's flags map onto GDI+ path types starting from Start: bit 1 adds CloseSubpath,
        // bit 2 Line, bit 4 Bezier. A byte of 6 gives Line or Bezier, which equals Bezier.
        for (int index = offset; index < typeCount; index += intSize)
        {
            PT_POINT_TYPE pointType = (PT_POINT_TYPE)points[index];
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

            // Entries the loop never writes stay 0, which is PathPointType.Start.
            types[index] = (byte)type;
        }

        GraphicsPath path = new GraphicsPath(pathPoints, types);
        path.FillMode = GetDeviceContext().FillMode();

        if (GetDeviceContext().InPathBracket())
        {
            GetDeviceContext().CurrentPath().AddPath(path, false);
            return;
        }

        if (GetDeviceContext().CurrentPen() != null)
        {
            Canvas().DrawPath(GetDeviceContext().CurrentPen(), path);
            path.Dispose();
        }
    }

    /// <summary>
    /// Casts the raw direction value to the enum unchecked and stores it on the device context for
    /// later arcs.
    /// </summary>
    private void SetArcDirectionRecord(IntPtr bits)
    {
        var directionStruct = (ArcDirectionRecord)ReadStructure(bits, typeof(ArcDirectionRecord));

        var dir = (AD_ANGLEDIRECTION)directionStruct.Direction;
        GetDeviceContext().SetArcDirection(dir);
    }

    /// <summary>
    /// Flattens the current path in place, turning curves into line segments; with no path open it
    /// does nothing.
    /// </summary>
    private void FlattenPathRecord(IntPtr bits)
    {
        if (GetDeviceContext().CurrentPath() != null)
        {
            GetDeviceContext().CurrentPath().Flatten();
        }
    }

    /// <summary>
    /// Needs both a current path and a pen; Widen replaces the path with the outline the pen would
    /// stroke.
    /// </summary>
    private void WidenPathRecord(IntPtr bits)
    {
        if (GetDeviceContext().CurrentPath() == null)
        {
            return;
        }

        if (GetDeviceContext().CurrentPen() != null)
        {
            GetDeviceContext().CurrentPath().Widen(GetDeviceContext().CurrentPen());
        }
    }

    /// <summary>
    /// Builds a region by unioning the record's rectangles in device space and fills it with the
    /// brush named by the record's index in the object table.
    /// </summary>
    private void FillRegionRecord(byte[] points, IntPtr bits)
    {
        if (points == null)
        {
            throw new ArgumentNullException();
        }

        Type structType = typeof(RegionFillRecord);
        var fillStruct = (RegionFillRecord)ReadStructure(bits, structType);
        // The rectangles begin right after the marshaled record struct.
        int offset = Marshal.SizeOf(structType);
        int rectCount = fillStruct.Region.Header.RectCount;
        // Bytes to read are four ints per rectangle, capped by the buffer: 3 rectangles with
        // IntSize 4 give 48 bytes, or fewer if the buffer ends first.
        int length = Math.Min(rectCount * DataSizes.IntSize * 4, points.Length - offset);
        int rectSize = Marshal.SizeOf(typeof(BoundingBox3));
        Region region = new Region(Rectangle.Empty);

        // ReadBounds advances offset by ref, so each pass reads the next rectangle while index
        // counts bytes in rectSize steps.
        for (int index = 0; index < length; index += rectSize)
        {
            RectangleF rect = BoundingBox3.ToRectangleF(ReadBounds(points, ref offset));
            rect = TransformRectangleToDevice(rect);
            region.Union(rect);
        }

        int fillingIndex = fillStruct.BrushIndex;
        // The object-table entry at BrushIndex may be any object; if it is not a Brush, the region
        // is built but never filled.
        object fillingObj = GetDeviceContext().Objects().Table()[fillingIndex];
        var fillingBrush = fillingObj as Brush;

        if (fillingBrush != null)
        {
            Canvas().FillRegion(fillingBrush, region);
        }

        region.Dispose();
    }

    /// <summary>
    /// Same rectangle parsing as FillRegionRecord, but the header comes from ViewportState and the
    /// fill uses the current brush, if any.
    /// </summary>
    private void ReadRegionRecord(byte[] points, IntPtr bits)
    {
        if (points == null)
        {
            throw new ArgumentNullException();
        }

        Type structType = typeof(ViewportState);
        var regionStruct = (ViewportState)ReadStructure(bits, structType);
        int offset = Marshal.SizeOf(structType);
        int rectCount = regionStruct.Owner.Header.RectCount;
        int length = Math.Min(rectCount * DataSizes.IntSize * 4, points.Length - offset);
        int rectSize = Marshal.SizeOf(typeof(BoundingBox3));
        Region region = new Region(Rectangle.Empty);

        for (int index = 0; index < length; index += rectSize)
        {
            RectangleF borderLine = BoundingBox3.ToRectangleF(ReadBounds(points, ref offset));
            borderLine = TransformRectangleToDevice(borderLine);
            region.Union(borderLine);
        }

        if (GetDeviceContext().CurrentBrush() != null)
        {
            Canvas().FillRegion(GetDeviceContext().CurrentBrush(), region);
        }

        region.Dispose();
    }

    #endregion
}
