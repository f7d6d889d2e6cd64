/*
 * Translates metafile records for pens, brushes, object selection, mapping modes, paths and
 * polygons into two parallel effects: calls on the native GDI handle from GetHDC, and managed
 * System.Drawing objects kept in the renderer's device context. Create handlers build a Pen or
 * Brush and file it in the object table under the record's index, so SelectObject and DeleteObject
 * can later find it by that index. Drawing handlers read the current pen, brush, fill mode and
 * current point from the device context. Between BeginPath and EndPath or AbortPath, IsPathOpen is
 * true, and geometry goes into the managed GraphicsPath instead of onto the canvas; SelectClipPath
 * later hands that path to the canvas as a clip.
 */
using LanvoDex.Native;
using System;

internal partial class EmfRecordRenderer : DataSizes
{
    #region Pen

    private void CreatePen(IntPtr pEmr)
    {
        System.Drawing.Pen pen = null;
        PenRecord extcreate = new PenRecord();
        extcreate = (PenRecord)ReadStructureFields(pEmr, extcreate);

        // PenStyle packs four fields into separate bit groups: type in 0xF0000, join in 0xF000,
        // end cap in 0xF00 and dash style in 0xF, so each mask isolates one field.
        PS_PEN_TYPE psType = (PS_PEN_TYPE)(extcreate.PenStyle & 0xF0000);
        PS_PEN_STYLE psStyle = (PS_PEN_STYLE)(extcreate.PenStyle & 0xF);
        PS_PEN_CAP_STYLE psStyleEnd = (PS_PEN_CAP_STYLE)(extcreate.PenStyle & 0xF00);
        PS_PEN_JOIN_STYLE psStyleJoin = (PS_PEN_JOIN_STYLE)(extcreate.PenStyle & 0xF000);

        float width = extcreate.Width;
        // Only geometric pens carry a width in logical units that needs converting; for other
        // types the record width is used unchanged.
        if (psType == PS_PEN_TYPE.PS_GEOMETRIC)
        {
            width = LogicalToDeviceWidth(width);
        }

        pen = new System.Drawing.Pen(System.Drawing.ColorTranslator.FromWin32(extcreate.Color), width);

        float fMiterLimit;
        // The miter limit is taken from the native device context, not the record; if the call
        // fails the Pen keeps its default limit.
        if (GdiNative.GetMiterLimit(GetDeviceContext().GetHDC(), out fMiterLimit))
        {
            pen.MiterLimit = fMiterLimit;
        }

        // Line endcap
        switch (psStyleEnd)
        {
            // Cap and join values not matched here leave the Pen's defaults (flat caps, miter
            // joins).
            case PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND:
                pen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                break;
            case PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE:
                pen.EndCap = System.Drawing.Drawing2D.LineCap.Square;
                break;
            case PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT:
                pen.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
                break;
        }


        // Line join
        switch (psStyleJoin)
        {
            case PS_PEN_JOIN_STYLE.PS_JOIN_ROUND:
                pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
                break;
            case PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL:
                pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Bevel;
                break;
            case PS_PEN_JOIN_STYLE.PS_JOIN_MITER:
                pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
                break;
        }

        switch (psStyle)
        {
            // The direct cast relies on these PS_ members having the same numbers as DashStyle
            // (Dash 1, Dot 2, DashDot 3, DashDotDot 4); solid and any other style keep the default
            // solid line.
            case PS_PEN_STYLE.PS_DASH:	// -------
            case PS_PEN_STYLE.PS_DOT:		// .......
            case PS_PEN_STYLE.PS_DASHDOT:	// _._._._
            case PS_PEN_STYLE.PS_DASHDOTDOT:// _.._.._
                pen.DashStyle = (System.Drawing.Drawing2D.DashStyle)psStyle;
                break;
            // A null pen is stored as a transparent pen, so later strokes with it draw nothing;
            // DrawPolygon skips stroking when the pen's alpha is 0.
            case PS_PEN_STYLE.PS_NULL:
                pen.Color = System.Drawing.Color.Transparent;
                break;
        }

        int ihPen = extcreate.Index;
        this.GetDeviceContext().GetObjectTable().Add(pen, ihPen);
    }

