/*
 * Replays individual EMF records against a device context: pen and brush records become
 * System.Drawing objects stored in the context's object table, and select and delete records move
 * them in and out of use. Mapping-mode, window, viewport, ICM and path records are forwarded to
 * the native HDC through GdiApi, and the path, fill-mode and clip handlers also mirror their state
 * in managed form. Drawing handlers read the selected brush, pen and fill mode back from the
 * context. When a path is open they append geometry to the context's current GraphicsPath;
 * otherwise they paint it on the Canvas.
 */
using System;

internal partial class EmfRecordPlayer : GdiPlayerBase
{
    private void CreatePen(IntPtr recordPtr)
    {
        PenRecord2 penRecord = default(PenRecord2);
        // ReadStructureFields takes the default struct as a template and returns the filled copy,
        // which must be cast back and reassigned.
        penRecord = (PenRecord2)ReadStructureFields(recordPtr, penRecord);
        // The Style word packs several fields; masking with 0xF0000 keeps only the pen-type bits.
        // For example, a style of 0x10101 gives type bits 0x10000, dash bits 1, cap bits 0x100 and
        // join bits 0.
        LanvoDex.Native.PS_PEN_TYPE penType = (LanvoDex.Native.PS_PEN_TYPE)(penRecord.Style & 983040);
        float width = penRecord.Width;
        // Only geometric pens have their width passed through TransformWidth; any other pen keeps
        // the raw record width.
        if (penType == LanvoDex.Native.PS_PEN_TYPE.PS_GEOMETRIC)
        {
            width = TransformWidth(width);
        }
        System.Drawing.Color color = System.Drawing.ColorTranslator.FromWin32(penRecord.Color);
        System.Drawing.Pen penFromWin = new System.Drawing.Pen(color, width);
        float miterLimitValue;
        // The miter limit comes from the live HDC, not from the record; if the query fails the Pen
        // keeps its default.
        bool miterLimit = GdiApi.GetMiterLimit(DeviceContext().GetHdc(), out miterLimitValue);
        if (miterLimit)
        {
            penFromWin.MiterLimit = miterLimitValue;
        }
        LanvoDex.Native.PS_PEN_STYLE penStyle = (LanvoDex.Native.PS_PEN_STYLE)(penRecord.Style & 0xf);
        // This relies on dash values below PS_NULL lining up numerically with DashStyle (Solid 0
        // through DashDotDot 4). A null pen becomes fully transparent, which FillPolygon later
        // uses to skip outlining.
        if (penStyle < LanvoDex.Native.PS_PEN_STYLE.PS_NULL)
        {
            penFromWin.DashStyle = (System.Drawing.Drawing2D.DashStyle)penStyle;
        }
        else if (penStyle == LanvoDex.Native.PS_PEN_STYLE.PS_NULL)
        {
            penFromWin.Color = System.Drawing.Color.Transparent;
        }
        LanvoDex.Native.PS_PEN_CAP_STYLE capStyle = (LanvoDex.Native.PS_PEN_CAP_STYLE)(penRecord.Style & 0xf00);
        // Cap values other than round, square or flat leave the Pen's default end cap untouched.
        if (capStyle != LanvoDex.Native.PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND)
        {
            if (capStyle == LanvoDex.Native.PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE)
            {
                penFromWin.EndCap = System.Drawing.Drawing2D.LineCap.Square;
            }
            else if (capStyle == LanvoDex.Native.PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT)
            {
                penFromWin.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
            }
        }
        else
        {
            penFromWin.EndCap = System.Drawing.Drawing2D.LineCap.Round;
        }
        LanvoDex.Native.PS_PEN_JOIN_STYLE joinStyle = (LanvoDex.Native.PS_PEN_JOIN_STYLE)(penRecord.Style & 0xf000);
        // As with caps, an unrecognised join value keeps the Pen's default LineJoin.
        if (joinStyle != LanvoDex.Native.PS_PEN_JOIN_STYLE.PS_JOIN_ROUND)
        {
            if (joinStyle == LanvoDex.Native.PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL)
            {
                penFromWin.LineJoin = System.Drawing.Drawing2D.LineJoin.Bevel;
            }
            else if (joinStyle == LanvoDex.Native.PS_PEN_JOIN_STYLE.PS_JOIN_MITER)
            {
                penFromWin.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
            }
        }
        else
        {
            penFromWin.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
        }
        int objectIndex = penRecord.ObjectIndex;
        // The pen is stored under the index the record chose, so a later select or delete record
        // can refer to it by that number.
        DeviceContext().ObjectTable().SetObject(penFromWin, objectIndex);
    }

