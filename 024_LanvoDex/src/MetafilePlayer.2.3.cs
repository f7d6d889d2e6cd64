/*
 * Plays back individual metafile records against a device context object that pairs a native GDI
 * handle with managed GDI+ state. Pen and brush records build managed pens and brushes and store
 * them in the context's object table under the record's index. Select and delete records fetch
 * those objects from the table again. Mapping, window, viewport and ICM records go straight to the
 * native handle. Drawing records either add their geometry to the open path or draw it at once
 * with the selected brush and pen. BeginPath, EndPath and AbortPath set the in-path flag that
 * every drawing method checks.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.Native;

internal partial class MetafilePlayer : MetafileRecordBase
{
    #region Private Methods

    /// <summary>
    /// Builds a managed Pen from a pen record. The style word holds the pen type, end cap, line
    /// join and dash style in separate bit fields, and each is read through its own mask. The pen
    /// is stored in the object table under the record's object index.
    /// </summary>
    private void ApplyPenRecord(IntPtr _lpmr)
    {
        Pen _pen;
        PenRecord2 _logPen;
        _logPen = new PenRecord2();
        _logPen = (PenRecord2)ReadStructure(_lpmr, _logPen);
        PS_PEN_TYPE penType = (PS_PEN_TYPE)(_logPen.PenStyle & 0xF0000);
        float width = _logPen.Width;

        // Only geometric pens have their width converted; any other pen keeps the width stored in
        // the record.
        if (penType == PS_PEN_TYPE.PS_GEOMETRIC)
            width = ConvertPenWidth(width);

        Color color = ColorTranslator.FromWin32(_logPen.Color);

        _pen = new Pen(color, width);
        float _miterLimit;
        // The miter limit comes from the native handle's current state when the pen is built, not
        // from the record; if the call fails the Pen keeps its default.
        bool gmle = GdiNative.GetMiterLimit(GetDeviceContext().GetHdc(), out _miterLimit);
        if (gmle == true)
            _pen.MiterLimit = _miterLimit;

        PS_PEN_STYLE psPenStyle = (PS_PEN_STYLE)(_logPen.PenStyle & 0xF);
        // Dash values 0 to 4 are cast directly, so they must line up with DashStyle: for example,
        // 1 becomes DashStyle.Dash. A value of 5 makes the pen transparent, and FillPolygonRecord
        // checks that alpha to skip the outline. Higher values keep the default solid style.
        if ((int)psPenStyle < 5)
            _pen.DashStyle = (DashStyle)psPenStyle;
        else if ((int)psPenStyle == 5)
            _pen.Color = Color.Transparent;

        // An end cap that matches none of the three cases keeps the Pen's default cap.
        PS_PEN_CAP_STYLE _endCap = (PS_PEN_CAP_STYLE)(_logPen.PenStyle & 0xF00);
        if (_endCap == PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT)
        {
            _pen.EndCap = LineCap.Flat;
        }
        else if (_endCap == PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND)
        {
            _pen.EndCap = LineCap.Round;
        }
        else if (_endCap == PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE)
        {
            _pen.EndCap = LineCap.Square;
        }

        // A join value that matches none of the cases keeps the Pen's default join.
        PS_PEN_JOIN_STYLE _lineJoin = (PS_PEN_JOIN_STYLE)(_logPen.PenStyle & 0xF000);
        if (_lineJoin == PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL)
            _pen.LineJoin = LineJoin.Bevel;
        if (_lineJoin == PS_PEN_JOIN_STYLE.PS_JOIN_ROUND)
        {
            _pen.LineJoin = LineJoin.Round;
        }
        else if (_lineJoin == PS_PEN_JOIN_STYLE.PS_JOIN_MITER)
            _pen.LineJoin = LineJoin.Miter;

        GetDeviceContext().GetObjectTable().Add(_pen, _logPen.ObjectIndex);
    }

    /// <summary>
    /// The first four bytes of data are the object table index. The object stored there is selected
    /// into the device context, and a font object also replaces tempContext with its own context.
    /// </summary>
    private void SelectObjectRecord(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 10));

        int linkIndex = BitConverter.ToInt32(data, 0);
        object gdiObject = GetDeviceContext().GetObjectTable().Get(linkIndex);
        GetDeviceContext().SelectObject(gdiObject);
        if (gdiObject is FontHandle)
            tempContext = (gdiObject as FontHandle).GetContext();
    }

    /// <summary>
    /// Takes the object out of the table by the index in the first four bytes, then releases it
    /// from the device context.
    /// </summary>
    private void DeleteObjectRecord(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 7));

        int linkIndex = BitConverter.ToInt32(data, 0);
        object gdiObject = GetDeviceContext().GetObjectTable().Remove(linkIndex);
        GetDeviceContext().ReleaseObject(gdiObject);
    }

    /// <summary>
    /// Only solid, null and hatched styles make a brush; any other style leaves _brush null, so
    /// nothing is stored under that index.
    /// </summary>
    private void ApplyBrushRecord(IntPtr _lpmr)
    {
        Type _structType = typeof(BrushRecord);
        BrushRecord _brushRecord = (BrushRecord)ReadStructure(_lpmr, _structType);
        Brush _brush = null;
        Color color = ColorTranslator.FromWin32(_brushRecord.LogBrush.Color);

        switch (_brushRecord.LogBrush.Style)
        {
            case BS_BRUSH_STYLE.BS_SOLID:
                _brush = new SolidBrush(color);
                break;
            case BS_BRUSH_STYLE.BS_NULL:
                // Color.Empty has zero alpha, so fills with a null brush still run but leave
                // nothing visible.
                _brush = new SolidBrush(Color.Empty);
                break;
            case BS_BRUSH_STYLE.BS_HATCHED:
                // The hatch index is cast straight to HatchStyle, so it relies on the first values
                // of both enumerations lining up. The background colour is read from the native
                // handle at creation time.
                HatchStyle hatchStyle = (HatchStyle)(int)_brushRecord.LogBrush.Hatch;
                int backColorRef = GdiNative.GetBkColor(GetDeviceContext().GetHdc());
                Color backColor = ColorTranslator.FromWin32(backColorRef);
                _brush = new HatchBrush(hatchStyle, color, backColor);
                break;
        }

        if (_brush != null)
            GetDeviceContext().GetObjectTable().Add(_brush, _brushRecord.ObjectIndex);
    }

    private void SetPolyFillModeRecord(IntPtr _lpmr)
    {
        Type _structType = typeof(ModeRecord);
        ModeRecord _mrs = (ModeRecord)ReadStructure(_lpmr, _structType);
        // Subtracts one to map the record's mode onto FillMode. For example, alternate (1) becomes
        // FillMode.Alternate (0) and winding (2) becomes FillMode.Winding (1).
        FillMode fillMode = (FillMode)(_mrs.Mode - 1);
        GetDeviceContext().SetFillMode(fillMode);
    }

    /// <summary>
    /// Data holds the bounds, then the polygon count, the total point count, one point count per
    /// polygon, and then the points. The flag is passed unchanged to ReadPointArray.
    /// </summary>
    private void DrawPolyPolygonRecord(byte[] data, bool flag)
    {
        if (data == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 4));

        int _offset = 0;
        int _intSize = MetafileRecordBase.IntSize;
        SkipRecordBounds(data, ref _offset);

        // obtain number of polygons and points
        int _nPolygons = BitConverter.ToInt32(data, _offset);
        _offset += _intSize;
        int _nCount = BitConverter.ToInt32(data, _offset);
        _offset += _intSize;

        // Either count is rejected before reading if it is negative or larger than the bytes that
        // remain, so a malformed header draws nothing.
        if (_nPolygons < 0 || _nPolygons > (data.Length - _offset) / _intSize)
            return;
        int[] _counts = ReadInt32Array(data, _nPolygons, ref _offset);
        if (_nCount < 0 || _nCount > data.Length - _offset)
            return;
        Point[] _points = ReadPointArray(data, _nCount, ref _offset, flag);

        int _start = 0;
        GraphicsPath path = new GraphicsPath(GetDeviceContext().GetFillMode());
        // Each polygon takes the next counts[i] points from the shared array. For example, counts
        // {3, 4} over 7 points give points 0 to 2 and then 3 to 6. A negative count, or one that
        // runs past the points left, stops the loop, but polygons already added are kept.
        for (int i = 0; i < _nPolygons; i++)
        {
            int length = _counts[i];
            if (length < 0 || length > _points.Length - _start)
                break;
            PointF[] polygon = new PointF[length];
            int n = 0;
            bool hasDistinctPoints = false;
            for (int p = _start; p < _start + length; p++)
            {
                PointF current = _points[p];
                polygon[n] = current;
                // A polygon is added only if some pair of consecutive points differs, so empty,
                // single-point and all-identical polygons are skipped.
                if (n > 0 && polygon[n - 1] != current)
                    hasDistinctPoints = true;
                n++;
            }
            _start += n;

            if (hasDistinctPoints)
            {
                path.AddPolygon(polygon);
                path.CloseFigure();
            }
        }

        // Inside a path bracket, the figures join the open path and nothing is drawn. Otherwise
        // the fill mode decides between FillPath for winding and FillRegion for alternate, and the
        // outline is drawn afterwards.
        if (GetDeviceContext().IsInPath())
        {
            GetDeviceContext().GetPath().AddPath(path, false);
        }
        else
        {
            Brush brush = GetDeviceContext().GetBrush();
            FillMode fillMode = GetDeviceContext().GetFillMode();
            if (brush != null && fillMode == FillMode.Winding)
            {
                GetGraphics().FillPath(brush, path);
            }
            else if (brush != null && fillMode == FillMode.Alternate)
            {
                GetGraphics().FillRegion(brush, new Region(path));
            }

            if (GetDeviceContext().GetPen() != null)
                GetGraphics().DrawPath(GetDeviceContext().GetPen(), path);
        }

        path.Dispose();
    }

    /// <summary>
    /// Passes the record's map mode to the native handle; the return value is not checked.
    /// </summary>
    private void SetMapModeRecord(IntPtr _lpmr)
    {
        Type _structType = typeof(ModeRecord);
        ModeRecord _mrs = (ModeRecord)ReadStructure(_lpmr, _structType);
        GdiNative.SetMapMode(GetDeviceContext().GetHdc(), _mrs.Mode);
    }

    private void SetWindowOrgRecord(IntPtr _lpmr)
    {
        Type _structType = typeof(PointSizeRecord);
        PointSizeRecord _metaRecord = (PointSizeRecord)ReadStructure(_lpmr, _structType);
        IntPair origin = _metaRecord.Value;
        DevicePointConverter _ptOut = default(DevicePointConverter);
        // The previous origin written to _ptOut is not used; the same holds for the other window
        // and viewport setters below.
        GdiNative.SetWindowOrgEx(GetDeviceContext().GetHdc(), origin.X, origin.Y, ref _ptOut);
    }

    private void SetWindowExtRecord(IntPtr _lpmr)
    {
        Type _structType = typeof(PointSizeRecord);
        PointSizeRecord _metaRecord = (PointSizeRecord)ReadStructure(_lpmr, _structType);
        IntPair extent = _metaRecord.Value;
        IntPair _szOut = default(IntPair);
        GdiNative.SetWindowExtEx(GetDeviceContext().GetHdc(), extent.X, extent.Y, ref _szOut);
    }

    private void SetViewportOrgRecord(IntPtr _lpmr)
    {
        Type _structType = typeof(ViewportOriginRecord);
        ViewportOriginRecord _metaRecord = (ViewportOriginRecord)ReadStructure(_lpmr, _structType);
        DevicePointConverter origin = _metaRecord.Origin;
        DevicePointConverter _ptOut = default(DevicePointConverter);
        GdiNative.SetViewportOrgEx(GetDeviceContext().GetHdc(), origin.X, origin.Y, ref _ptOut);
    }

    private void SetViewportExtRecord(IntPtr _lpmr)
    {
        Type _structType = typeof(PointSizeRecord);
        PointSizeRecord _metaRecord = (PointSizeRecord)ReadStructure(_lpmr, _structType);
        IntPair extent = _metaRecord.Value;
        IntPair _szOut = default(IntPair);
        GdiNative.SetViewportExtEx(GetDeviceContext().GetHdc(), extent.X, extent.Y, ref _szOut);
    }

    /// <summary>
    /// Returns true when neither component is above 1: for example, (1, 1) and (0, -5) give true,
    /// while (2, 1) gives false.
    /// </summary>
    private bool IsUnitScale(IntPair value)
    {
        if (value.X > 1)
            return false;
        return value.Y <= 1;
    }

    private void ScaleViewportExtRecord(IntPtr _lpmr)
    {
        Type _structType = typeof(ScaleRecord);
        ScaleRecord _metaRecord = (ScaleRecord)ReadStructure(_lpmr, _structType);
        IntPair _szOut = default(IntPair);
        // Unlike the plain Set handlers, the result of the native scale call is passed to
        // CheckSetValue.
        bool _ret = GdiNative.ScaleViewportExtEx(GetDeviceContext().GetHdc(), _metaRecord.XNum, _metaRecord.XDenom, _metaRecord.YNum, _metaRecord.YDenom, ref _szOut);
        CheckSetValue(_ret);
    }

    private void ScaleWindowExtRecord(IntPtr _lpmr)
    {
        Type _structType = typeof(ScaleRecord);
        ScaleRecord _metaRecord = (ScaleRecord)ReadStructure(_lpmr, _structType);
        IntPair _szOut = default(IntPair);
        bool _ret = GdiNative.ScaleWindowExtEx(GetDeviceContext().GetHdc(), _metaRecord.XNum, _metaRecord.XDenom, _metaRecord.YNum, _metaRecord.YDenom, ref _szOut);
        CheckSetValue(_ret);
    }

    /// <summary>
    /// Opens a path bracket: a new GraphicsPath with the current fill mode becomes the target of
    /// drawing records until EndPathRecord or AbortPathRecord clears the flag.
    /// </summary>
    private void BeginPathRecord(IntPtr _lpmr)
    {
        bool _ret = GdiNative.BeginPath(GetDeviceContext().GetHdc());
        CheckSetValue(_ret);
        FillMode fillMode = GetDeviceContext().GetFillMode();
        GetDeviceContext().SetPath(new GraphicsPath(fillMode));
        GetDeviceContext().SetInPath(true);
    }

    private void MoveToRecord(IntPtr _lpmr)
    {
        Type _structType = typeof(LineEndpointRecord);
        LineEndpointRecord _metaRecord = (LineEndpointRecord)ReadStructure(_lpmr, _structType);
        DevicePointConverter point = _metaRecord.Point;
        // Only the managed current position is updated here; the native handle is not called.
        GetDeviceContext().SetCurrentPosition(DevicePointConverter.ToPointF(point));
    }

    private void LineToRecord(IntPtr _lpmr)
    {
        Type _structType = typeof(LineEndpointRecord);
        LineEndpointRecord _metaRecord = (LineEndpointRecord)ReadStructure(_lpmr, _structType);
        DevicePointConverter point = _metaRecord.Point;

        // The start point is the managed current position. Both ends are transformed and then
        // moved by half the pen width on each axis, while the native LineTo gets the untransformed
        // record point.
        PointF start = GetDeviceContext().GetCurrentPosition();
        PointF end = new PointF(point.X, point.Y);

        start = TransformPoint(start);
        start.X += GetDeviceContext().GetPen().Width / 2f;
        start.Y += GetDeviceContext().GetPen().Width / 2f;
        end = TransformPoint(end);
        end.X += GetDeviceContext().GetPen().Width / 2f;
        end.Y += GetDeviceContext().GetPen().Width / 2f;

        bool _ret = GdiNative.LineTo(GetDeviceContext().GetHdc(), point.X, point.Y);
        CheckSetValue(_ret);

        // Inside a path bracket, the segment goes into the path and nothing is drawn, even if a
        // pen is selected.
        if (GetDeviceContext().IsInPath())
        {
            GetDeviceContext().GetPath().AddLine(start, end);
            return;
        }
        if (GetDeviceContext().GetPen() == null)
            return;

        PointF[] line = new PointF[] { start, end };
        GetGraphics().DrawLines(GetDeviceContext().GetPen(), line);
    }

    /// <summary>
    /// Clears the in-path flag but keeps the path, so a later SelectClipPathRecord can still use
    /// it.
    /// </summary>
    private void EndPathRecord(IntPtr _lpmr)
    {
        bool _ret = GdiNative.EndPath(GetDeviceContext().GetHdc());
        CheckSetValue(_ret);
        GetDeviceContext().SetInPath(false);
    }

    /// <summary>
    /// Unlike EndPathRecord, this drops the collected path as well, so a later clip-path record
    /// finds none and returns without clipping.
    /// </summary>
    private void AbortPathRecord(IntPtr _lpmr)
    {
        bool _ret = GdiNative.AbortPath(GetDeviceContext().GetHdc());
        CheckSetValue(_ret);
        GraphicsPath path = GetDeviceContext().GetPath();
        if (path != null)
            GetDeviceContext().SetPath(null);
        GetDeviceContext().SetInPath(false);
    }

    private void SelectClipPathRecord(IntPtr _lpmr)
    {
        Type _structType;
        ModeRecord _mrs;
        COMBINE_RGN _rgnMode;
        int _mode;
        CombineMode internalMode;

        _structType = typeof(ModeRecord);
        _mrs = (ModeRecord)ReadStructure(_lpmr, _structType);
        bool _ret = GdiNative.SelectClipPath(GetDeviceContext().GetHdc(), _mrs.Mode);
        CheckSetValue(_ret);

        GraphicsPath mcp = GetDeviceContext().GetPath();
        if (mcp == null)
            return;

        // RGN_COPY maps to Replace, and the other modes are cast directly. For example, RGN_AND
        // (1) becomes CombineMode.Intersect (1) and RGN_DIFF (4) becomes Exclude (4).
        _rgnMode = (COMBINE_RGN)_mrs.Mode;
        if (_rgnMode == COMBINE_RGN.RGN_COPY)
            _mode = (int)CombineMode.Replace;
        else
            _mode = (int)_rgnMode;
        internalMode = (CombineMode)_mode;

        GetGraphics().SetClip(mcp, internalMode);
    }

    /// <summary>
    /// Transforms the record's points first. Inside a path bracket the polygon goes into the path;
    /// otherwise it is filled and outlined directly. Any exception thrown while adding or drawing
    /// is swallowed, so playback goes on with the next record.
    /// </summary>
    private void FillPolygonRecord(IntPtr _lpmr)
    {
        PolygonRecord _polygon = default(PolygonRecord);
        _polygon = (PolygonRecord)ReadStructure(_lpmr, _polygon);
        PointF[] _points = TransformPoints(_polygon.Points);

        try
        {
            if (GetDeviceContext().IsInPath())
            {
                GetDeviceContext().GetPath().AddPolygon(_points);
                return;
            }

            GraphicsPath path = new GraphicsPath(GetDeviceContext().GetFillMode());
            path.AddPolygon(_points);

            // The vertical extent is passed on only when a brush actually filled the polygon.
            if (GetDeviceContext().GetBrush() != null)
            {
                GetGraphics().FillPath(GetDeviceContext().GetBrush(), path);
                SetBoundingRect(_points);
            }

            if (GetDeviceContext().GetPen() != null)
            {
                Color penColor = GetDeviceContext().GetPen().Color;
                // The outline is skipped for a transparent pen, such as one built from a null pen
                // style.
                if (penColor.A != 0)
                    GetGraphics().DrawPath(GetDeviceContext().GetPen(), path);
            }

            path.Dispose();
        }
        catch
        {
        }
    }

    /// <summary>
    /// Records the vertical span of the points in the font context, and ignores null input or input
    /// with fewer than two points. For example, Y values 10, 30 and 20 give top 10, bottom 30 and a
    /// range of (10, 21), because the height counts both end rows.
    /// </summary>
    private void SetBoundingRect(PointF[] points)
    {
        if (points == null)
            return;
        if (points.Length < 2)
            return;

        float top = points[0].Y;
        float bottom = points[0].Y;
        for (int i = 1; i < points.Length; i++)
        {
            if (points[i].Y > bottom)
                bottom = points[i].Y;
            else if (points[i].Y < top)
                top = points[i].Y;
        }

        FloatRange range = new FloatRange(top, bottom - top + 1f);
        GetFontContext().SetRange(range);
    }

    /// <summary>
    /// Passes the record's ICM mode to the native handle; the result is ignored.
    /// </summary>
    private void SetIcmModeRecord(IntPtr _lpmr)
    {
        Type _structType;
        ModeRecord _mrs;

        _structType = typeof(ModeRecord);
        _mrs = (ModeRecord)ReadStructure(_lpmr, _structType);
        GdiNative.SetICMMode(GetDeviceContext().GetHdc(), _mrs.Mode);
    }

    #endregion
}