    private void SelectObject(byte[] pEmr)
    {
        if (pEmr == null)
            throw new ArgumentNullException("");

        // The first four bytes of the record body are the object table index written by a create
        // handler.
        int index = BitConverter.ToInt32(pEmr, 0);
        object obj = this.GetDeviceContext().GetObjectTable().Get(index);
        // Makes the object current in the device context; fonts are also cached in currentFont for
        // text handlers.
        this.GetDeviceContext().Set(obj);

        if (obj is FontEntry)
        {
            currentFont = (obj as FontEntry).GetFont();
        }
    }

    private void DeleteObject(byte[] pEmr)
    {
        if (pEmr == null)
            throw new ArgumentNullException("");

        int index = BitConverter.ToInt32(pEmr, 0);
        // The entry leaves the table before ReleaseObject, so the index no longer resolves in
        // later SelectObject calls.
        object obj = this.GetDeviceContext().GetObjectTable().Remove(index);
        this.GetDeviceContext().ReleaseObject(obj);
    }
    #endregion // Objects / graphical objects / pens

    #region Brush

    private void CreateBrush(IntPtr pEmr)
    {
        System.Type t1 = typeof(BrushRecord);
        BrushRecord create = (BrushRecord)ReadStructure(pEmr, t1);

        System.Drawing.Brush brush = null;

        System.Drawing.Color fgClr = System.Drawing.ColorTranslator.FromWin32(create.LogBrush.Color);
        BS_BRUSH_STYLE style = create.LogBrush.Style;
        switch (style)
        {
            // Color.Empty has alpha 0, so a null brush fills with nothing visible.
            case BS_BRUSH_STYLE.BS_NULL:
                brush = new System.Drawing.SolidBrush(System.Drawing.Color.Empty);
                break;
            case BS_BRUSH_STYLE.BS_SOLID:
                brush = new System.Drawing.SolidBrush(fgClr);
                break;
            case BS_BRUSH_STYLE.BS_HATCHED:
                // The hatch index is cast straight to HatchStyle, which relies on matching numbers
                // (Horizontal 0 up to DiagonalCross 5); the background colour comes from the
                // native context's current background colour.
                System.Drawing.Drawing2D.HatchStyle hatchStyle = (System.Drawing.Drawing2D.HatchStyle)(int)create.LogBrush.Hatch;
                int bg = GdiNative.GetBkColor(this.GetDeviceContext().GetHDC());
                System.Drawing.Color bkColor = System.Drawing.ColorTranslator.FromWin32((int)bg);
                brush = new System.Drawing.Drawing2D.HatchBrush(hatchStyle, fgClr, bkColor);
                break;
        }

        // Styles not handled above leave brush null, so nothing is stored and the record's index
        // stays empty.
        if (brush != null)
        {
            this.GetDeviceContext().GetObjectTable().Add(brush, create.Index);
        }
    }

    private void SetPolyFillMode(IntPtr pEmr)
    {
        System.Type t1 = typeof(BkModeRecord);
        BkModeRecord mode = (BkModeRecord)ReadStructure(pEmr, t1);

        // GDI numbers the modes from 1 (ALTERNATE 1, WINDING 2) while FillMode starts at 0; a
        // record Mode of 2 becomes 1, FillMode.Winding.
        System.Drawing.Drawing2D.FillMode fillMode = (System.Drawing.Drawing2D.FillMode)(mode.Mode - 1);
        this.GetDeviceContext().Set(fillMode);
    }
    #endregion // Objects / graphical objects / brushes

