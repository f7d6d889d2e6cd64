internal partial class MetafileCanvas

    : DataSizes

{
    /// <summary>
    /// Builds a GDI+ pen from a logical-pen record and stores it in the object table under the
    /// record's object index, so a later select-object record can find it. Only the record's style
    /// bits, width and color are read. The miter limit is taken from the live device context.
    /// </summary>
    private void SelectPen(nint record)

    {
        System.Drawing.Pen pen = null;
        float miterLimit;
        bool hasMiterLimit = false;
        LanvoDex.Native.PS_PEN_STYLE penStyle;
        LogPen logPen;
        LanvoDex.Native.PS_PEN_TYPE penType;
        float width;
        System.Drawing.Color color;
        LanvoDex.Native.PS_PEN_CAP_STYLE capStyle;
        LanvoDex.Native.PS_PEN_JOIN_STYLE joinStyle;
        int index;

        logPen = new LogPen();
        logPen = (LogPen)FillStructureFields(record, logPen);
        // The pen style packs several fields into one integer. The mask 0xF0000 keeps only the
        // pen-type bits, which decide whether the width is scaled.
        penType = (LanvoDex.Native.PS_PEN_TYPE)(logPen.PenStyle & 0xF0000);
        width = logPen.Width;
        if (penType == LanvoDex.Native.PS_PEN_TYPE.PS_GEOMETRIC)
        {
            // Only geometric pens have their width passed through ScaleLength. Any other pen type
            // keeps the raw record width unchanged.
            width = ScaleLength(width);
        }
        color = System.Drawing.ColorTranslator.FromWin32(logPen.ColorRef);
        pen = new System.Drawing.Pen(color, width);
        // The miter limit is asked of the device context at the time this record is played, not
        // read from the record. If that call fails, the GDI+ default miter limit stays.
        hasMiterLimit = GdiApi.GetMiterLimit(GetGdiContext().GetDeviceContext(), out miterLimit);
        if (hasMiterLimit)
        {
            pen.MiterLimit = miterLimit;
        }
        // The low four bits hold the line style. Styles below PS_NULL are cast straight to
        // DashStyle, so the cast relies on both enums using the same numbers for solid, dash, dot,
        // dash-dot and dash-dot-dot. Styles above PS_NULL leave the pen solid.
        penStyle = (LanvoDex.Native.PS_PEN_STYLE)(logPen.PenStyle & 0xF);
        if (penStyle < LanvoDex.Native.PS_PEN_STYLE.PS_NULL)
        {
            pen.DashStyle = (System.Drawing.Drawing2D.DashStyle)penStyle;
        }
        else if (penStyle == LanvoDex.Native.PS_PEN_STYLE.PS_NULL)
        {
            // A null pen is kept as a transparent pen rather than dropped. FillPolygon tests for
            // zero alpha and skips the stroke, so such a pen draws nothing there.
            pen.Color = System.Drawing.Color.Transparent;
        }
        // Bits 8 to 11 hold the end-cap style. Any value other than round, flat or square leaves
        // the GDI+ default end cap. Only EndCap is set, so StartCap keeps its default.
        capStyle = (LanvoDex.Native.PS_PEN_CAP_STYLE)(logPen.PenStyle & 0xF00);
        switch (capStyle)
        {
            case LanvoDex.Native.PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND:
                {
                    pen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                    break;
                }

            case LanvoDex.Native.PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT:
                {
                    pen.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
                    break;
                }

            case LanvoDex.Native.PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE:
                {
                    pen.EndCap = System.Drawing.Drawing2D.LineCap.Square;
                    break;
                }

            default:
                {
                    break;
                }
        }
        // Bits 12 to 15 hold the join style. Unknown values fall to the default case and keep the
        // pen's existing LineJoin.
        joinStyle = (LanvoDex.Native.PS_PEN_JOIN_STYLE)(logPen.PenStyle & 0xF000);
        switch (joinStyle)
        {
            case LanvoDex.Native.PS_PEN_JOIN_STYLE.PS_JOIN_ROUND:
                {
                    pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
                    break;
                }

            case LanvoDex.Native.PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL:
                {
                    pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Bevel;
                    break;
                }

            case LanvoDex.Native.PS_PEN_JOIN_STYLE.PS_JOIN_MITER:
                {
                    pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
                    break;
                }

            default:
                {
                    break;
                }
        }
        // A pen that is already stored at this index is handled by AddObject, whose rules decide
        // whether it is replaced.
        index = logPen.ObjectIndex;
        GetGdiContext().GetObjectTable().AddObject(pen, index);
    }
    /// <summary>
    /// Makes a stored object current. The first four bytes of data are read as the table index. The
    /// object found there is handed to the GDI context as its new state.
    /// </summary>
    private void SelectObject(byte[] data)

    {
        int index;
        object selected;

        if (data == null)
        {
            throw new System.ArgumentNullException(
                LanvoDex.Actions.PdfNamedAction.DecodeString(LanvoDex.Exporting.XPS.Schema.
                XpsConstants.FlatStringIndicator, 6));
        }

        index = System.BitConverter.ToInt32(data, 0);
        selected = GetGdiContext().GetObjectTable().FindObject(index);

        // The found object is passed to SetState with the static type object, even when the lookup
        // returns a pen, brush or font holder.
        GetGdiContext().SetState(selected);

        // Fonts are also cached in currentFont, so text drawing can use them without asking the
        // context.
        if (selected is FontHolder)
        {
             currentFont = (selected as FontHolder).GetFont();
        }
    }

    /// <summary>
    /// Removes the object at the index in the first four bytes of data from the object table. The
    /// removed object is passed to the context, which can then drop it if it is the current
    /// selection.
    /// </summary>
    private void DeleteObjectRecord(byte[] data)

    {
        int index;
        object removed;

        if (data == null)
        {
            throw new System.ArgumentNullException(
                LanvoDex.Actions.PdfNamedAction.DecodeString(LanvoDex.Exporting.XPS.Schema.
                XpsConstants.FlatStringIndicator, 14));
        }

        index = System.BitConverter.ToInt32(data, 0);
        removed = GetGdiContext().GetObjectTable().RemoveObject(index);

        GetGdiContext().DeleteObject(removed);
    }
    /// <summary>
    /// Converts a logical-brush record into a GDI+ brush and stores it under the record's object
    /// index. Only solid, null and hatched styles produce a brush. For any other style nothing is
    /// added, and whatever the table already held at that index stays.
    /// </summary>
    private void SelectBrush(nint record)

    {
        System.Type recordType;
        LogBrushRecord logBrush;
        System.Drawing.Brush brush = null;
        System.Drawing.Color color;
        System.Drawing.Drawing2D.HatchStyle hatchStyle;
        int backgroundRef;
        System.Drawing.Color background;
        int index;
        LanvoDex.Native.BS_BRUSH_STYLE style;

        recordType = typeof(LogBrushRecord);
        logBrush = (LogBrushRecord)ReadStructure(record, recordType);
        color = System.Drawing.ColorTranslator.FromWin32(logBrush.Brush.ColorRef);
        style = logBrush.Brush.Style;
        switch (style)
        {
            case LanvoDex.Native.BS_BRUSH_STYLE.BS_SOLID:
                {
                    brush = new System.Drawing.SolidBrush(color);
                    break;
                }

            case LanvoDex.Native.BS_BRUSH_STYLE.BS_NULL:
                {
                    // Color.Empty has all ARGB components zero, so this brush is fully
                    // transparent. It still occupies the table slot, and selecting it replaces the
                    // previous brush.
                    brush = new System.Drawing.SolidBrush(System.Drawing.Color.Empty);
                    break;
                }

            case LanvoDex.Native.BS_BRUSH_STYLE.BS_HATCHED:
                {
                    // The record's hatch value is cast straight to HatchStyle. The hatch
                    // background is the device context's background color at the moment of this
                    // record, not at the moment of drawing.
                    hatchStyle = (System.Drawing.Drawing2D.HatchStyle)
                        (int)logBrush.Brush.Hatch;
                    backgroundRef = GdiApi.GetBkColor(GetGdiContext().GetDeviceContext());
                    background = System.Drawing.ColorTranslator.FromWin32(backgroundRef);
                    brush = new System.Drawing.Drawing2D.HatchBrush(hatchStyle, color, background);
                    break;
                }
        }
        // The null check covers the unhandled brush styles, which leave brush null.
        if (brush != null)
        {
            index = logBrush.ObjectIndex;
            GetGdiContext().GetObjectTable().AddObject(brush, index);
        }
    }

    /// <summary>
    /// Sets the context's fill mode from a polygon fill mode record.
    /// </summary>
    private void SetPolyFillMode(nint record)

    {
        System.Type recordType;
        IntegerRecord value;
        System.Drawing.Drawing2D.FillMode fillMode;

        recordType = typeof(IntegerRecord);
        value = (IntegerRecord)ReadStructure(record, recordType);
        // The record value is one higher than the matching FillMode. For example, a stored 1 gives
        // 0, which is Alternate, and a stored 2 gives 1, which is Winding.
        fillMode = (System.Drawing.Drawing2D.FillMode)(value.Value - 1);
        GetGdiContext().SetState(fillMode);
    }
        
    /// <summary>
    /// Plays a record holding several polygons: a bounds block, a polygon count, a total point
    /// count, one point count per polygon, and then all points packed together. compactPoints
    /// selects 16-bit coordinates instead of 32-bit ones. Malformed input makes the method return
    /// quietly without drawing.
    /// </summary>
    private void PlayPolyPolygon(byte[] data, bool compactPoints)
    {
        int polygonCount;
        int[] pointCounts;
        System.Drawing.Point[] points;
        int pointOffset;
        System.Drawing.Drawing2D.GraphicsPath path;
        int polygonIndex;
        System.Drawing.PointF[] polygon;
        int filled;
        bool hasDistinctPoints;
        int pointIndex;
        int lastPoint;
        System.Drawing.PointF current;
        System.Drawing.PointF previous;
        int offset;
        int intSize;
        int count;
        int totalPoints;
        int pointSize;
        long pointTotal;

        if (data == null)
        {
            throw new System.ArgumentNullException(
                LanvoDex.Actions.PdfNamedAction.DecodeString(LanvoDex.Exporting.XPS.Schema.
                XpsConstants.FlatStringIndicator, 15));
        }

        offset = 0;
        intSize = DataSizes.Int32Size;
        // The bounds block is skipped, so it plays no part in the drawing.
        SkipBounds(data, ref offset);
        polygonCount = System.BitConverter.ToInt32(data, offset);
        offset += intSize;
        totalPoints = System.BitConverter.ToInt32(data, offset);
        offset += intSize;
        // Negative counts, or more per-polygon counts than the remaining bytes can hold, end
        // playback of this record before any array is allocated.
        if ((polygonCount < 0) || (totalPoints < 0) ||
            (polygonCount > (data.Length - offset) / intSize))
        {
            return;
        }
        pointCounts = ReadInt32Array(data, polygonCount, ref offset);
        // Each point takes 4 bytes in compact form and 8 bytes otherwise. For example, 7 compact
        // points need 28 remaining bytes.
        pointSize = compactPoints ? 2 * sizeof(short) : 2 * intSize;
        if (totalPoints > (data.Length - offset) / pointSize)
        {
            return;
        }
        points = ReadPoints(data, totalPoints, ref offset, compactPoints);
        // The results of ReadInt32Array and ReadPoints are checked again, so a short or failed
        // read cannot index past the arrays below.
        if ((pointCounts == null) || (points == null) || (pointCounts.Length < polygonCount))
        {
            return;
        }
        // The sum is kept in a long and checked after each addition, so the per-polygon counts can
        // never claim more points than were read. For example, counts {3, 4} with 7 points pass,
        // while {3, 5} stop at the second polygon.
        pointTotal = 0;
        for (polygonIndex = 0; polygonIndex < polygonCount; polygonIndex++)
        {
            if (pointCounts[polygonIndex] < 0)
            {
                return;
            }
            pointTotal += pointCounts[polygonIndex];
            if (pointTotal > points.Length)
            {
                return;
            }
        }
        pointOffset = 0;
        // The path uses the context's current fill mode, so overlapping polygons fill according to
        // the last polygon fill mode record.
        path = new System.Drawing.Drawing2D.GraphicsPath(GetGdiContext().GetFillMode());

        for (polygonIndex = 0; polygonIndex < polygonCount; polygonIndex++)
        {
            count = pointCounts[polygonIndex];
            polygon = new System.Drawing.PointF[count];
            filled = 0;
            // A polygon is added only if at least two neighbouring points differ. A polygon whose
            // points all coincide is skipped, but its points are still consumed through
            // pointOffset.
            hasDistinctPoints = false;
            lastPoint = pointOffset + count;

            for (pointIndex = pointOffset; pointIndex < lastPoint; pointIndex++)
            {
                current = points[pointIndex];
                polygon[filled] = current;
                if (filled > 0)
                {
                    previous = polygon[filled - 1];
                    if (previous != current)
                    {
                        hasDistinctPoints = true;
                    }
                }

                filled++;
            }
            pointOffset += filled;
            if (hasDistinctPoints)
            {
                path.AddPolygon(polygon);
                path.CloseFigure();
            }
        }

        // While a path bracket is open, the polygons are added to the context's path and not drawn
        // now.
        if (GetGdiContext().IsPathOpen())
        {
            GetGdiContext().GetPath().AddPath(path, false);
        }
        else
        {
            if (GetGdiContext().GetBrush() != null)
            {
                // Winding fills use the path directly. Alternate fills go through a Region built
                // from the path. Any other fill mode draws no fill.
                if (GetGdiContext().GetFillMode() == System.Drawing.Drawing2D.FillMode.Winding)
                {
                    GetSurface().Apply(GetGdiContext().GetBrush(), path);
                }
                else if (GetGdiContext().GetFillMode() == System.Drawing.Drawing2D.FillMode.Alternate)
                {
                    GetSurface().Apply(GetGdiContext().GetBrush(), new System.Drawing.Region(path));
                }
            }

            if (GetGdiContext().GetPen() != null)
            {
                GetSurface().Apply(new System.Drawing.Pen(GetGdiContext().GetBrush()), path);
            }
        }

        // The temporary path is disposed on every drawing branch, including the one that appends
        // it to the context's path.
        path.Dispose();
    }
    /// <summary>
    /// Passes the record's mapping mode straight to the device context, so later coordinate
    /// conversions done by GDI follow it.
    /// </summary>
    private void SetMapMode(nint record)

    {
        System.Type recordType;
        IntegerRecord value;

        recordType = typeof(IntegerRecord);
        value = (IntegerRecord)ReadStructure(record, recordType);
        GdiApi.SetMapMode(GetGdiContext().GetDeviceContext(), value.Value);
    }
    /// <summary>
    /// Sets the window origin of the device context from the record's size pair. The earlier origin
    /// is returned in previous and then discarded.
    /// </summary>
    private void SetWindowOrigin(nint record)

    {
        System.Type recordType;
        WindowPointRecord value;
        SizeRecord origin;
        DevicePoint previous = new DevicePoint();

        recordType = typeof(WindowPointRecord);
        value = (WindowPointRecord)ReadStructure(record, recordType);
        origin = value.Size;
        GdiApi.SetWindowOrgEx(
            GetGdiContext().GetDeviceContext(), origin.Cx, origin.Cy, ref previous);
    }
    /// <summary>
    /// Sets the window extent of the device context. Together with the viewport extent set below,
    /// this fixes the logical-to-device scaling used by GDI.
    /// </summary>
    private void SetWindowExtent(nint record)

    {
        System.Type recordType;
        WindowPointRecord value;
        SizeRecord extent;
        SizeRecord previous = new SizeRecord();

        recordType = typeof(WindowPointRecord);
        value = (WindowPointRecord)ReadStructure(record, recordType);
        extent = value.Size;
        GdiApi.SetWindowExtEx(
            GetGdiContext().GetDeviceContext(), extent.Cx, extent.Cy, ref previous);
    }
    /// <summary>
    /// Sets the viewport origin in device units from the record's point. The previous origin is
    /// discarded.
    /// </summary>
    private void SetViewportOrigin(nint record)

    {
        System.Type recordType;
        ViewportOriginRecord value;
        DevicePoint origin;
        DevicePoint previous = new DevicePoint();

        recordType = typeof(ViewportOriginRecord);
        value = (ViewportOriginRecord)ReadStructure(record, recordType);
        origin = value.Origin;
        GdiApi.SetViewportOrgEx(
            GetGdiContext().GetDeviceContext(), origin.X, origin.Y, ref previous);
    }
    /// <summary>
    /// Reads the same record layout as the window records and sets the viewport extent of the
    /// device context instead.
    /// </summary>
    private void SetViewportExtent(nint record)

    {
        System.Type recordType;
        WindowPointRecord value;
        SizeRecord extent;
        SizeRecord previous = new SizeRecord();

        recordType = typeof(WindowPointRecord);
        value = (WindowPointRecord)ReadStructure(record, recordType);
        extent = value.Size;
        GdiApi.SetViewportExtEx(
            GetGdiContext().GetDeviceContext(), extent.Cx, extent.Cy, ref previous);
    }

    /// <summary>
    /// True only when neither dimension exceeds 1, and this includes zero and negative values. For
    /// example, (1, 1) and (0, -5) are trivial, while (2, 0) is not.
    /// </summary>
    private bool IsTrivialExtent(SizeRecord extent)
    {
        if ((extent.Cx > 1) || (extent.Cy > 1))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// GDI scales the current viewport extent by XNum/XDenom and YNum/YDenom. For example, an
    /// extent of 100 with 3/2 becomes 150. A failed call is passed to CheckResult.
    /// </summary>
    private void ScaleViewportExtent(nint record)

    {
        System.Type recordType;
        ScaleRecord scale;
        SizeRecord previous = new SizeRecord();
        bool succeeded;

        recordType = typeof(ScaleRecord);
        scale = (ScaleRecord)ReadStructure(record, recordType);
        succeeded = GdiApi.ScaleViewportExtEx(
            GetGdiContext().GetDeviceContext(), scale.XNum, scale.XDenom, scale.YNum, scale.YDenom, ref previous);
        DataSizes.CheckResult(succeeded);
    }
    /// <summary>
    /// Works like ScaleViewportExtent, but scales the window extent. This changes the
    /// logical-to-device ratio in the opposite direction.
    /// </summary>
    private void ScaleWindowExtent(nint record)

    {
        System.Type recordType;
        ScaleRecord scale;
        SizeRecord previous = new SizeRecord();
        bool succeeded;

        recordType = typeof(ScaleRecord);
        scale = (ScaleRecord)ReadStructure(record, recordType);
        succeeded = GdiApi.ScaleWindowExtEx(
            GetGdiContext().GetDeviceContext(), scale.XNum, scale.XDenom, scale.YNum, scale.YDenom, ref previous);
        DataSizes.CheckResult(succeeded);
    }
    /// <summary>
    /// Opens a path bracket both in the device context and in the context's own GraphicsPath. Later
    /// line and polygon records then add to that path instead of drawing.
    /// </summary>
    private void BeginPathRecord(nint record)

    {
        System.Drawing.Drawing2D.FillMode fillMode;
        bool succeeded;

        succeeded = GdiApi.BeginPath(GetGdiContext().GetDeviceContext());
        DataSizes.CheckResult(succeeded);
        fillMode = GetGdiContext().GetFillMode();
        // The new path is stored before the open flag is set to true, so no record ever sees an
        // open bracket without a path.
        GetGdiContext().SetState(new System.Drawing.Drawing2D.GraphicsPath(fillMode));
        GetGdiContext().SetState(true);
    }
    /// <summary>
    /// Stores the record's point as the context's current point, which LineToPoint uses as the
    /// start of its segment. The device context is not told of the move here.
    /// </summary>
    private void MoveToPoint(nint record)

    {
        System.Type recordType;
        PointRecord value;
        DevicePoint point;

        recordType = typeof(PointRecord);
        value = (PointRecord)ReadStructure(record, recordType);
        point = value.Point;
        GetGdiContext().SetState(DevicePoint.ToPointF(point));
    }
    /// <summary>
    /// Draws or records a segment from the context's current point to the record's point. Both ends
    /// are mapped to device space and shifted by half the pen width.
    /// </summary>
    private void LineToPoint(nint record)

    {
        System.Type recordType;
        PointRecord value;
        DevicePoint point;
        System.Drawing.PointF start;
        System.Drawing.PointF end;
        bool succeeded;
        System.Drawing.PointF[] line;

        recordType = typeof(PointRecord);
        value = (PointRecord)ReadStructure(record, recordType);
        point = value.Point;
        start = GetGdiContext().GetCurrentPoint();
        end = new System.Drawing.PointF((float)point.X, (float)point.Y);

        // The half-width shift is applied to both ends, so the whole segment moves diagonally by
        // that amount. For example, a 2-unit pen moves each end by 1 unit in X and in Y.
        start = ToDevicePoint(start);
        start.X += GetGdiContext().GetPen().Width / 2.0f;
        start.Y += GetGdiContext().GetPen().Width / 2.0f;

        end = ToDevicePoint(end);
        end.X += GetGdiContext().GetPen().Width / 2.0f;
        end.Y += GetGdiContext().GetPen().Width / 2.0f;

        // The device context gets the raw logical point, which keeps its own current point and
        // path in step with the record stream.
        succeeded = GdiApi.LineTo(GetGdiContext().GetDeviceContext(), point.X, point.Y);
        DataSizes.CheckResult(succeeded);
        // Inside a path bracket the segment joins the context's path and is not stroked. Outside
        // one it is stroked only when a pen is selected.
        if (GetGdiContext().IsPathOpen())
        {
            GetGdiContext().GetPath().AddLine(start, end);
            return;
        }
        if (GetGdiContext().GetPen() == null)
        {
            return;
        }

        line = new System.Drawing.PointF[] { start, end };
        GetSurface().Apply(GetGdiContext().GetPen(), line);
    }
    /// <summary>
    /// Closes the path bracket in the device context and clears the open flag. The context's path
    /// is kept, so a following clip record can still use it.
    /// </summary>
    private void EndPathRecord(nint record)

    {
        bool succeeded;

        succeeded = GdiApi.EndPath(GetGdiContext().GetDeviceContext());
        DataSizes.CheckResult(succeeded);
        GetGdiContext().SetState(false);
    }
    /// <summary>
    /// Ends the bracket without using the path. The context's path is cleared, so a later clip
    /// record finds no path and applies no clip.
    /// </summary>
    private void AbortPathRecord(nint record)

    {
        bool succeeded;
        System.Drawing.Drawing2D.GraphicsPath path;

        succeeded = GdiApi.AbortPath(GetGdiContext().GetDeviceContext());
        DataSizes.CheckResult(succeeded);
        path = GetGdiContext().GetPath();
        if (path != null)
        {
            GetGdiContext().SetState((System.Drawing.Drawing2D.GraphicsPath)null);
        }
        GetGdiContext().SetState(false);
    }
    /// <summary>
    /// Uses the current path as a clip. The record value is both the mode passed to SelectClipPath
    /// and the way the path is combined with the existing clip.
    /// </summary>
    private void SelectClipRegion(nint record)

    {
        LanvoDex.Native.COMBINE_RGN regionMode;
        System.Type recordType;
        IntegerRecord value;
        bool succeeded;
        System.Drawing.Drawing2D.GraphicsPath path;
        int mode;
        System.Drawing.Drawing2D.CombineMode combineMode;

        recordType = typeof(IntegerRecord);
        value = (IntegerRecord)ReadStructure(record, recordType);
        succeeded = GdiApi.SelectClipPath(GetGdiContext().GetDeviceContext(), value.Value);
        DataSizes.CheckResult(succeeded);
        path = GetGdiContext().GetPath();
        // With no stored path, only the device context's clip changes.
        if (path == null)
        {
            return;
        }
        // Region modes other than RGN_COPY are cast directly, so RGN_AND, RGN_OR, RGN_XOR and
        // RGN_DIFF become Intersect, Union, Xor and Exclude. RGN_COPY becomes 0, which is Replace.
        regionMode = (LanvoDex.Native.COMBINE_RGN)value.Value;
        if (regionMode == LanvoDex.Native.COMBINE_RGN.RGN_COPY)
        {
            mode = 0;
        }
        else
        {
            mode = (int)regionMode;
        }
        combineMode = (System.Drawing.Drawing2D.CombineMode)mode;
        GetSurface().Apply(path, combineMode);
    }
    /// <summary>
    /// Fills and outlines one polygon record in device coordinates. Inside a path bracket it only
    /// appends to the context's path. Any exception from building or drawing is caught and ignored,
    /// so playback continues with the next record.
    /// </summary>
    private void FillPolygon(nint record)

    {
        System.Drawing.Drawing2D.GraphicsPath path = null;
        System.Drawing.Color penColor = System.Drawing.Color.Empty;
        PolygonRecord polygon;
        System.Drawing.PointF[] points;

        polygon = new PolygonRecord();
        polygon = (PolygonRecord)FillStructureFields(record, polygon);
        points = ToDevicePoints(polygon.Points);
        try
        {
            if (GetGdiContext().IsPathOpen())
            {
                GetGdiContext().GetPath().AddPolygon(points);
            }
            else
            {
                path = new System.Drawing.Drawing2D.GraphicsPath(GetGdiContext().GetFillMode());
                path.AddPolygon(points);

                if (GetGdiContext().GetBrush() != null)
                {
                    GetSurface().Apply(GetGdiContext().GetBrush(), path);
                    // Only a brush fill marks rows as changed. A stroke alone does not call
                    // InvalidatePoints.
                    InvalidatePoints(points);
                }

                if (GetGdiContext().GetPen() != null)
                {
                    penColor = GetGdiContext().GetPen().Color;
                    // A pen whose color has zero alpha is not stroked, which includes null pens
                    // made transparent in SelectPen.
                    if (penColor.A != 0)
                    {
                        GetSurface().Apply(GetGdiContext().GetPen(), path);
                    }
                }

                path.Dispose();
            }
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// Invalidates the horizontal band that the polygon covers, from its lowest to its highest Y
    /// value. Lists with fewer than two points change nothing.
    /// </summary>
    private void InvalidatePoints(System.Drawing.PointF[] points)

    {
        float minY;
        float maxY;
        int index;
        BoundsRect bounds;

        if ((points != null) && (points.Length >= 2))
        {
            minY = points[0].Y;
            maxY = points[0].Y;

            // The first point sets both bounds, so the else-if cannot miss a new minimum. A point
            // above the current maximum cannot also be below the current minimum.
            for (index = 1; index < points.Length; index++)
            {
                if (points[index].Y > maxY)
                {
                    maxY = points[index].Y;
                }
                else if (points[index].Y < minY)
                {
                    minY = points[index].Y;
                }
            }

            // The height counts both end rows. For example, Y values 10, 4 and 25 give a start of
            // 4 and a height of 22.
            bounds = new BoundsRect(minY, maxY - minY + 1);
            GetPathHandle().Invalidate(bounds);
        }
    }
    /// <summary>
    /// Passes the record's ICM mode value unchanged to the device context.
    /// </summary>
    private void SetIcmMode(nint record)

    {
        System.Type recordType;
        IntegerRecord value;

        recordType = typeof(IntegerRecord);
        value = (IntegerRecord)ReadStructure(record, recordType);
        GdiApi.SetICMMode(GetGdiContext().GetDeviceContext(), value.Value);
    }
}
