/*
 * Plays back individual metafile records by mirroring each one into the native device context
 * through GdiNative calls and into a managed model held by the device context, which tracks the
 * object table, selected pen and brush, fill mode, current point and open path. Pen and brush
 * records build GDI+ objects and store them in the object table under the index the record
 * carries, and select and delete records later find them by that same index. Drawing records
 * either append geometry to the open path while IsInPath is set, between BeginPath and EndPath, or
 * draw straight onto the canvas with the selected pen and brush. Mapping, window and viewport
 * records only change the native device context.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Native;

internal partial class MetafileRecordPlayer : MetafileRendererBase
{
    private void SelectPen(nint record)
    {
        LogPen logPen = default(LogPen);
        logPen = (LogPen)ReadStructFields(record, logPen);

        // The style word packs four fields: pen type in 0xF0000, join in 0xF000, end cap in 0xF00
        // and dash style in 0xF.
        PS_PEN_TYPE penType = (PS_PEN_TYPE)(logPen.Style & 0xF0000);
        float width = logPen.Width;
        // Only geometric pens have their width converted to device units; other pens keep the
        // width from the record.
        if (penType == PS_PEN_TYPE.PS_GEOMETRIC)
        {
            width = ToDeviceWidth(width);
        }

        Color color = ColorTranslator.FromWin32(logPen.Color);
        Pen pen = new Pen(color, width);

        float miterLimit;
        // The miter limit comes from the native device context's current setting, not from the
        // record.
        if (GdiNative.GetMiterLimit(GetDeviceContext().GetHdc(), out miterLimit))
        {
            pen.MiterLimit = miterLimit;
        }

        PS_PEN_STYLE penStyle = (PS_PEN_STYLE)(logPen.Style & 0xF);
        // Values 0 to 4 are cast straight to DashStyle because GDI's solid, dash, dot, dash-dot
        // and dash-dot-dot share that numbering. Value 5 gives a transparent pen. Higher values
        // keep the default solid style.
        if ((int)penStyle < 5)
        {
            pen.DashStyle = (DashStyle)penStyle;
        }
        else if ((int)penStyle == 5)
        {
            pen.Color = Color.Transparent;
        }

        // Only EndCap is set; the start cap keeps its default.
        PS_PEN_CAP_STYLE capStyle = (PS_PEN_CAP_STYLE)(logPen.Style & 0xF00);
        if (capStyle == PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND)
        {
            pen.EndCap = LineCap.Round;
        }
        else if (capStyle == PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE)
        {
            pen.EndCap = LineCap.Square;
        }
        else if (capStyle == PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT)
        {
            pen.EndCap = LineCap.Flat;
        }

        PS_PEN_JOIN_STYLE joinStyle = (PS_PEN_JOIN_STYLE)(logPen.Style & 0xF000);
        if (joinStyle == PS_PEN_JOIN_STYLE.PS_JOIN_ROUND)
        {
            pen.LineJoin = LineJoin.Round;
        }
        else if (joinStyle == PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL)
        {
            pen.LineJoin = LineJoin.Bevel;
        }
        else if (joinStyle == PS_PEN_JOIN_STYLE.PS_JOIN_MITER)
        {
            pen.LineJoin = LineJoin.Miter;
        }

        // Storing does not select the pen; a later select record that names this index does that.
        GetDeviceContext().GetObjectTable().Store(pen, logPen.PenIndex);
    }

    private void SelectGdiObject(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }

        // The first four bytes of the record data hold the object-table index.
        int index = BitConverter.ToInt32(data, 0);
        object gdiObject = GetDeviceContext().GetObjectTable().Get(index);
        GetDeviceContext().SelectObject(gdiObject);

        // Fonts are also copied into currentFont, so text drawing gets the font directly.
        if (gdiObject is FontHolder)
        {
            currentFont = (gdiObject as FontHolder).GetFont();
        }
    }

    private void DeleteGdiObject(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }

        int index = BitConverter.ToInt32(data, 0);
        // The object leaves the table before the device context deletes it, so later lookups of
        // this index no longer find it.
        object gdiObject = GetDeviceContext().GetObjectTable().Remove(index);
        GetDeviceContext().DeleteObject(gdiObject);
    }

    private void CreateBrush(nint record)
    {
        BrushRecord brushRecord = (BrushRecord)MarshalRecord(record, typeof(BrushRecord));
        Brush brush = null;
        Color color = ColorTranslator.FromWin32(brushRecord.LogBrush.Color);

        // Only solid, null and hatched styles produce a brush; for any other style nothing is
        // stored under the index.
        switch (brushRecord.LogBrush.Style)
        {
            case BS_BRUSH_STYLE.BS_SOLID:
                brush = new SolidBrush(color);
                break;
            case BS_BRUSH_STYLE.BS_NULL:
                // Color.Empty has zero alpha, so FillPath treats this brush as transparent and
                // skips the fill.
                brush = new SolidBrush(Color.Empty);
                break;
            case BS_BRUSH_STYLE.BS_HATCHED:
                // GDI hatch numbers 0 to 5 (horizontal through diagonal cross) match the first six
                // HatchStyle values, so a direct cast is used.
                HatchStyle hatchStyle = (HatchStyle)(int)brushRecord.LogBrush.Hatch;
                // The background is read from the native context when the brush is created, so a
                // later background change does not affect this brush.
                int backColor = GdiNative.GetBkColor(GetDeviceContext().GetHdc());
                Color background = ColorTranslator.FromWin32(backColor);
                brush = new HatchBrush(hatchStyle, color, background);
                break;
        }

        if (brush != null)
        {
            GetDeviceContext().GetObjectTable().Store(brush, brushRecord.BrushIndex);
        }
    }

    private void SetPolyFillMode(nint record)
    {
        ModeRecord modeRecord = (ModeRecord)MarshalRecord(record, typeof(ModeRecord));
        // GDI numbers ALTERNATE 1 and WINDING 2, while FillMode numbers Alternate 0 and Winding 1.
        // For example, a record mode of 2 becomes Winding.
        FillMode fillMode = (FillMode)(modeRecord.Mode - 1);
        GetDeviceContext().SetFillMode(fillMode);
    }

    private void FillPolyPolygon(byte[] data, bool compact)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }

        int offset = 0;
        int intSize = MetafileRendererBase.IntSize;
        // Skips the bounding rectangle at the start of the data.
        ReadRectData(data, ref offset);
        int polygonCount = BitConverter.ToInt32(data, offset);
        offset += intSize;
        int pointCount = BitConverter.ToInt32(data, offset);
        offset += intSize;
        // Counts are checked against the bytes left before any array is read. For example, 40
        // remaining bytes allow at most 10 polygon counts, and a negative or larger count ends the
        // record with nothing drawn.
        if (polygonCount < 0 || pointCount < 0 || polygonCount > (data.Length - offset) / intSize)
        {
            return;
        }
        int[] polygonPointCounts = ReadInt32Array(data, polygonCount, ref offset);
        // Each point needs at least four bytes, so this caps pointCount before the points are
        // read.
        if (pointCount > (data.Length - offset) / 4)
        {
            return;
        }
        Point[] points = ReadPointArray(data, pointCount, ref offset, compact);

        int start = 0;
        GraphicsPath path = new GraphicsPath(GetDeviceContext().GetFillMode());

        for (int i = 0; i < polygonCount; i++)
        {
            int count = polygonPointCounts[i];
            // A polygon that claims more points than remain stops the loop, but polygons already
            // added are still drawn.
            if (count < 0 || count > points.Length - start)
            {
                break;
            }
            PointF[] polygon = new PointF[count];
            int n = 0;
            // A polygon is added only if two consecutive points differ. For example, three points
            // all at (5,5), or a single point, are skipped.
            bool hasDistinctPoints = false;

            for (int p = start; p < start + count; p++)
            {
                PointF point = points[p];
                polygon[n] = point;
                if (n > 0)
                {
                    PointF previous = polygon[n - 1];
                    if (previous != point)
                    {
                        hasDistinctPoints = true;
                    }
                }
                n++;
            }

            // Start advances even for skipped polygons, so the next polygon reads its own points.
            start += n;
            if (hasDistinctPoints)
            {
                path.AddPolygon(polygon);
                path.CloseFigure();
            }
        }

        // Inside a path bracket the geometry only joins the open path and nothing is painted.
        if (GetDeviceContext().IsInPath())
        {
            GetDeviceContext().GetPath().AddPath(path, false);
        }
        else
        {
            Brush brush = GetDeviceContext().GetSelectedBrush();
            // Winding mode fills the path directly, while Alternate mode fills a Region built from
            // the path.
            if (brush != null && GetDeviceContext().GetFillMode() == FillMode.Winding)
            {
                GetCanvas().FillPath(brush, path);
            }
            else if (brush != null && GetDeviceContext().GetFillMode() == FillMode.Alternate)
            {
                GetCanvas().FillRegion(brush, new Region(path));
            }

            if (GetDeviceContext().GetSelectedPen() != null)
            {
                GetCanvas().DrawPath(new Pen(GetDeviceContext().GetSelectedBrush()), path);
            }
        }

        path.Dispose();
    }

    private void SetMapMode(nint record)
    {
        ModeRecord modeRecord = (ModeRecord)MarshalRecord(record, typeof(ModeRecord));
        // Forwarded to the native device context only; no managed state changes.
        GdiNative.SetMapMode(GetDeviceContext().GetHdc(), modeRecord.Mode);
    }

    private void SetWindowOrg(nint record)
    {
        SizeRecord sizeRecord = (SizeRecord)MarshalRecord(record, typeof(SizeRecord));
        SizeData origin = sizeRecord.Size;
        NativePoint previous = default(NativePoint);
        // The previous origin returned by the call is discarded.
        GdiNative.SetWindowOrgEx(GetDeviceContext().GetHdc(), origin.Cx, origin.Cy, ref previous);
    }

    private void SetWindowExt(nint record)
    {
        SizeRecord sizeRecord = (SizeRecord)MarshalRecord(record, typeof(SizeRecord));
        SizeData extent = sizeRecord.Size;
        SizeData previous = default(SizeData);
        GdiNative.SetWindowExtEx(GetDeviceContext().GetHdc(), extent.Cx, extent.Cy, ref previous);
    }

    private void SetViewportOrg(nint record)
    {
        ViewportOriginRecord originRecord = (ViewportOriginRecord)MarshalRecord(record, typeof(ViewportOriginRecord));
        NativePoint origin = originRecord.Origin;
        NativePoint previous = default(NativePoint);
        GdiNative.SetViewportOrgEx(GetDeviceContext().GetHdc(), origin.X, origin.Y, ref previous);
    }

    private void SetViewportExt(nint record)
    {
        SizeRecord sizeRecord = (SizeRecord)MarshalRecord(record, typeof(SizeRecord));
        SizeData extent = sizeRecord.Size;
        SizeData previous = default(SizeData);
        GdiNative.SetViewportExtEx(GetDeviceContext().GetHdc(), extent.Cx, extent.Cy, ref previous);
    }

    private bool IsUnitSize(SizeData size)
    {
        // Returns true only when both dimensions are at most 1. For example, (1,0) gives true and
        // (2,1) gives false.
        if (size.Cx <= 1)
        {
            return size.Cy <= 1;
        }
        return false;
    }

    private void ScaleViewportExt(nint record)
    {
        ScaleRecord scaleRecord = (ScaleRecord)MarshalRecord(record, typeof(ScaleRecord));
        SizeData previous = default(SizeData);
        bool result = GdiNative.ScaleViewportExtEx(GetDeviceContext().GetHdc(), scaleRecord.XNumerator, scaleRecord.XDenominator, scaleRecord.YNumerator, scaleRecord.YDenominator, ref previous);
        // CheckResult receives the native success flag for this scaling call.
        MetafileRendererBase.CheckResult(result);
    }

    private void ScaleWindowExt(nint record)
    {
        ScaleRecord scaleRecord = (ScaleRecord)MarshalRecord(record, typeof(ScaleRecord));
        SizeData previous = default(SizeData);
        bool result = GdiNative.ScaleWindowExtEx(GetDeviceContext().GetHdc(), scaleRecord.XNumerator, scaleRecord.XDenominator, scaleRecord.YNumerator, scaleRecord.YDenominator, ref previous);
        MetafileRendererBase.CheckResult(result);
    }

    private void BeginPath(nint record)
    {
        bool result = GdiNative.BeginPath(GetDeviceContext().GetHdc());
        MetafileRendererBase.CheckResult(result);
        // The new path takes the fill mode that is current now; a fill-mode record after BeginPath
        // does not change it.
        FillMode fillMode = GetDeviceContext().GetFillMode();
        GetDeviceContext().SetPath(new GraphicsPath(fillMode));
        // The path is installed before the flag is set, so any handler that sees IsInPath finds a
        // path to add to.
        GetDeviceContext().SetInPath(true);
    }

    private void MoveTo(nint record)
    {
        MoveToRecord moveRecord = (MoveToRecord)MarshalRecord(record, typeof(MoveToRecord));
        NativePoint point = moveRecord.Point;
        // The point is kept in logical coordinates and converted to device space only when a line
        // is drawn.
        GetDeviceContext().SetCurrentPoint(NativePoint.ToPointF(point));
    }

    private void DrawLines(nint record)
    {
        MoveToRecord lineRecord = (MoveToRecord)MarshalRecord(record, typeof(MoveToRecord));
        NativePoint target = lineRecord.Point;
        PointF start = GetDeviceContext().GetCurrentPoint();
        PointF end = new PointF(target.X, target.Y);

        // Both endpoints are converted to device space and shifted by half the pen width on each
        // axis. For example, a pen of width 2 moves both points by 1 to the right and down.
        start = ToDevicePoint(start);
        start.X += GetDeviceContext().GetSelectedPen().Width / 2f;
        start.Y += GetDeviceContext().GetSelectedPen().Width / 2f;
        end = ToDevicePoint(end);
        end.X += GetDeviceContext().GetSelectedPen().Width / 2f;
        end.Y += GetDeviceContext().GetSelectedPen().Width / 2f;

        // The native LineTo gets the logical target, which also moves the native context's current
        // position.
        bool result = GdiNative.LineTo(GetDeviceContext().GetHdc(), target.X, target.Y);
        MetafileRendererBase.CheckResult(result);

        // Inside a path bracket the segment only joins the open path.
        if (GetDeviceContext().IsInPath())
        {
            GetDeviceContext().GetPath().AddLine(start, end);
            return;
        }

        if (GetDeviceContext().GetSelectedPen() != null)
        {
            PointF[] line = new PointF[] { start, end };
            GetCanvas().DrawLines(GetDeviceContext().GetSelectedPen(), line);
        }
    }

    private void EndPath(nint record)
    {
        bool result = GdiNative.EndPath(GetDeviceContext().GetHdc());
        MetafileRendererBase.CheckResult(result);
        // Only the flag is cleared; the path stays available for a later clip or fill record.
        GetDeviceContext().SetInPath(false);
    }

    private void AbortPath(nint record)
    {
        bool result = GdiNative.AbortPath(GetDeviceContext().GetHdc());
        MetafileRendererBase.CheckResult(result);
        GraphicsPath path = GetDeviceContext().GetPath();
        // Aborting discards the managed path, so a following SelectClipPath sees no path and
        // changes only the native clip.
        if (path != null)
        {
            GetDeviceContext().SetPath(null);
        }
        GetDeviceContext().SetInPath(false);
    }

    private void SelectClipPath(nint record)
    {
        ModeRecord modeRecord = (ModeRecord)MarshalRecord(record, typeof(ModeRecord));
        bool result = GdiNative.SelectClipPath(GetDeviceContext().GetHdc(), modeRecord.Mode);
        MetafileRendererBase.CheckResult(result);

        GraphicsPath path = GetDeviceContext().GetPath();
        if (path == null)
        {
            return;
        }

        COMBINE_RGN combine = (COMBINE_RGN)modeRecord.Mode;
        // GDI's RGN_COPY maps to Replace. The other modes (AND, OR, XOR, DIFF as 1 to 4) match
        // Intersect, Union, Xor and Exclude by number.
        CombineMode combineMode = combine == COMBINE_RGN.RGN_COPY ? CombineMode.Replace : (CombineMode)(int)combine;
        GetCanvas().SetClip(path, combineMode);
    }

    private void FillPath(nint record)
    {
        CompactPathRecord pathRecord = default(CompactPathRecord);
        pathRecord = (CompactPathRecord)ReadStructFields(record, pathRecord);
        // Points are converted to device space before either branch, so the open path and the
        // canvas get the same coordinates.
        PointF[] points = ToDevicePoints(pathRecord.Points);

        // Any exception while adding or drawing is discarded, and the rest of this record's
        // drawing is skipped.
        try
        {
            if (GetDeviceContext().IsInPath())
            {
                GetDeviceContext().GetPath().AddPolygon(points);
                return;
            }

            GraphicsPath path = new GraphicsPath(GetDeviceContext().GetFillMode());
            path.AddPolygon(points);

            Brush brush = GetDeviceContext().GetSelectedBrush();
            if (brush != null)
            {
                SolidBrush solidBrush = brush as SolidBrush;
                // A fully transparent solid brush, such as the one built for BS_NULL, skips both
                // the fill and the bounds update.
                if (solidBrush == null || solidBrush.Color.A != 0)
                {
                    GetCanvas().FillPath(brush, path);
                    // Vertical bounds are recorded only when something was actually filled.
                    ApplyPolygonBounds(points);
                }
            }

            Pen pen = GetDeviceContext().GetSelectedPen();
            // A pen with zero alpha, such as a PS_NULL pen, draws no outline.
            if (pen != null && pen.Color.A != 0)
            {
                GetCanvas().DrawPath(pen, path);
            }

            path.Dispose();
        }
        catch
        {
        }
    }

    private void ApplyPolygonBounds(PointF[] points)
    {
        // Fewer than two points record no span.
        if (points == null || points.Length < 2)
        {
            return;
        }

        float top = points[0].Y;
        float bottom = points[0].Y;
        for (int i = 1; i < points.Length; i++)
        {
            if (points[i].Y > bottom)
            {
                bottom = points[i].Y;
            }
            else if (points[i].Y < top)
            {
                top = points[i].Y;
            }
        }

        // The height is inclusive of both ends. For example, Y values from 10 to 30 give a span
        // starting at 10 with height 21.
        VerticalSpan span = new VerticalSpan(top, bottom - top + 1f);
        GetBrush().AddVerticalSpan(span);
    }

    private void SetIcmMode(nint record)
    {
        ModeRecord modeRecord = (ModeRecord)MarshalRecord(record, typeof(ModeRecord));
        // Forwarded to the native device context only.
        GdiNative.SetICMMode(GetDeviceContext().GetHdc(), modeRecord.Mode);
    }
}