    #region Path drawing
    private void DrawPath(byte[] pData, bool bShortPoints)
    {
        if (pData == null)
            throw new ArgumentNullException("");

        System.Drawing.PointF[] points;
        int offset;

        int nNumberOfPolygons;
        int nNumberOfPoints;

        System.Drawing.Drawing2D.GraphicsPath path;

        offset = 0;
        int pSize = DataSizes.Int32Size;

        // Steps offset past the leading block read by ReadIntQuad; its values are discarded and
        // only the counts after it are used.
        ReadIntQuad(pData, ref offset);

        nNumberOfPolygons = BitConverter.ToInt32(pData, offset);
        offset += pSize;
        nNumberOfPoints = BitConverter.ToInt32(pData, offset);
        offset += pSize;

        // Checked in 64-bit arithmetic so large counts cannot overflow; each polygon count takes 4
        // bytes and each point 4 (short) or 8 bytes. Example: 2 polygons and 10 short points need
        // 8 + 40 = 48 bytes, and a shorter buffer ends the record silently.
        long remaining = (long)pData.Length - offset;
        long pointSize = bShortPoints ? pSize : 2L * pSize;
        if (nNumberOfPolygons < 0 || nNumberOfPoints < 0 ||
            (long)nNumberOfPolygons * pSize + (long)nNumberOfPoints * pointSize > remaining)
        {
            return;
        }

        int[] lpNumberOfPointsInPolygon;
        lpNumberOfPointsInPolygon = ReadInt32Array(pData, nNumberOfPolygons, ref offset);

        System.Drawing.Point[] polyPoints = ReadPointArray(pData, nNumberOfPoints, ref offset, bShortPoints);

        int index = 0;


        // The path takes the fill mode current at this moment, so SetPolyFillMode must come before
        // the record to affect it.
        path = new System.Drawing.Drawing2D.GraphicsPath(GetDeviceContext().GetFillMode());

        for (int i = 0; i < nNumberOfPolygons; i++)
        {
            int cpts = lpNumberOfPointsInPolygon[i];
            // A per-polygon count that is negative or exceeds the points still unread stops
            // processing; polygons already added are still drawn.
            if (cpts < 0 || cpts > polyPoints.Length - index)
            {
                break;
            }
            points = new System.Drawing.PointF[cpts];
            int n = 0;
            bool bClosed = false;
            for (int src = index, last = index + cpts; src < last; src++)
            {
                System.Drawing.PointF pt = polyPoints[src];
                points[n] = pt;

                // bClosed becomes true as soon as two consecutive points differ, so a polygon of
                // one point or of repeated identical points is skipped.
                if (n > 0)
                {
                    System.Drawing.PointF ptLast = points[n - 1];
                    if (ptLast != pt)
                    {
                        bClosed = true;
                    }
                }
                n++;
            }
            // index advances even for skipped polygons, keeping the next polygon aligned with its
            // own points.
            index += n;

            if (bClosed)
            {
                path.AddPolygon(points);
                path.CloseFigure();
            }
        }

        // With a path open the polygons are merged into it without connecting figures and nothing
        // is rendered yet.
        if (GetDeviceContext().IsPathOpen())
        {
            GetDeviceContext().GetPath().AddPath(path, false);
        }
        else
        {
            // Winding fills render the path directly; alternate fills are rendered through a
            // Region built from the path.
            if (GetDeviceContext().GetBrush() != null && GetDeviceContext().GetFillMode() == System.Drawing.Drawing2D.FillMode.Winding)
            {
                GetCanvas().Render(GetDeviceContext().GetBrush(), path);
            }
            else if (GetDeviceContext().GetBrush() != null && GetDeviceContext().GetFillMode() == System.Drawing.Drawing2D.FillMode.Alternate)
            {
                GetCanvas().Render(GetDeviceContext().GetBrush(), new System.Drawing.Region(path));
            }

            // The outline is stroked only when a pen is selected.
            if (GetDeviceContext().GetPen() != null)
            {
                GetCanvas().Render(new System.Drawing.Pen(GetDeviceContext().GetBrush()), path);
            }
        }

        path.Dispose();
    }
    #endregion // Path