    private void SelectObject(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("pRgnData");
        }
        // The record data begins with the 32-bit object-table index. The object at that index is
        // made current in the context whatever its type.
        int index = BitConverter.ToInt32(data, 0);
        object @object = DeviceContext().ObjectTable().GetObject(index);
        DeviceContext().Set(@object);
        if (@object is FontState)
        {
            // A selected FontState is also turned into a concrete font and cached in currentFont
            // for text drawing.
            currentFont = (@object as FontState).ToFont();
        }
    }

    private void DeleteObject(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }
        int index = BitConverter.ToInt32(data, 0);
        // The object leaves the table first and is then released from the context, so the same
        // index can no longer be selected afterwards.
        object @object = DeviceContext().ObjectTable().RemoveObject(index);
        DeviceContext().Release(@object);
    }

    private void CreateBrush(IntPtr recordPtr)
    {
        BrushRecord brushRecord = (BrushRecord)ReadStructure(recordPtr, typeof(BrushRecord));
        System.Drawing.Brush brush = null;
        System.Drawing.Color brushColor = System.Drawing.ColorTranslator.FromWin32(brushRecord.LogBrush.Color);
        LanvoDex.Native.BS_BRUSH_STYLE brushStyle = brushRecord.LogBrush.Style;
        // Brush styles other than solid, null and hatched leave brush null, and nothing is stored
        // for that index.
        switch (brushStyle)
        {
            case LanvoDex.Native.BS_BRUSH_STYLE.BS_SOLID:
                brush = new System.Drawing.SolidBrush(brushColor);
                break;
            case LanvoDex.Native.BS_BRUSH_STYLE.BS_NULL:
                // A null brush is still stored, as a solid brush of Color.Empty, so that selecting
                // its index succeeds.
                brush = new System.Drawing.SolidBrush(System.Drawing.Color.Empty);
                break;
            case LanvoDex.Native.BS_BRUSH_STYLE.BS_HATCHED:
                {
                    System.Drawing.Drawing2D.HatchStyle hatchStyle = (System.Drawing.Drawing2D.HatchStyle)(int)brushRecord.LogBrush.Hatch;
                    // Hatched brushes use the HDC's background color as read at creation time; a
                    // later change to the background color does not reach this brush.
                    int bkColor = GdiApi.GetBkColor(DeviceContext().GetHdc());
                    System.Drawing.Color color = System.Drawing.ColorTranslator.FromWin32(bkColor);
                    brush = new System.Drawing.Drawing2D.HatchBrush(hatchStyle, brushColor, color);
                    break;
                }
        }
        if (brush != null)
        {
            DeviceContext().ObjectTable().SetObject(brush, brushRecord.ObjectIndex);
        }
    }

    private void SetPolyFillMode(IntPtr recordPtr)
    {
        StretchModeRecord modeRecord = (StretchModeRecord)ReadStructure(recordPtr, typeof(StretchModeRecord));
        // GDI poly-fill modes are one-based and FillMode is zero-based, so record mode 1 becomes
        // Alternate (0) and mode 2 becomes Winding (1).
        DeviceContext().Set((System.Drawing.Drawing2D.FillMode)(modeRecord.Mode - 1));
    }

    private void PlayPolyPolygon(byte[] data, bool compactPoints)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }
        int offset = 0;
        int intSize = GdiPlayerBase.IntSize;
        // The layout is: bounds, polygon count, total point count, one count per polygon, then the
        // points.
        ReadBounds(data, ref offset);
        int polygonCount = BitConverter.ToInt32(data, offset);
        offset += intSize;
        int pointCount = BitConverter.ToInt32(data, offset);
        offset += intSize;
        // The count is checked against the bytes left before any per-polygon counts are read. For
        // example, with 40 bytes left at most 10 four-byte counts can fit.
        if (polygonCount < 0 || pointCount < 0 || polygonCount > (data.Length - offset) / intSize)
        {
            return;
        }
        int[] polygonSizes = ReadPolygonCounts(data, polygonCount, ref offset);
        // Compact records store each point as two 16-bit values (4 bytes); otherwise each
        // coordinate is a 32-bit int (8 bytes per point).
        int pointSize = compactPoints ? 2 * sizeof(short) : 2 * intSize;
        if (polygonSizes == null || polygonSizes.Length < polygonCount || offset > data.Length || pointCount > (data.Length - offset) / pointSize)
        {
            return;
        }
        System.Drawing.Point[] allPoints = ReadPoints(data, pointCount, ref offset, compactPoints);
        if (allPoints == null)
        {
            return;
        }
        int start = 0;
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath(DeviceContext().CurrentFillMode());
        // Polygons take consecutive runs of the shared point array. Sizes 3 and 4 over 7 points
        // use points 0–2 and then 3–6, and a size running past the end stops the loop.
        for (int i = 0; i < polygonCount; i++)
        {
            int size = polygonSizes[i];
            if (size < 0 || size > allPoints.Length - start)
            {
                break;
            }
            System.Drawing.PointF[] polygon = new System.Drawing.PointF[size];
            int count = 0;
            bool hasDistinctPoints = false;
            int end = start + size;
            for (int p = start; p < end; p++)
            {
                System.Drawing.PointF point = allPoints[p];
                polygon[count] = point;
                // Only neighbouring points are compared. A polygon whose points all coincide, or
                // one with a single point, is never added to the path.
                if (count > 0 && polygon[count - 1] != point)
                {
                    hasDistinctPoints = true;
                }
                count++;
            }
            start += count;
            if (hasDistinctPoints)
            {
                graphicsPath.AddPolygon(polygon);
                graphicsPath.CloseFigure();
            }
        }
        if (DeviceContext().IsInPath())
        {
            DeviceContext().CurrentPath().AddPath(graphicsPath, connect: false);
        }
        else
        {
            // Under Winding the path is filled directly; under Alternate it is filled through a
            // Region built from the path.
            if (DeviceContext().CurrentBrush() != null && DeviceContext().CurrentFillMode() == System.Drawing.Drawing2D.FillMode.Winding)
            {
                Canvas().Apply(DeviceContext().CurrentBrush(), graphicsPath);
            }
            else if (DeviceContext().CurrentBrush() != null && DeviceContext().CurrentFillMode() == System.Drawing.Drawing2D.FillMode.Alternate)
            {
                Canvas().Apply(DeviceContext().CurrentBrush(), new System.Drawing.Region(graphicsPath));
            }
            if (DeviceContext().CurrentPen() != null)
            {
                Canvas().Apply(new System.Drawing.Pen(DeviceContext().CurrentBrush()), graphicsPath);
            }
        }
        graphicsPath.Dispose();
    }

    /// <summary>
    /// The mapping mode is applied to the native HDC only; no managed state changes here.
    /// </summary>
    private void SetMapMode(IntPtr recordPtr)
    {
        StretchModeRecord modeRecord = (StretchModeRecord)ReadStructure(recordPtr, typeof(StretchModeRecord));
        GdiApi.SetMapMode(DeviceContext().GetHdc(), modeRecord.Mode);
    }

    private void SetWindowOrg(IntPtr recordPtr)
    {
        SizeRecord sizeRecord = (SizeRecord)ReadStructure(recordPtr, typeof(SizeRecord));
        SizeValue size = sizeRecord.Size;
        DevicePoint previous = default(DevicePoint);
        // The previous origin is required by the native call but is discarded.
        GdiApi.SetWindowOrgEx(DeviceContext().GetHdc(), size.Cx, size.Cy, ref previous);
    }

    private void SetWindowExt(IntPtr recordPtr)
    {
        SizeRecord sizeRecord = (SizeRecord)ReadStructure(recordPtr, typeof(SizeRecord));
        SizeValue size = sizeRecord.Size;
        SizeValue previous = default(SizeValue);
        GdiApi.SetWindowExtEx(DeviceContext().GetHdc(), size.Cx, size.Cy, ref previous);
    }

    private void SetViewportOrg(IntPtr recordPtr)
    {
        ViewportOriginRecord originRecord = (ViewportOriginRecord)ReadStructure(recordPtr, typeof(ViewportOriginRecord));
        DevicePoint origin = originRecord.Origin;
        DevicePoint previous = default(DevicePoint);
        GdiApi.SetViewportOrgEx(DeviceContext().GetHdc(), origin.X, origin.Y, ref previous);
    }

    private void SetViewportExt(IntPtr recordPtr)
    {
        SizeRecord sizeRecord = (SizeRecord)ReadStructure(recordPtr, typeof(SizeRecord));
        SizeValue size = sizeRecord.Size;
        SizeValue previous = default(SizeValue);
        GdiApi.SetViewportExtEx(DeviceContext().GetHdc(), size.Cx, size.Cy, ref previous);
    }

    /// <summary>
    /// Returns true only when both extents are at most 1. For example, (1, 1) and (0, -5) are true,
    /// while (2, 0) is false.
    /// </summary>
    private bool IsUnitExtent(SizeValue size)
    {
        if (size.Cx <= 1)
        {
            return size.Cy <= 1;
        }
        return false;
    }

    private void ScaleViewportExt(IntPtr recordPtr)
    {
        ScaleRecord scaleRecord = (ScaleRecord)ReadStructure(recordPtr, typeof(ScaleRecord));
        SizeValue previous = default(SizeValue);
        bool result = GdiApi.ScaleViewportExtEx(DeviceContext().GetHdc(), scaleRecord.XNum, scaleRecord.XDenom, scaleRecord.YNum, scaleRecord.YDenom, ref previous);
        // The scale-record handlers pass their numerators and denominators straight to GDI and
        // hand the success flag to CheckResult.
        GdiPlayerBase.CheckResult(result);
    }

    private void ScaleWindowExt(IntPtr recordPtr)
    {
        ScaleRecord scaleRecord = (ScaleRecord)ReadStructure(recordPtr, typeof(ScaleRecord));
        SizeValue previous = default(SizeValue);
        bool result = GdiApi.ScaleWindowExtEx(DeviceContext().GetHdc(), scaleRecord.XNum, scaleRecord.XDenom, scaleRecord.YNum, scaleRecord.YDenom, ref previous);
        GdiPlayerBase.CheckResult(result);
    }

    private void BeginPath(IntPtr recordPtr)
    {
        // The native path is opened first, then a managed GraphicsPath with the current fill mode
        // is installed and the in-path flag is raised. Later drawing records are collected into
        // that path.
        bool result = GdiApi.BeginPath(DeviceContext().GetHdc());
        GdiPlayerBase.CheckResult(result);
        System.Drawing.Drawing2D.FillMode fillMode = DeviceContext().CurrentFillMode();
        DeviceContext().Set(new System.Drawing.Drawing2D.GraphicsPath(fillMode));
        DeviceContext().Set(value: true);
    }

    private void MoveTo(IntPtr recordPtr)
    {
        MoveToRecord moveToRecord = (MoveToRecord)ReadStructure(recordPtr, typeof(MoveToRecord));
        DevicePoint point = moveToRecord.Point;
        DeviceContext().Set(DevicePoint.ToPointF(point));
    }

    private void DrawLineTo(IntPtr recordPtr)
    {
        MoveToRecord moveToRecord = (MoveToRecord)ReadStructure(recordPtr, typeof(MoveToRecord));
        DevicePoint target = moveToRecord.Point;
        // The start point is the context's current point, as set by MoveTo.
        System.Drawing.PointF startPoint = DeviceContext().CurrentPoint();
        System.Drawing.PointF pointF = new System.Drawing.PointF(target.X, target.Y);
        startPoint = ConvertToDevicePoint(startPoint);
        // Both ends are moved to device space and then shifted by half the pen width on each axis.
        // For example, a pen of width 4 moves both ends by (2, 2).
        startPoint.X += DeviceContext().CurrentPen().Width / 2f;
        startPoint.Y += DeviceContext().CurrentPen().Width / 2f;
        pointF = ConvertToDevicePoint(pointF);
        pointF.X += DeviceContext().CurrentPen().Width / 2f;
        pointF.Y += DeviceContext().CurrentPen().Width / 2f;
        // The native LineTo receives the untransformed record coordinates, unlike the managed
        // points above.
        bool result = GdiApi.LineTo(DeviceContext().GetHdc(), target.X, target.Y);
        GdiPlayerBase.CheckResult(result);
        // Inside a path the segment is only collected and nothing is drawn.
        if (DeviceContext().IsInPath())
        {
            DeviceContext().CurrentPath().AddLine(startPoint, pointF);
            return;
        }
        if (DeviceContext().CurrentPen() != null)
        {
            System.Drawing.PointF[] linePoints = new System.Drawing.PointF[2] { startPoint, pointF };
            Canvas().Apply(DeviceContext().CurrentPen(), linePoints);
        }
    }

    private void EndPath(IntPtr recordPtr)
    {
        bool result = GdiApi.EndPath(DeviceContext().GetHdc());
        GdiPlayerBase.CheckResult(result);
        // Only the in-path flag is cleared. The collected GraphicsPath stays in the context so
        // that SelectClipPath can still use it.
        DeviceContext().Set(value: false);
    }

    private void AbortPath(IntPtr recordPtr)
    {
        bool result = GdiApi.AbortPath(DeviceContext().GetHdc());
        GdiPlayerBase.CheckResult(result);
        System.Drawing.Drawing2D.GraphicsPath path = DeviceContext().CurrentPath();
        if (path != null)
        {
            // Unlike EndPath, aborting discards the collected path as well as clearing the flag.
            DeviceContext().Set((System.Drawing.Drawing2D.GraphicsPath)null);
        }
        DeviceContext().Set(value: false);
    }

    private void SelectClipPath(IntPtr recordPtr)
    {
        StretchModeRecord modeRecord = (StretchModeRecord)ReadStructure(recordPtr, typeof(StretchModeRecord));
        bool result = GdiApi.SelectClipPath(DeviceContext().GetHdc(), modeRecord.Mode);
        GdiPlayerBase.CheckResult(result);
        System.Drawing.Drawing2D.GraphicsPath currentPath = DeviceContext().CurrentPath();
        if (currentPath == null)
        {
            return;
        }
        // RGN_COPY maps to 0 (CombineMode.Replace); any other mode is cast straight through, so a
        // mode of 1 becomes Intersect.
        LanvoDex.Native.COMBINE_RGN combineRegion = (LanvoDex.Native.COMBINE_RGN)modeRecord.Mode;
        int mode;
        if (combineRegion == LanvoDex.Native.COMBINE_RGN.RGN_COPY)
        {
            mode = 0;
        }
        else
        {
            mode = (int)combineRegion;
        }
        System.Drawing.Drawing2D.CombineMode combineMode = (System.Drawing.Drawing2D.CombineMode)mode;
        Canvas().Apply(currentPath, combineMode);
    }

    private void FillPolygon(IntPtr recordPtr)
    {
        PolygonRecord polygonRecord = default(PolygonRecord);
        polygonRecord = (PolygonRecord)ReadStructureFields(recordPtr, polygonRecord);
        // Points are converted to device space once, and the same array serves both the path and
        // the bounds.
        System.Drawing.PointF[] points = ConvertToDevicePoints(polygonRecord.Points);
        try
        {
            if (DeviceContext().IsInPath())
            {
                // While a path is open, the polygon is only appended; nothing is painted.
                DeviceContext().CurrentPath().AddPolygon(points);
            }
            else
            {
                System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath(DeviceContext().CurrentFillMode());
                graphicsPath.AddPolygon(points);
                if (DeviceContext().CurrentBrush() != null)
                {
                    Canvas().Apply(DeviceContext().CurrentBrush(), graphicsPath);
                    // The vertical extent is recorded only when the polygon was actually filled
                    // with a brush.
                    InvalidateBounds(points);
                }
                if (DeviceContext().CurrentPen() != null)
                {
                    System.Drawing.Color penColor = DeviceContext().CurrentPen().Color;
                    // A pen with zero alpha, such as one made from a null pen style, is skipped
                    // rather than drawn invisibly.
                    if (penColor.A != 0)
                    {
                        Canvas().Apply(DeviceContext().CurrentPen(), graphicsPath);
                    }
                }
                graphicsPath.Dispose();
            }
        }
        catch
        {
        }
    }

    private void InvalidateBounds(System.Drawing.PointF[] points)
    {
        if (points == null)
        {
            return;
        }
        // At least two points are needed for a span to be recorded.
        if (points.Length < 2)
        {
            return;
        }
        float minY = points[0].Y;
        float maxY = points[0].Y;
        // Only the Y values are scanned, because just the vertical span is recorded.
        for (int i = 1; i < points.Length; i++)
        {
            if (points[i].Y > maxY)
            {
                maxY = points[i].Y;
            }
            else if (points[i].Y < minY)
            {
                minY = points[i].Y;
            }
        }
        // The range is stored as a start and a height that includes both ends. Y values 10, 40 and
        // 25 give start 10 and height 31.
        FloatRange value = new FloatRange(minY, maxY - minY + 1f);
        PaletteTable().Add(value);
    }

    private void SetIcmMode(IntPtr recordPtr)
    {
        StretchModeRecord modeRecord = (StretchModeRecord)ReadStructure(recordPtr, typeof(StretchModeRecord));
        // The ICM mode is forwarded unchanged to the native HDC.
        GdiApi.SetICMMode(DeviceContext().GetHdc(), modeRecord.Mode);
    }
}
