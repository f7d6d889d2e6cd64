/*
 * Plays back EMF records against two targets together: the metafile HDC, through GdiNative calls
 * that keep GDI's own mapping, path and clip state in step, and the managed draw wrapper, through
 * GDI+ brushes, pens and GraphicsPath objects. Brushes and other objects built from records go
 * into the buffer's object table under the record's handle index, and later records select or
 * delete them by that index. Between BeginPath and EndPath the buffer's path-open flag is set, so
 * line and polygon records append to the current GraphicsPath instead of drawing, and
 * SelectClipPath later merges that path into the clip. The fill mode set by SetPolyFillMode is
 * used for each new GraphicsPath built here.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Native;

internal partial class EmfRecordPlayer : EmfRecordBase
{
    /// <summary>
    /// The first four bytes of the record data hold the object-table index; the object found there
    /// becomes the buffer's current selection.
    /// </summary>
    private void _SelectObject(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException(nameof(data));

        int index = BitConverter.ToInt32(data, 0);
        object o = GetGraphicsBuffer().GetObjectTable().GetGDIObject(index);
        GetGraphicsBuffer().SelectObject(o);

        // When a font is selected, its Font is kept in ownedResource as well as in the buffer's
        // selection.
        if (o is FontHandle)
            ownedResource = (o as FontHandle).GetFont();
    }

    /// <summary>
    /// Removes the object from the table first, so the index is free for reuse, then passes the
    /// removed object to the buffer's DeleteObject.
    /// </summary>
    private void _DeleteObject(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException(nameof(data));

        int index = BitConverter.ToInt32(data, 0);
        object o = GetGraphicsBuffer().GetObjectTable().RemoveGDIObject(index);
        GetGraphicsBuffer().DeleteObject(o);
    }

    private void _CreateHatchBrush(IntPtr lParam)
    {
        Brush b = null;

        // The color is a Win32 COLORREF, so ColorTranslator.FromWin32 reads it as 0x00BBGGRR.
        BrushRecord lgs = (BrushRecord)ReadStructure(lParam, typeof(BrushRecord));
        Color c = ColorTranslator.FromWin32((Int32)lgs.logBrush.lbColor);

        BS_BRUSH_STYLE lgbs = (BS_BRUSH_STYLE)lgs.logBrush.lbStyle;
        switch (lgbs)
        {
            case BS_BRUSH_STYLE.BS_SOLID:
                b = new SolidBrush(c);
                break;
            // A null brush becomes a solid brush of Color.Empty, which has zero alpha and so fills
            // nothing visible.
            case BS_BRUSH_STYLE.BS_NULL:
                b = new SolidBrush(Color.Empty);
                break;
            case BS_BRUSH_STYLE.BS_HATCHED:
                // The GDI hatch index is cast straight to HatchStyle, so this relies on the two
                // numberings matching; the hatch background is the metafile HDC's current
                // background color.
                HatchStyle hatch = (HatchStyle)lgs.logBrush.lbHatch;
                Int32 colorref = GdiNative.GetBkColor(GetGraphicsBuffer().getMetafileHDC());
                Color backColor = ColorTranslator.FromWin32(colorref);
                b = new HatchBrush(hatch, c, backColor);
                break;
            // Any other brush style leaves b null, so nothing is stored at ihBrush and that slot
            // keeps whatever it held before.
            default:
                break;
        }
        // Add it to the object table
        if (b != null)
            GetGraphicsBuffer().GetObjectTable().SetGDIObject(b, lgs.ihBrush);
    }

    private void _SetPolyFillMode(IntPtr lParam)
    {
        ModeRecord lgr = (ModeRecord)ReadStructure(lParam, typeof(ModeRecord));

        // GDI numbers fill modes from 1 and FillMode from 0, so ALTERNATE (1) becomes
        // FillMode.Alternate (0) and WINDING (2) becomes FillMode.Winding (1).
        FillMode fillMode = (FillMode)(lgr.iMode - 1);

        // Select the fill mode
        GetGraphicsBuffer().SetCurrentRegionMode(fillMode);
    }

    /// <summary>
    /// Record layout after the bounds: polygon count, total point count, one point count per
    /// polygon, then all points back to back; compact is passed on to ReadPoints to pick the point
    /// encoding.
    /// </summary>
    private void _PolyPolygon(byte[] data, bool compact)
    {
        if (data == null)
            throw new ArgumentNullException(nameof(data));

        int offset = 0;
        int intSize = EmfRecordBase.Int32Size;
        SkipBounds(data, ref offset);
        int polygonCount = BitConverter.ToInt32(data, offset);
        offset += intSize;
        int pointCount = BitConverter.ToInt32(data, offset);
        offset += intSize;
        int[] polygonPointCounts = ReadInt32Array(data, polygonCount, ref offset);
        Point[] points = ReadPoints(data, pointCount, ref offset, compact);

        // start walks through the shared point array; with counts {3, 4} and seven points, the
        // first polygon takes points 0 to 2 and the second takes points 3 to 6.
        int start = 0;
        GraphicsPath path = new GraphicsPath(GetGraphicsBuffer().GetCurrentRegionMode());
        for (int i = 0; i < polygonCount; i++)
        {
            int count = polygonPointCounts[i];
            // A negative count, or one larger than the points left, stops the loop, so this
            // polygon and all later ones are dropped while the ones before it are kept.
            if (count < 0 || count > points.Length - start)
                break;
            PointF[] polygon = new PointF[count];
            int n = 0;
            // Only set once two neighbouring points differ, so polygons with zero or one point, or
            // with all points equal, are not added to the path.
            bool hasDistinctPoints = false;
            int end = start + count;
            for (int p = start; p < end; p++, n++)
            {
                PointF current = points[p];
                polygon[n] = current;
                if (n > 0 && polygon[n - 1] != current)
                    hasDistinctPoints = true;
            }
            start += n;

            // Polygons collapsed to a single point are skipped
            if (hasDistinctPoints)
            {
                path.AddPolygon(polygon);
                path.CloseFigure();
            }
        }

        // While a path is open the polygons only join the current path and nothing is drawn now.
        if (GetGraphicsBuffer().IsPathOpen())
        {
            GetGraphicsBuffer().getCurrentGraphicsPath().AddPath(path, false);
        }
        else
        {
            Brush brush = GetGraphicsBuffer().GetCurrentBrush();
            FillMode mode = GetGraphicsBuffer().GetCurrentRegionMode();
            // Winding mode fills the path directly, while Alternate mode fills a Region built from
            // the path.
            if (brush != null && mode == FillMode.Winding)
                GetDrawWrapper().FillPath(brush, path);
            else if (brush != null && mode == FillMode.Alternate)
                GetDrawWrapper().FillRegion(brush, new Region(path));

            if (GetGraphicsBuffer().GetCurrentPen() != null)
                GetDrawWrapper().DrawPath(new Pen(brush), path);
        }
        path.Dispose();
    }

    /// <summary>
    /// The mapping mode and the window and viewport origin and extent handlers below are only
    /// applied to the metafile HDC; the previous values GDI returns are discarded.
    /// </summary>
    private void _SetMapMode(IntPtr lParam)
    {
        ModeRecord lgm = (ModeRecord)ReadStructure(lParam, typeof(ModeRecord));
        GdiNative.SetMapMode(GetGraphicsBuffer().getMetafileHDC(), lgm.iMode);
    }

    private void _SetWindowOrgEx(IntPtr lParam)
    {
        // The window origin is read through ExtentRecord, so its cx and cy fields carry the x and
        // y of the origin.
        ExtentRecord lgptWindowOrg = (ExtentRecord)ReadStructure(lParam, typeof(ExtentRecord));
        SizeRecord windowOrg = lgptWindowOrg.extent;
        NativePoint oldWindowOrg = new NativePoint();
        GdiNative.SetWindowOrgEx(GetGraphicsBuffer().getMetafileHDC(), windowOrg.cx, windowOrg.cy, ref oldWindowOrg);
    }

    private void _SetWindowExtEx(IntPtr lParam)
    {
        ExtentRecord lgrWindowExt = (ExtentRecord)ReadStructure(lParam, typeof(ExtentRecord));
        SizeRecord lgsizeWindowExt = lgrWindowExt.extent;
        SizeRecord oldWindowExt = new SizeRecord();
        GdiNative.SetWindowExtEx(GetGraphicsBuffer().getMetafileHDC(), lgsizeWindowExt.cx, lgsizeWindowExt.cy, ref oldWindowExt);
    }

    private void _SetViewportOrgEx(IntPtr lParam)
    {
        ViewportOriginRecord lgrViewportOrgEx = (ViewportOriginRecord)ReadStructure(lParam, typeof(ViewportOriginRecord));
        NativePoint lgptViewportOrgEx = lgrViewportOrgEx.origin;
        NativePoint oldViewportOrgEx = new NativePoint();
        GdiNative.SetViewportOrgEx(GetGraphicsBuffer().getMetafileHDC(), lgptViewportOrgEx.x, lgptViewportOrgEx.y, ref oldViewportOrgEx);
    }

    private void _SetViewportExtEx(IntPtr lParam)
    {
        ExtentRecord lgrViewportExt = (ExtentRecord)ReadStructure(lParam, typeof(ExtentRecord));
        SizeRecord lgsizeViewportExt = lgrViewportExt.extent;
        SizeRecord oldViewportExt = new SizeRecord();
        GdiNative.SetViewportExtEx(GetGraphicsBuffer().getMetafileHDC(), lgsizeViewportExt.cx, lgsizeViewportExt.cy, ref oldViewportExt);
    }

    bool isSizeNegative(SizeRecord lgs)
    {
        return ((lgs.cx <= 1) && (lgs.cy <= 1));
    }

    private void _ScaleViewportExtEx(IntPtr lParam)
    {
        // The viewport extent is scaled on the HDC by xNum/xDenom and yNum/yDenom; VERIFY receives
        // the result of the GDI call.
        ScaleRecord lgrScaleViewportExtEx = (ScaleRecord)ReadStructure(lParam, typeof(ScaleRecord));
        SizeRecord size = new SizeRecord();
        bool ok = GdiNative.ScaleViewportExtEx(GetGraphicsBuffer().getMetafileHDC(), lgrScaleViewportExtEx.xNum, lgrScaleViewportExtEx.xDenom, lgrScaleViewportExtEx.yNum, lgrScaleViewportExtEx.yDenom, ref size);
        VERIFY(ok);
    }

    private void _ScaleWindowExtEx(IntPtr lParam)
    {
        ScaleRecord lgrScaleViewportExtEx = (ScaleRecord)ReadStructure(lParam, typeof(ScaleRecord));

        SizeRecord s = new SizeRecord();
        bool ok = GdiNative.ScaleWindowExtEx(GetGraphicsBuffer().getMetafileHDC(), lgrScaleViewportExtEx.xNum, lgrScaleViewportExtEx.xDenom, lgrScaleViewportExtEx.yNum, lgrScaleViewportExtEx.yDenom, ref s);
        VERIFY(ok);
    }

    private void _BeginPath(IntPtr lParam)
    {
        // Opens a GDI path on the HDC and a fresh GraphicsPath in the current fill mode; the
        // path-open flag sends later line and polygon records into that path.
        bool ok = GdiNative.BeginPath(GetGraphicsBuffer().getMetafileHDC());
        VERIFY(ok);

        FillMode fm = GetGraphicsBuffer().GetCurrentRegionMode();
        GetGraphicsBuffer().SetCurrentPath(new GraphicsPath(fm));

        GetGraphicsBuffer().SetPathOpen(true);
    }

    private void _MoveTo(IntPtr lParam)
    {
        LineToRecord lgr = (LineToRecord)ReadStructure(lParam, typeof(LineToRecord));
        NativePoint lgp = lgr.point;

        // The point is stored in logical units; _LineTo converts it to device units when it uses
        // it.
        GetGraphicsBuffer().SetLastMoveToPoint(NativePoint.ToPointF(lgp));
    }

    private void _LineTo(IntPtr lParam)
    {
        LineToRecord lgr = (LineToRecord)ReadStructure(lParam, typeof(LineToRecord));
        NativePoint lgp = lgr.point;

        PointF ptFrom = default(PointF);
        PointF ptTo = default(PointF);

        // The start point is the one stored by the last MoveTo, because this method never updates
        // it, so several LineTo records in a row all start from that point.
        ptFrom = GetGraphicsBuffer().GetLastMoveToPoint();
        ptTo.X = lgp.x;
        ptTo.Y = lgp.y;

        // Transform to Device Coordinates
        ptFrom = LogicalToDevicePoint(ptFrom);
        ptTo = LogicalToDevicePoint(ptTo);

        // Half the pen width is added to both axes of both ends; a pen 4 wide moves a line from
        // (10, 10) to (12, 12).
        float penWidth = GetGraphicsBuffer().GetCurrentPen().Width / 2.0f;

        ptFrom.X += (penWidth);
        ptFrom.Y += (penWidth);
        ptTo.X += (penWidth);
        ptTo.Y += (penWidth);

        // GDI LineTo gets the logical coordinates so the HDC's own current position and path
        // follow the record.
        Boolean ok = GdiNative.LineTo(GetGraphicsBuffer().getMetafileHDC(), lgp.x, lgp.y);
        VERIFY(ok);

        if (GetGraphicsBuffer().IsPathOpen())
        {
            GetGraphicsBuffer().getCurrentGraphicsPath().AddLine(ptFrom, ptTo);
            return;
        }

        Pen p = GetGraphicsBuffer().GetCurrentPen();
        if (p != null)
        {
            PointF[] lineMember = new PointF[] { ptFrom, ptTo };
            GetDrawWrapper().DrawLines(p, lineMember);
        }
    }

    private void _EndPath(IntPtr lParam)
    {
        bool ok;
        ok = GdiNative.EndPath(GetGraphicsBuffer().getMetafileHDC());
        VERIFY(ok);

        // Only the flag is cleared; the GraphicsPath stays in the buffer so a following
        // SelectClipPath can use it.
        GetGraphicsBuffer().SetPathOpen(false);
    }

    private void _AbortPath(IntPtr lParam)
    {
        bool ok;
        ok = GdiNative.AbortPath(GetGraphicsBuffer().getMetafileHDC());
        VERIFY(ok);

        // Unlike EndPath, abort drops the collected path, so a later SelectClipPath finds no path
        // and returns early.
        if (GetGraphicsBuffer().getCurrentGraphicsPath() != null)
        {
            GetGraphicsBuffer().SetCurrentPath(null);
        }
        GetGraphicsBuffer().SetPathOpen(false);
    }

    private void _SelectClipPath(IntPtr lParam)
    {
        ModeRecord lgrSelectClipPath = (ModeRecord)ReadStructure(lParam, typeof(ModeRecord));
        Boolean ok = GdiNative.SelectClipPath(GetGraphicsBuffer().getMetafileHDC(), lgrSelectClipPath.iMode);
        VERIFY(ok);
        GraphicsPath path = GetGraphicsBuffer().getCurrentGraphicsPath();
        if (path == null)
            return;

        // GDI region modes map onto CombineMode by name (AND to Intersect, DIFF to Exclude, COPY
        // to Replace); any other value is cast directly.
        COMBINE_RGN iMode;
        switch (iMode = (COMBINE_RGN)(lgrSelectClipPath.iMode))
        {
            case COMBINE_RGN.RGN_AND:
                GetDrawWrapper().Combine(path, CombineMode.Intersect);
                break;
            case COMBINE_RGN.RGN_OR:
                GetDrawWrapper().Combine(path, CombineMode.Union);
                break;
            case COMBINE_RGN.RGN_XOR:
                GetDrawWrapper().Combine(path, CombineMode.Xor);
                break;
            case COMBINE_RGN.RGN_DIFF:
                GetDrawWrapper().Combine(path, CombineMode.Exclude);
                break;
            case COMBINE_RGN.RGN_COPY:
                GetDrawWrapper().Combine(path, CombineMode.Replace);
                break;
            default:
                GetDrawWrapper().Combine(path, (CombineMode)iMode);
                break;
        }
    }

    private void _Polygon(IntPtr lParam)
    {
        PolyCurveRecord lgr = (PolyCurveRecord)ReadStructure(lParam, typeof(PolyCurveRecord));
        PointF[] points = ToPointFArray(lgr.points);

        // Any exception while adding or drawing the polygon is caught and ignored, so the record
        // leaves no visible result.
        try
        {
            if (GetGraphicsBuffer().IsPathOpen())
            {
                GetGraphicsBuffer().getCurrentGraphicsPath().AddPolygon(points);
                return;
            }

            GraphicsPath path = new GraphicsPath(GetGraphicsBuffer().GetCurrentRegionMode());
            path.AddPolygon(points);

            // A filled polygon also reports its vertical span to the handle table through
            // UpdateVerticalExtent.
            if (GetGraphicsBuffer().GetCurrentBrush() != null)
            {
                GetDrawWrapper().FillPath(GetGraphicsBuffer().GetCurrentBrush(), path);
                UpdateVerticalExtent(points);
            }

            Pen pen = GetGraphicsBuffer().GetCurrentPen();
            // A pen with zero alpha, such as the transparent pen _CreatePenIndirect makes for
            // PS_NULL, draws no outline.
            if (pen != null && pen.Color.A != 0)
                GetDrawWrapper().DrawPath(pen, path);

            path.Dispose();
        }
        catch
        {
        }
    }

    /// <summary>
    /// Records the polygon's top and its height counted inclusively; fewer than two points record
    /// nothing.
    /// </summary>
    private void UpdateVerticalExtent(PointF[] points)
    {
        if (points == null || points.Length < 2)
            return;

        float top = points[0].Y;
        float bottom = points[0].Y;
        // With Y values 10, 40, 5 this gives top 5 and bottom 40, so the range is (5, 36).
        for (int i = 1; i < points.Length; i++)
        {
            if (points[i].Y > bottom)
                bottom = points[i].Y;
            else if (points[i].Y < top)
                top = points[i].Y;
        }

        PointRecord range = new PointRecord(top, bottom - top + 1f);
        GetHandleTable().AddVerticalRange(range);
    }

    private void _SetICMMode(IntPtr lParam)
    {
        ModeRecord icmMode = (ModeRecord)ReadStructure(lParam, typeof(ModeRecord));
        GdiNative.SetICMMode(GetGraphicsBuffer().getMetafileHDC(), icmMode.iMode);
    }
}