    #region Mapping

    private void SetMapMode(IntPtr pEmr)
    {
        System.Type t1 = typeof(BkModeRecord);
        BkModeRecord mode = (BkModeRecord)ReadStructure(pEmr, t1);

        GdiNative.SetMapMode(GetDeviceContext().GetHDC(), mode.Mode);
    }

    private void SetWindowOrg(IntPtr pEmr)
    {
        System.Type t1 = typeof(WindowRecord);
        WindowRecord window = (WindowRecord)ReadStructure(pEmr, t1);

        // The origin is carried in the record's Extent field, read as Cx and Cy; the previous
        // origin returned by GDI is discarded.
        SizeRecord origin = window.Extent;
        NativePoint previous = new NativePoint();
        GdiNative.SetWindowOrgEx(GetDeviceContext().GetHDC(), origin.Cx, origin.Cy, ref previous);
    }

    private void SetWindowExt(IntPtr pEmr)
    {
        System.Type t1 = typeof(WindowRecord);
        WindowRecord window = (WindowRecord)ReadStructure(pEmr, t1);

        SizeRecord extent = window.Extent;
        SizeRecord previous = new SizeRecord();
        GdiNative.SetWindowExtEx(GetDeviceContext().GetHDC(), extent.Cx, extent.Cy, ref previous);
    }

    private void SetViewportOrg(IntPtr pEmr)
    {
        System.Type t1 = typeof(ViewportRecord);
        ViewportRecord viewport = (ViewportRecord)ReadStructure(pEmr, t1);

        NativePoint origin = viewport.Origin;
        NativePoint previous = new NativePoint();
        GdiNative.SetViewportOrgEx(GetDeviceContext().GetHDC(), origin.X, origin.Y, ref previous);
    }

    private void SetViewportExt(IntPtr pEmr)
    {
        System.Type t1 = typeof(WindowRecord);
        WindowRecord viewport = (WindowRecord)ReadStructure(pEmr, t1);

        SizeRecord extent = viewport.Extent;
        SizeRecord previous = new SizeRecord();
        GdiNative.SetViewportExtEx(GetDeviceContext().GetHDC(), extent.Cx, extent.Cy, ref previous);
    }

    /// <summary>
    /// True only when both dimensions are at most 1: (1, 1) and (0, -3) give true, (0, 5) gives
    /// false.
    /// </summary>
    private bool IsUnitExtent(SizeRecord size)
    {
        if (size.Cx <= 1)
            return (size.Cy <= 1);

        return false;
    }

    private void ScaleViewportExt(IntPtr pEmr)
    {
        System.Type t1 = typeof(ScaleRecord);
        ScaleRecord scale = (ScaleRecord)ReadStructure(pEmr, t1);

        SizeRecord previous = new SizeRecord();
        // GDI sets each new extent to old * Num / Denom; XNum 2 and XDenom 1 doubles the
        // horizontal extent.
        bool success = GdiNative.ScaleViewportExtEx(GetDeviceContext().GetHDC(), scale.XNum, scale.XDenom, scale.YNum, scale.YDenom, ref previous);
        DataSizes.CheckWin32Result(success);
    }

    private void ScaleWindowExt(IntPtr pEmr)
    {
        System.Type t1 = typeof(ScaleRecord);
        ScaleRecord scale = (ScaleRecord)ReadStructure(pEmr, t1);

        SizeRecord previous = new SizeRecord();
        bool success = GdiNative.ScaleWindowExtEx(GetDeviceContext().GetHDC(), scale.XNum, scale.XDenom, scale.YNum, scale.YDenom, ref previous);
        DataSizes.CheckWin32Result(success);
    }

    #endregion // Mapping

    #region Path

