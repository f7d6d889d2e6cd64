internal partial class EmfRecordPlayer : EmfPlayerBase
{
    /// <summary>
    /// Builds a System.Drawing pen from a pen record and stores it in the object table at the
    /// record's index, where a later select-object record can make it current. The style field
    /// packs four sub-fields, each taken out with its own mask: pen type 0xF0000, join 0xF000, end
    /// cap 0xF00 and line style 0xF.
    /// </summary>
    private void ApplyPenRecord(nint recordPtr)
    {
        var record = (PenRecord2)ReadStructure(recordPtr, default(PenRecord2));
        var penType = (LanvoDex.Native.PS_PEN_TYPE)(record.PenStyle & 0xF0000);
        var width = record.Width;

        // Only geometric pens have their width passed through TransformWidth; any other pen type
        // keeps the record's width as it is.
        if (penType == LanvoDex.Native.PS_PEN_TYPE.PS_GEOMETRIC)
            width = TransformWidth(width);

        // FromWin32 reads the value as a COLORREF laid out 0x00BBGGRR, so 0x000000FF gives pure
        // red.
        var color = System.Drawing.ColorTranslator.FromWin32(record.Color);
        var pen = new System.Drawing.Pen(color, width);

        // The miter limit is copied from the GDI device context only when GetMiterLimit reports
        // success; otherwise the pen keeps the System.Drawing default.
        if (GdiNative.GetMiterLimit(GetDeviceContext().GetHdc(), out var miterLimit))
            pen.MiterLimit = miterLimit;
        var style = (LanvoDex.Native.PS_PEN_STYLE)(record.PenStyle & 0xF);
        var capStyle = (LanvoDex.Native.PS_PEN_CAP_STYLE)(record.PenStyle & 0xF00);
        var joinStyle = (LanvoDex.Native.PS_PEN_JOIN_STYLE)(record.PenStyle & 0xF000);

        // Only EndCap is set, and a cap value matching none of the three cases leaves it at its
        // default.
        switch (capStyle)
        {
            case LanvoDex.Native.PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT:
                pen.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
                break;

            case LanvoDex.Native.PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND:
                pen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                break;

            case LanvoDex.Native.PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE:
                pen.EndCap = System.Drawing.Drawing2D.LineCap.Square;
                break;
        }

        // A join value matching none of the three cases leaves LineJoin at its default.
        switch (joinStyle)
        {
            case LanvoDex.Native.PS_PEN_JOIN_STYLE.PS_JOIN_MITER:
                pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
                break;

            case LanvoDex.Native.PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL:
                pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Bevel;
                break;

            case LanvoDex.Native.PS_PEN_JOIN_STYLE.PS_JOIN_ROUND:
                pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
                break;
        }

        // Styles below PS_NULL are cast to DashStyle by numeric value, so value 1 becomes
        // DashStyle.Dash. A null pen is kept as a pen with a transparent colour rather than left
        // out, and styles above PS_NULL keep the default solid dash.
        if (style < LanvoDex.Native.PS_PEN_STYLE.PS_NULL)
            pen.DashStyle = (System.Drawing.Drawing2D.DashStyle)style;
        else if (style == LanvoDex.Native.PS_PEN_STYLE.PS_NULL)
            pen.Color = System.Drawing.Color.Transparent;

        var index = record.ObjectIndex;
        GetDeviceContext().GetObjectTable().SetObject(pen, index);
    }

    /// <summary>
    /// Reads an object index and makes that table entry current in the device context. When the
    /// entry is a font, its font is also kept in currentFont.
    /// </summary>
    private void SelectObjectRecord(byte[] data)
    {
        if (data == null)
            throw new System.ArgumentNullException(nameof(data));

        // ToInt32 reads the first four bytes in machine byte order and throws if the data is
        // shorter than four bytes.
        var index = System.BitConverter.ToInt32(data, 0);
        var graphicsObject = GetDeviceContext().GetObjectTable().GetObject(index);
        GetDeviceContext().SelectObject(graphicsObject);

        if (graphicsObject is FontEntry fontEntry)
            currentFont = fontEntry.GetFont();
    }

    /// <summary>
    /// Whatever RemoveObject takes out of the table at the index is handed to ReleaseObject on the
    /// device context.
    /// </summary>
    private void DeleteObjectRecord(byte[] data)
    {
        if (data == null)
            throw new System.ArgumentNullException(nameof(data));

        var index = System.BitConverter.ToInt32(data, 0);
        var graphicsObject = GetDeviceContext().GetObjectTable().RemoveObject(index);
        GetDeviceContext().ReleaseObject(graphicsObject);
    }

    /// <summary>
    /// Only solid, null and hatched styles produce a brush; for any other style brush stays null
    /// and nothing is stored, so the table slot at that index is left unchanged.
    /// </summary>
    private void CreateBrushRecord(nint recordPtr)
    {
        var record = (BrushRecord)ReadStructure(recordPtr, typeof(BrushRecord));
        System.Drawing.Brush brush = null;
        var color = System.Drawing.ColorTranslator.FromWin32(record.LogBrush.Color);

        switch (record.LogBrush.Style)
        {
            case LanvoDex.Native.BS_BRUSH_STYLE.BS_SOLID:
                brush = new System.Drawing.SolidBrush(color);
                break;

            case LanvoDex.Native.BS_BRUSH_STYLE.BS_NULL:
                // Color.Empty has every component zero, alpha included, so a fill with this brush
                // paints nothing visible.
                brush = new System.Drawing.SolidBrush(System.Drawing.Color.Empty);
                break;

            case LanvoDex.Native.BS_BRUSH_STYLE.BS_HATCHED:
                // The hatch index is cast to HatchStyle by number. The background is read from the
                // GDI device context now, so a background colour set later does not change this
                // brush.
                var hatchStyle = (System.Drawing.Drawing2D.HatchStyle)record.LogBrush.Hatch;
                var backColorValue = GdiNative.GetBkColor(GetDeviceContext().GetHdc());
                var backColor = System.Drawing.ColorTranslator.FromWin32(backColorValue);

                brush = new System.Drawing.Drawing2D.HatchBrush(hatchStyle, color, backColor);
                break;
        }

        if (brush != null)
        {
            var index = record.ObjectIndex;
            GetDeviceContext().GetObjectTable().SetObject(brush, index);
        }
    }

    private void SetPolygonFillMode(nint recordPtr)
    {
        var record = (ModeRecord)ReadStructure(recordPtr, typeof(ModeRecord));
        // GDI numbers fill modes ALTERNATE = 1 and WINDING = 2, while FillMode has Alternate = 0
        // and Winding = 1, hence the minus one.
        var fillMode = (System.Drawing.Drawing2D.FillMode)(record.Mode - 1);
        GetDeviceContext().SetFillMode(fillMode);
    }

    /// <summary>
    /// Parses a poly-polygon record laid out as bounds, polygon count, total point count, one size
    /// per polygon, then the points. shortPoints selects 16-bit coordinate pairs of four bytes per
    /// point over 32-bit pairs of eight bytes.
    /// </summary>
    private void PlayPolyPolygon(byte[] data, bool shortPoints)
    {
        if (data == null)
            throw new System.ArgumentNullException(nameof(data));

        var offset = 0;
        var intSize = EmfPlayerBase.Int32Size;

        SkipBounds(data, ref offset);

        var polygonCount = System.BitConverter.ToInt32(data, offset);
        offset += intSize;

        var pointCount = System.BitConverter.ToInt32(data, offset);
        offset += intSize;

        var pointSize = shortPoints ? intSize : intSize * 2;
        var remaining = data.Length - offset;

        // Counts are checked against the bytes left before any array is read. With 100 bytes left,
        // 2 polygons and 32-bit points, the sizes take 8 bytes, leaving room for at most 92 / 8 =
        // 11 points. Dividing instead of multiplying keeps the checks from overflowing.
        if (polygonCount < 0 || pointCount < 0 || remaining < 0 ||
            polygonCount > remaining / intSize ||
            pointCount > (remaining - polygonCount * intSize) / pointSize)
            throw new System.ArgumentException("Polygon record counts exceed the record data.", nameof(data));

        var polygonSizes = ReadInt32Array(data, polygonCount, ref offset);
        var points = ReadPoints(data, pointCount, ref offset, shortPoints);

        var start = 0;
        var path = new System.Drawing.Drawing2D.GraphicsPath(GetDeviceContext().GetFillMode());

        for (var i = 0; i < polygonCount; i++)
        {
            var size = polygonSizes[i];

            // Each size must fit in the points not yet used: with 10 points and start at 7, a size
            // of 4 is rejected.
            if (size < 0 || size > pointCount - start)
                throw new System.ArgumentException("Polygon size exceeds the number of points in the record.", nameof(data));

            var polygon = new System.Drawing.PointF[size];
            var count = 0;
            // A polygon whose points are all equal is not added to the path, but start still
            // advances past its points.
            var hasDistinctPoints = false;

            for (var p = start; p < (start + size); p++)
            {
                var point = (System.Drawing.PointF)points[p];
                polygon[count] = point;

                if (count > 0 && polygon[count - 1] != point)
                    hasDistinctPoints = true;

                ++count;
            }

            start += count;

            if (hasDistinctPoints)
            {
                path.AddPolygon(polygon);
                path.CloseFigure();
            }
        }

        // Inside a path bracket the polygons are appended to the device context's path and nothing
        // is drawn yet.
        if (GetDeviceContext().IsInPath())
            GetDeviceContext().GetPath().AddPath(path, false);
        else
        {
            if (GetDeviceContext().GetBrush() != null)
            {
                // Winding mode fills the path directly; alternate mode fills through a Region
                // built from the path.
                if (GetDeviceContext().GetFillMode() == System.Drawing.Drawing2D.FillMode.Winding)
                    GetRenderer().FillPath(GetDeviceContext().GetBrush(), path);
                else if (GetDeviceContext().GetFillMode() == System.Drawing.Drawing2D.FillMode.Alternate)
                    GetRenderer().FillRegion(GetDeviceContext().GetBrush(), new System.Drawing.Region(path));
            }

            if (GetDeviceContext().GetPen() != null)
            {
                GetRenderer().DrawPath(new System.Drawing.Pen(GetDeviceContext().GetBrush()), path);
            }
        }

        path.Dispose();
    }

    private void SetMapModeRecord(nint recordPtr)
    {
        var record = (ModeRecord)ReadStructure(recordPtr, typeof(ModeRecord));
        // The map mode goes only to the native device context; no System.Drawing state is changed
        // here.
        GdiNative.SetMapMode(GetDeviceContext().GetHdc(), record.Mode);
    }

    private void SetWindowOrigin(nint recordPtr)
    {
        var record = (WindowExtentRecord)ReadStructure(recordPtr, typeof(WindowExtentRecord));
        var extent = record.Extent;
        var previous = default(PointConverter);
        // The record's extent Cx and Cy are used as the new x and y origin; the previous origin is
        // written into a local and dropped.
        GdiNative.SetWindowOrgEx(GetDeviceContext().GetHdc(), extent.Cx, extent.Cy, ref previous);
    }

    private void SetWindowExtent(nint recordPtr)
    {
        var record = (WindowExtentRecord)ReadStructure(recordPtr, typeof(WindowExtentRecord));
        var extent = record.Extent;
        var previous = default(GlyphExtent);
        GdiNative.SetWindowExtEx(GetDeviceContext().GetHdc(), extent.Cx, extent.Cy, ref previous);
    }

    private void SetViewportOrigin(nint recordPtr)
    {
        var record = (ViewportOriginRecord)ReadStructure(recordPtr, typeof(ViewportOriginRecord));
        var origin = record.Origin;
        var previous = default(PointConverter);
        // The previous viewport origin returned by GDI is not kept.
        GdiNative.SetViewportOrgEx(GetDeviceContext().GetHdc(), origin.X, origin.Y, ref previous);
    }

    private void SetViewportExtent(nint recordPtr)
    {
        var record = (WindowExtentRecord)ReadStructure(recordPtr, typeof(WindowExtentRecord));
        var extent = record.Extent;
        var previous = default(GlyphExtent);
        GdiNative.SetViewportExtEx(GetDeviceContext().GetHdc(), extent.Cx, extent.Cy, ref previous);
    }

    /// <summary>
    /// True when both dimensions are at most one, which includes zero and negative values.
    /// </summary>
    private bool IsSingleUnitSize(GlyphExtent extent) => extent.Cx <= 1 && extent.Cy <= 1;

    private void ScaleViewportExtent(nint recordPtr)
    {
        var record = (ScaleExtentRecord)ReadStructure(recordPtr, typeof(ScaleExtentRecord));
        var previous = default(GlyphExtent);
        // GDI multiplies each viewport extent by its numerator and divides by its denominator, and
        // CheckResult checks the outcome.
        var result = GdiNative.ScaleViewportExtEx(GetDeviceContext().GetHdc(), record.XNum, record.XDenom, record.YNum, record.YDenom, ref previous);
        EmfPlayerBase.CheckResult(result);
    }

    private void ScaleWindowExtent(nint recordPtr)
    {
        var record = (ScaleExtentRecord)ReadStructure(recordPtr, typeof(ScaleExtentRecord));
        var previous = default(GlyphExtent);
        var result = GdiNative.ScaleWindowExtEx(GetDeviceContext().GetHdc(), record.XNum, record.XDenom, record.YNum, record.YDenom, ref previous);
        EmfPlayerBase.CheckResult(result);
    }

    /// <summary>
    /// Opens a path bracket both in GDI and locally. The new GraphicsPath, using the current fill
    /// mode, replaces any earlier path, and the in-path flag makes drawing records append to it
    /// instead of rendering.
    /// </summary>
    private void BeginPathRecord(nint recordPtr)
    {
        var result = GdiNative.BeginPath(GetDeviceContext().GetHdc());
        EmfPlayerBase.CheckResult(result);

        var fillMode = GetDeviceContext().GetFillMode();

        GetDeviceContext().SetPath(new System.Drawing.Drawing2D.GraphicsPath(fillMode));
        GetDeviceContext().SetInPath(true);
    }

    private void MoveToPoint(nint recordPtr)
    {
        var record = (MovePointRecord)ReadStructure(recordPtr, typeof(MovePointRecord));
        var point = record.Point;

        // Only the stored current position changes; nothing is drawn and no GDI call is made.
        GetDeviceContext().SetCurrentPosition(PointConverter.ToPoint(point));
    }

    private void DrawLineTo(nint recordPtr)
    {
        var record = (MovePointRecord)ReadStructure(recordPtr, typeof(MovePointRecord));
        var point = record.Point;
        var start = GetDeviceContext().GetCurrentPosition();
        var end = new System.Drawing.PointF(point.X, point.Y);

        // Both endpoints are transformed and then moved by half the pen width on each axis, so a
        // pen of width 4 moves (10, 10) to (12, 12).
        start = TransformPoint(start);
        start.X += GetDeviceContext().GetPen().Width / 2;
        start.Y += GetDeviceContext().GetPen().Width / 2;

        end = TransformPoint(end);
        end.X += GetDeviceContext().GetPen().Width / 2;
        end.Y += GetDeviceContext().GetPen().Width / 2;

        var result = GdiNative.LineTo(GetDeviceContext().GetHdc(), point.X, point.Y);
        EmfPlayerBase.CheckResult(result);

        // Inside a path bracket the segment is added to the path; otherwise it is drawn with the
        // current pen, or skipped when no pen is selected.
        if (GetDeviceContext().IsInPath())
            GetDeviceContext().GetPath().AddLine(start, end);
        else
        {
            if (GetDeviceContext().GetPen() == null)
                return;

            {
                var line = new[] { start, end };

                GetRenderer().DrawLines(GetDeviceContext().GetPen(), line);
            }
        }
    }

    private void EndPathRecord(nint recordPtr)
    {
        var result = GdiNative.EndPath(GetDeviceContext().GetHdc());
        EmfPlayerBase.CheckResult(result);

        // Only the in-path flag is cleared; the path object stays in the device context, so later
        // clip or fill records can still use it.
        GetDeviceContext().SetInPath(false);
    }

    private void AbortPathRecord(nint recordPtr)
    {
        var result = GdiNative.AbortPath(GetDeviceContext().GetHdc());
        EmfPlayerBase.CheckResult(result);

        var path = GetDeviceContext().GetPath();

        // The local path is cleared only when one exists, and the in-path flag is reset either
        // way.
        if (path != null)
            GetDeviceContext().SetPath(null);

        GetDeviceContext().SetInPath(false);
    }

    private void ExtendClipRegion(nint recordPtr)
    {
        var record = (ModeRecord)ReadStructure(recordPtr, typeof(ModeRecord));
        var result = GdiNative.SelectClipPath(GetDeviceContext().GetHdc(), record.Mode);

        EmfPlayerBase.CheckResult(result);

        var path = GetDeviceContext().GetPath();

        // Without a local path, only the GDI clip changes and the renderer clip is left as it was.
        if (path == null)
            return;

        // RGN_COPY maps to 0, CombineMode.Replace. Other modes are cast by number, so RGN_AND 1
        // becomes Intersect and RGN_DIFF 4 becomes Exclude.
        var combineValue = 0;

        const int copyMode = (int)LanvoDex.Native.COMBINE_RGN.RGN_COPY;

        if (copyMode != record.Mode)
            combineValue = record.Mode;

        var combineMode = (System.Drawing.Drawing2D.CombineMode)combineValue;

        GetRenderer().SetClip(path, combineMode);
    }

    private void FillPolygonRecord(nint recordPtr)
    {
        // Inside a path bracket the transformed polygon is only appended. Otherwise it is filled
        // with the brush and outlined with the pen, and an outline whose colour has zero alpha is
        // skipped. Any exception is swallowed, so a bad record draws nothing and playback carries
        // on.
        var record = (PolyPolygonRecord)ReadStructure(recordPtr, default(PolyPolygonRecord));
        var points = TransformPoints(record.Points);

        try
        {
            if (GetDeviceContext().IsInPath())
            {
                GetDeviceContext().GetPath().AddPolygon(points);
                return;
            }

            var path = new System.Drawing.Drawing2D.GraphicsPath(GetDeviceContext().GetFillMode());
            path.AddPolygon(points);

            if (GetDeviceContext().GetBrush() != null)
            {
                GetRenderer().FillPath(GetDeviceContext().GetBrush(), path);

                // Only filled polygons have their vertical extent recorded.
                UpdateBoundsForPoints(points);
            }

            if (GetDeviceContext().GetPen() != null)
            {
                var penColor = GetDeviceContext().GetPen().Color;

                if (penColor.A != 0)
                    GetRenderer().DrawPath(GetDeviceContext().GetPen(), path);
            }

            path.Dispose();
        }
        catch
        {
        }
    }

    /// <summary>
    /// Fewer than two points records nothing. For Y values 5, 20 and 12, minY is 5 and maxY is 20,
    /// so the span is built from 5 and 20 - 5 + 1 = 16.
    /// </summary>
    private void UpdateBoundsForPoints(System.Drawing.PointF[] points)
    {
        if (points == null || points.Length < 2)
            return;

        var minY = points[0].Y;
        var maxY = points[0].Y;

        for (var i = 1; i < points.Length; i++)
        {
            if (points[i].Y > maxY)
                maxY = points[i].Y;
            else if (points[i].Y < minY)
                minY = points[i].Y;
        }

        var span = new FloatSpan(minY, maxY - minY + 1f);
        GetBrushResource().AddSpan(span);
    }

    private void SetIcmModeRecord(nint recordPtr)
    {
        var record = (ModeRecord)ReadStructure(recordPtr, typeof(ModeRecord));
        // The ICM mode is forwarded to the native device context only.
        GdiNative.SetICMMode(GetDeviceContext().GetHdc(), record.Mode);
    }
}