    private void BeginPath(IntPtr pEmr)
    {
        // The native path is started first, then the managed path is created with the fill mode
        // current now, and Set(true) marks the path open for LineTo, DrawPath and DrawPolygon.
        bool bBeginSucceeded = GdiNative.BeginPath(GetDeviceContext().GetHDC());
        DataSizes.CheckWin32Result(bBeginSucceeded);

        System.Drawing.Drawing2D.FillMode currentFillMode = GetDeviceContext().GetFillMode();

        GetDeviceContext().Set(new System.Drawing.Drawing2D.GraphicsPath(currentFillMode));
        GetDeviceContext().Set(true);
    }

    private void MoveTo(IntPtr pEmr)
    {
        System.Type t1 = typeof(LineRecord);
        LineRecord move = (LineRecord)ReadStructure(pEmr, t1);

        NativePoint pt = move.Point;

        // Stores the point untransformed; LineTo transforms it when it becomes a line's start.
        GetDeviceContext().Set(NativePoint.ToPointF(pt));
    }

    private void LineTo(IntPtr pEmr)
    {
        System.Type t1 = typeof(LineRecord);
        LineRecord line = (LineRecord)ReadStructure(pEmr, t1);

        NativePoint pt = line.Point;

        System.Drawing.PointF start = GetDeviceContext().GetCurrentPoint();
        System.Drawing.PointF end = new System.Drawing.PointF((float)pt.X, (float)pt.Y);

        // Both ends are mapped to device space and then shifted by half the pen width on each
        // axis; with width 4, a point mapped to (10, 10) becomes (12, 12).
        start = TransformPoint(start);
        start.X += GetDeviceContext().GetPen().Width / 2f;
        start.Y += GetDeviceContext().GetPen().Width / 2f;
        end = TransformPoint(end);
        end.X += GetDeviceContext().GetPen().Width / 2f;
        end.Y += GetDeviceContext().GetPen().Width / 2f;

        // The native call gets the untransformed logical coordinates so the GDI context tracks the
        // same line.
        bool bLineSucceeded = GdiNative.LineTo(GetDeviceContext().GetHDC(), pt.X, pt.Y);
        DataSizes.CheckWin32Result(bLineSucceeded);

        // Inside an open path the segment is only recorded; otherwise it is drawn immediately with
        // the current pen.
        if (GetDeviceContext().IsPathOpen())
        {
            GetDeviceContext().GetPath().AddLine(start, end);
        }
        else if (GetDeviceContext().GetPen() != null)
        {
            System.Drawing.PointF[] pointArray = { start, end };
            GetCanvas().Render(GetDeviceContext().GetPen(), pointArray);
        }
    }

    private void EndPath(IntPtr pEmr)
    {
        bool bEndSucceeded = GdiNative.EndPath(GetDeviceContext().GetHDC());
        DataSizes.CheckWin32Result(bEndSucceeded);

        // Only the open flag is cleared; the managed path stays in the device context so
        // SelectClipPath can still use it.
        GetDeviceContext().Set(false);
    }

    private void AbortPath(IntPtr pEmr)
    {
        bool bAbortSucceeded = GdiNative.AbortPath(GetDeviceContext().GetHDC());
        DataSizes.CheckWin32Result(bAbortSucceeded);

        System.Drawing.Drawing2D.GraphicsPath path = GetDeviceContext().GetPath();

        if (path != null)
        {
            // AbortPath, unlike EndPath, discards the managed path as well as closing it.
            GetDeviceContext().Set((System.Drawing.Drawing2D.GraphicsPath)null);
        }

        GetDeviceContext().Set(false);
    }

    private void SelectClipPath(IntPtr pEmr)
    {
        System.Type t1 = typeof(BkModeRecord);
        // The record's Mode field holds the region combine mode and is passed unchanged to GDI.
        BkModeRecord path = (BkModeRecord)ReadStructure(pEmr, t1);

        // Select the path as the current clipping region
        bool success = GdiNative.SelectClipPath(GetDeviceContext().GetHDC(), path.Mode);
        DataSizes.CheckWin32Result(success);

        System.Drawing.Drawing2D.GraphicsPath path1 = GetDeviceContext().GetPath();
        // Without a managed path only the native clip changes.
        if (path1 == null)
        {
            return;
        }

        COMBINE_RGN rgnMode = (COMBINE_RGN)path.Mode;

        int num2;
        switch (rgnMode)
        {
            // RGN_COPY maps to CombineMode.Replace (0); other modes cast directly by GDI
            // numbering, so RGN_AND 1 becomes Intersect, RGN_OR 2 Union, RGN_XOR 3 Xor and
            // RGN_DIFF 4 Exclude.
            case COMBINE_RGN.RGN_COPY:
                {
                    num2 = 0;
                    break;
                }

            default:
                {
                    num2 = (int)rgnMode;
                    break;
                }

        }

        System.Drawing.Drawing2D.CombineMode eMode = (System.Drawing.Drawing2D.CombineMode)num2;
        GetCanvas().Render(path1, eMode);
    }

    #endregion // Path-related state

    #region Polygon

    private void DrawPolygon(IntPtr pEmr)
    {
        PolygonRecord polygon = new PolygonRecord();

        PolygonRecord target = (PolygonRecord)ReadStructureFields(pEmr, polygon);

        System.Drawing.PointF[] points = ToPointFArrayFromNativeInt(target.Points);

        // Any exception while building or rendering the polygon is swallowed, so one bad record
        // does not stop the rest of the metafile.
        try
        {
            // In an open path the polygon is only appended and returns before any rendering or
            // bounds tracking.
            if (GetDeviceContext().IsPathOpen())
            {
                GetDeviceContext().GetPath().AddPolygon(points);
                return;
            }

            System.Drawing.Drawing2D.GraphicsPath newPath = new System.Drawing.Drawing2D.GraphicsPath(GetDeviceContext().GetFillMode());
            newPath.AddPolygon(points);

            // The vertical extent is recorded only when a brush fill actually happens.
            if (GetDeviceContext().GetBrush() != null)
            {
                GetCanvas().Render(GetDeviceContext().GetBrush(), newPath);
                IncludeBounds(points);
            }

            if (GetDeviceContext().GetPen() != null)
            {
                System.Drawing.Color penColor = GetDeviceContext().GetPen().Color;
                // A zero-alpha pen, such as the transparent one CreatePen makes for a null style,
                // is not stroked.
                if (penColor.A != 0)
                {
                    GetCanvas().Render(GetDeviceContext().GetPen(), newPath);
                }
            }

            newPath.Dispose();
        }
        catch
        {
        }
    }

    private void IncludeBounds(System.Drawing.PointF[] pntsA)
    {
        float num;
        float num2;

        // Fewer than two points leave the brush cache's interval unchanged.
        if ((pntsA == null) || (pntsA.Length < 2))
        {
            return;
        }

        int i = 1;
        num = pntsA[0].Y;
        num2 = pntsA[0].Y;

        do
        {
            if (pntsA[i].Y < num)
            {
                num = pntsA[i].Y;
            }

            if (pntsA[i].Y > num2)
            {
                num2 = pntsA[i].Y;
            }
            i++;
        }
        while (i < pntsA.Length);

        // The span is inclusive of both ends: Y values 5, 20 and 12 give start 5 and length 20 - 5
        // + 1 = 16.
        Interval target = new Interval(num, num2 - num + 1f);
        GetBrushCache().SetInterval(target);
    }

    private void SetIcmMode(IntPtr pEmr)
    {
        System.Type t1 = typeof(BkModeRecord);
        BkModeRecord mode = (BkModeRecord)ReadStructure(pEmr, t1);

        // The record's Mode is forwarded unchanged to the native device context; no managed state
        // changes.
        GdiNative.SetICMMode(this.GetDeviceContext().GetHDC(), mode.Mode);
    }

    #endregion // Polygon
}
