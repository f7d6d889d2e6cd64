/*
 * Replays metafile records against a managed drawing surface and a native device context kept in
 * step. Create records build GDI+ pens and brushes from logical pen and brush data and store them
 * in the device context's object table by record index. Select and delete records look objects up
 * by that index. Mapping-mode, window and viewport records are forwarded to the native HDC. Path
 * and drawing records either add geometry to the open path (between begin- and end-path records)
 * or draw at once with the currently selected pen and brush.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Native;
using LanvoDex.Actions;

internal partial class MetafilePlayer : ByteSizes
{
    private void PlayCreatePen(IntPtr record)
    {
        LogPenRecord logpen = new LogPenRecord();
        logpen = (LogPenRecord)ReadStructure(record, (ValueType)logpen);
        // The style word packs four fields, each pulled out with its own mask: pen type (0xF0000),
        // join (0xF000), end cap (0xF00) and dash (0xF).
        PS_PEN_TYPE penType = (PS_PEN_TYPE)(logpen.Style & 0xF0000);
        float width = logpen.Width;
        Pen pen;
        PS_PEN_JOIN_STYLE joinStyle;
        // Only geometric pens have their width converted to device units; cosmetic pens keep the
        // record's width as is.
        if (penType == PS_PEN_TYPE.PS_GEOMETRIC)
        {
            width = LogicalToDeviceWidth(width);
        }
        Color colorpen = ColorTranslator.FromWin32(logpen.Color);
        pen = new Pen(colorpen, width);
        PS_PEN_CAP_STYLE endCapStyle;
        bool getResult;
        float miterLimit;
        // The miter limit comes from the live native context, not from the record, and is applied
        // further down only if this call succeeded.
        getResult = GdiNative.GetMiterLimit(DeviceContext().Hdc(), out miterLimit);
        PS_PEN_STYLE dashStyle = (PS_PEN_STYLE)(logpen.Style & 0xF);
        joinStyle = (PS_PEN_JOIN_STYLE)(logpen.Style & 0xF000);

        if (joinStyle == PS_PEN_JOIN_STYLE.PS_JOIN_ROUND)
        {
            pen.LineJoin = LineJoin.Round;
        }
        if (joinStyle == PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL)
        {
            pen.LineJoin = LineJoin.Bevel;
        }
        if (joinStyle == PS_PEN_JOIN_STYLE.PS_JOIN_MITER)
        {
            pen.LineJoin = LineJoin.Miter;
        }
        endCapStyle = (PS_PEN_CAP_STYLE)(logpen.Style & 0xF00);
        if (endCapStyle == PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT)
        {
            pen.EndCap = LineCap.Flat;
        }
        if (endCapStyle == PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND)
        {
            pen.EndCap = LineCap.Round;
        }
        if (endCapStyle == PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE)
        {
            pen.EndCap = LineCap.Square;
        }
        // GDI dash values 0 to 4 (solid, dash, dot, dash-dot, dash-dot-dot) match DashStyle's
        // numbering, so a direct cast works. Value 5, the null pen, is kept as a pen with
        // transparent colour. Higher values keep the Pen's default Solid style.
        if ((int)dashStyle < 5)
        {
            pen.DashStyle = (DashStyle)dashStyle;
        }
        else if ((int)dashStyle == 5)
        {
            pen.Color = Color.Transparent;
        }
        if (getResult == true)
        {
            pen.MiterLimit = miterLimit;
        }
        int penIndex = logpen.Index;
        // The pen is stored under the record's own index, so later select and delete records can
        // name it by that number.
        DeviceContext().ObjectTable().AddObject(pen, penIndex);
    }

    private void PlaySelectObject(byte[] data)
    {
        if (data != null)
        {
            // The first four bytes of the record data hold the object-table index.
            int index = BitConverter.ToInt32(data, 0);
            object activeObj = DeviceContext().ObjectTable().GetObject(index);
            DeviceContext().SelectCurrent(activeObj);
            // A selected font is also cached in currentFont, so text records can use it without
            // going back to the table.
            if (activeObj is FontHolder)
            {
                currentFont = (activeObj as FontHolder).Font();
            }
        }
        else
        {
            throw new ArgumentNullException(
                PdfNamedAction.b("", 15));
        }
    }

    private void PlayDeleteObject(byte[] data)
    {
        if (data != null)
        {
            int index = BitConverter.ToInt32(data, 0);
            // The object is removed from the table and then deselected, so the device context
            // stops drawing with it.
            object activeObj = DeviceContext().ObjectTable().RemoveObject(index);
            DeviceContext().DeselectObject(activeObj);
        }
        else
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }
    }

    private void PlayCreateBrushIndirect(IntPtr record)
    {
        LogBrushRecord logBrush32 = new LogBrushRecord();
        logBrush32 = (LogBrushRecord)ReadStructure(record, typeof(LogBrushRecord));
        Brush brush = null;
        Color colorbrush = ColorTranslator.FromWin32(logBrush32.LogBrush.Color);
        BS_BRUSH_STYLE style = logBrush32.LogBrush.Style;
        // Only solid, null and hatched styles produce a brush. Any other style leaves brush null,
        // and nothing is stored under that index.
        switch (style)
        {
            case BS_BRUSH_STYLE.BS_SOLID:
                brush = new SolidBrush(colorbrush);
                break;
            case BS_BRUSH_STYLE.BS_NULL:
                // Color.Empty has alpha 0, which PlayPolygon reads as "do not fill".
                brush = new SolidBrush(Color.Empty);
                break;
            case BS_BRUSH_STYLE.BS_HATCHED:
                // GDI hatch values 0 to 5 (horizontal, vertical, forward diagonal, backward
                // diagonal, cross, diagonal cross) have the same numbers in HatchStyle. The gaps
                // between hatch lines take the native context's current background colour.
                HatchStyle hatch = (HatchStyle)(int)logBrush32.LogBrush.Hatch;
                int bkColorWin32 = GdiNative.GetBkColor(DeviceContext().Hdc());
                Color bkColor = ColorTranslator.FromWin32(bkColorWin32);
                brush = new HatchBrush(hatch, colorbrush, bkColor);
                break;
        }
        if (brush != null)
        {
            int index = logBrush32.Index;
            DeviceContext().ObjectTable().AddObject(brush, index);
        }
    }

    private void PlaySetPolyFillMode(IntPtr record)
    {
        IntValueRecord polyfillmode = new IntValueRecord();
        polyfillmode = (IntValueRecord)ReadStructure(record, typeof(IntValueRecord));
        int intMode = polyfillmode.Value;
        // GDI numbers ALTERNATE as 1 and WINDING as 2, while FillMode uses 0 and 1. Subtracting
        // one maps 1 to Alternate and 2 to Winding.
        DeviceContext().SetFillMode((FillMode)(intMode - 1));
    }

    private void PlayPolyPolygon(byte[] data, bool shortPoints)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }

        int offset = 0;
        int lenOfInt = ByteSizes.IntSize;
        // The record layout is: bounds, polygon count, total point count, one count per polygon,
        // then all points in one run.
        ReadBounds(data, ref offset);
        int polygonCount = BitConverter.ToInt32(data, offset);
        offset += lenOfInt;
        int pointCount = BitConverter.ToInt32(data, offset);
        offset += lenOfInt;
        // Short points are two 16-bit values (4 bytes); long points are two 32-bit values (8
        // bytes).
        long pointSize = shortPoints ? lenOfInt : lenOfInt * 2;
        // The sizes are multiplied in long so large counts cannot overflow. For example, 2
        // polygons and 6 long points need 2*4 + 6*8 = 56 bytes after offset; if fewer bytes
        // remain, the record is skipped.
        if (polygonCount < 0 || pointCount < 0 ||
            (long)polygonCount * lenOfInt + (long)pointCount * pointSize > (long)(data.Length - offset))
        {
            return;
        }
        int[] polyCounts = ReadInt32Array(data, polygonCount, ref offset);
        Point[] polyPts = ReadPointArray(data, pointCount, ref offset, shortPoints);
        int totalPtsIndics = 0;
        GraphicsPath path = new GraphicsPath(DeviceContext().FillMode());
        // Each polygon takes the next ptsCount points from the shared array. For counts {3, 4},
        // polygon 0 takes points 0 to 2 and polygon 1 takes points 3 to 6. A count that runs past
        // the remaining points stops the loop.
        for (int j = 0; j < polygonCount; j++)
        {
            int ptsCount = polyCounts[j];
            if (ptsCount < 0 || ptsCount > pointCount - totalPtsIndics)
            {
                break;
            }
            PointF[] pts = new PointF[ptsCount];
            int i = 0;
            bool ptLine = false;
            int idx = totalPtsIndics;
            int maxIndx = totalPtsIndics + ptsCount;
            while (idx < maxIndx)
            {
                PointF curPts = polyPts[idx];
                pts[i] = curPts;
                if (i > 0)
                {
                    PointF orgPt = pts[i - 1];
                    if (curPts != orgPt)
                    {
                        ptLine = true;
                    }
                }
                i += 1;
                idx += 1;
            }
            totalPtsIndics += i;

            // A polygon is added only if some point differs from the one before it; a polygon made
            // of one repeated point is skipped.
            if (ptLine == true)
            {
                path.AddPolygon(pts);
                path.CloseFigure();
            }
        }

        // Inside a begin/end path pair, the geometry is appended to the open path instead of being
        // drawn.
        if (DeviceContext().InPath())
        {
            DeviceContext().Path().AddPath(path, false);
        }
        else
        {
            // Winding mode fills the path directly. Alternate mode fills through a Region built
            // from the path.
            if (DeviceContext().Brush() != null && DeviceContext().FillMode() == FillMode.Winding)
            {
                Renderer().FillPath(DeviceContext().Brush(), path);
            }
            else if (DeviceContext().Brush() != null && DeviceContext().FillMode() == FillMode.Alternate)
            {
                Renderer().FillRegion(DeviceContext().Brush(), new Region(path));
            }
            if (DeviceContext().Pen() != null)
            {
                Renderer().DrawPath(new Pen(DeviceContext().Brush()), path);
            }
        }
        // Disposing here is possible because AddPath and the renderer calls have already consumed
        // the path.
        path.Dispose();
    }

    private void PlaySetMapMode(IntPtr record)
    {
        IntValueRecord mapMode = new IntValueRecord();
        mapMode = (IntValueRecord)ReadStructure(record, typeof(IntValueRecord));
        // Mapping state lives on the native HDC, so later native calls on that context see the new
        // mode.
        GdiNative.SetMapMode(DeviceContext().Hdc(), mapMode.Value);
    }

    private void PlaySetWindowOrgEx(IntPtr record)
    {
        ExtentRecord windowOrg = new ExtentRecord();
        windowOrg = (ExtentRecord)ReadStructure(record, typeof(ExtentRecord));
        SizeRecord point = windowOrg.Extent;
        NativePoint prevOrg = default(NativePoint);
        // The record's extent pair gives the origin's x and y. The previous origin returned by the
        // call is discarded.
        GdiNative.SetWindowOrgEx(DeviceContext().Hdc(), point.Cx, point.Cy, ref prevOrg);
    }

    private void PlaySetWindowExtEx(IntPtr record)
    {
        ExtentRecord windowExt = new ExtentRecord();
        windowExt = (ExtentRecord)ReadStructure(record, typeof(ExtentRecord));
        SizeRecord point = windowExt.Extent;
        SizeRecord prevWindowExt = default(SizeRecord);
        // The previous extent written back by the native call is not used.
        GdiNative.SetWindowExtEx(DeviceContext().Hdc(), point.Cx, point.Cy, ref prevWindowExt);
    }

    private void PlaySetViewportOrgEx(IntPtr record)
    {
        Wrapper viewportOrg = new Wrapper();
        viewportOrg = (Wrapper)ReadStructure(record, typeof(Wrapper));
        NativePoint point = viewportOrg.Inner;
        NativePoint prevViewportOrg = default(NativePoint);
        // The previous viewport origin is discarded.
        GdiNative.SetViewportOrgEx(DeviceContext().Hdc(), point.X, point.Y, ref prevViewportOrg);
    }

    private void PlaySetViewportExtEx(IntPtr record)
    {
        ExtentRecord viewportExt = new ExtentRecord();
        viewportExt = (ExtentRecord)ReadStructure(record, typeof(ExtentRecord));
        SizeRecord point = viewportExt.Extent;
        SizeRecord prevViewportExt = default(SizeRecord);
        GdiNative.SetViewportExtEx(DeviceContext().Hdc(), point.Cx, point.Cy, ref prevViewportExt);
    }

    private bool IsUnitSize(SizeRecord size)
    {
        // Returns true when neither dimension exceeds 1, e.g. (1, 1) or (0, -3).
        return size.Cx <= 1 && size.Cy <= 1;
    }

    private void PlayScaleViewportExtEx(IntPtr record)
    {
        ScaleRecord scaleViewport = new ScaleRecord();
        scaleViewport = (ScaleRecord)ReadStructure(record, typeof(ScaleRecord));
        SizeRecord point = default(SizeRecord);
        // Verify receives the native call's boolean result. The scaled extent written into point
        // is not used.
        ByteSizes.Verify(GdiNative.ScaleViewportExtEx(DeviceContext().Hdc(), scaleViewport.XNum, scaleViewport.XDenom, scaleViewport.YNum, scaleViewport.YDenom, ref point));
    }

    private void PlayScaleWindowExtEx(IntPtr record)
    {
        ScaleRecord scaleWindow = new ScaleRecord();
        scaleWindow = (ScaleRecord)ReadStructure(record, typeof(ScaleRecord));
        SizeRecord point = default(SizeRecord);
        ByteSizes.Verify(GdiNative.ScaleWindowExtEx(DeviceContext().Hdc(), scaleWindow.XNum, scaleWindow.XDenom, scaleWindow.YNum, scaleWindow.YDenom, ref point));
    }

    private void PlayBeginPath(IntPtr record)
    {
        // A native path and a fresh managed path start together, and the managed path takes the
        // current fill mode. Setting InPath sends later line and polygon records into this path.
        ByteSizes.Verify(GdiNative.BeginPath(DeviceContext().Hdc()));
        FillMode fill = DeviceContext().FillMode();
        DeviceContext().SetPath(new GraphicsPath(fill));
        DeviceContext().SetInPath(true);
    }

    private void PlayMoveToEx(IntPtr record)
    {
        LineRecord move = new LineRecord();
        move = (LineRecord)ReadStructure(record, typeof(LineRecord));
        NativePoint point = move.Point;
        // The point is stored in logical units; PlayLineTo converts it to device units when it
        // draws.
        DeviceContext().SetCurrentPoint(NativePoint.ToPointF(point));
    }

    private void PlayLineTo(IntPtr record)
    {
        LineRecord line = new LineRecord();
        line = (LineRecord)ReadStructure(record, typeof(LineRecord));
        NativePoint point = line.Point;
        PointF lastPoint = DeviceContext().CurrentPoint();
        PointF curPoint = new PointF(point.X, point.Y);
        // Both end points are converted to device units and shifted by half the pen width on each
        // axis. This reads the selected pen before the null check below.
        lastPoint = LogicalToDevicePoint(lastPoint);
        lastPoint.X += DeviceContext().Pen().Width / 2f;
        lastPoint.Y += DeviceContext().Pen().Width / 2f;
        curPoint = LogicalToDevicePoint(curPoint);
        curPoint.X += DeviceContext().Pen().Width / 2f;
        curPoint.Y += DeviceContext().Pen().Width / 2f;
        // The native LineTo gets the record's logical coordinates, so the native context's current
        // position moves too.
        ByteSizes.Verify(GdiNative.LineTo(DeviceContext().Hdc(), point.X, point.Y));
        if (DeviceContext().InPath() == true)
        {
            DeviceContext().Path().AddLine(lastPoint, curPoint);
        }
        else
        {
            if (DeviceContext().Pen() != null)
            {
                PointF[] line1 = { lastPoint, curPoint };
                Renderer().DrawLines(DeviceContext().Pen(), line1);
            }
        }
    }

    private void PlayEndPath(IntPtr record)
    {
        bool result = GdiNative.EndPath(DeviceContext().Hdc());
        ByteSizes.Verify(result);
        // Only the in-path flag is cleared. The managed path stays on the context, so a later
        // select-clip-path record can still use it.
        DeviceContext().SetInPath(false);
    }

    private void PlayAbortPath(IntPtr record)
    {
        bool aborted = GdiNative.AbortPath(DeviceContext().Hdc());
        ByteSizes.Verify(aborted);
        GraphicsPath gp = DeviceContext().Path();
        if (gp != null)
        {
            // Aborting drops the managed path, so a later select-clip-path finds no path and skips
            // the managed clip.
            DeviceContext().SetPath((GraphicsPath)null);
        }
        DeviceContext().SetInPath(false);
    }

    private void PlaySelectClipPath(IntPtr record)
    {
        IntValueRecord selectClipPath = new IntValueRecord();
        selectClipPath = (IntValueRecord)ReadStructure(record, typeof(IntValueRecord));
        int mode = selectClipPath.Value;
        ByteSizes.Verify(GdiNative.SelectClipPath(DeviceContext().Hdc(), mode));
        GraphicsPath gp = DeviceContext().Path();
        if (gp != null)
        {
            COMBINE_RGN combineMode = (COMBINE_RGN)mode;
            int style;
            // GDI's RGN_AND to RGN_DIFF (1 to 4) match CombineMode Intersect, Union, Xor and
            // Exclude. RGN_COPY (5) must become Replace (0), because 5 in CombineMode means
            // Complement.
            if (combineMode == COMBINE_RGN.RGN_COPY)
            {
                style = 0;
            }
            else
            {
                style = (int)combineMode;
            }
            CombineMode form = (CombineMode)style;
            Renderer().SetClip(gp, form);
        }
    }

    private void PlayPolygon(IntPtr record)
    {
        PolyPointsRecord polygon = new PolyPointsRecord();
        polygon = (PolyPointsRecord)ReadStructure(record, (ValueType)polygon);
        // Unlike the poly-polygon path, these points are converted from logical to device units
        // before use.
        PointF[] points = LogicalToDevicePoints(polygon.Points);
        Color fillColor;
        Color lineColor;
        try
        {
            if (DeviceContext().InPath())
            {
                DeviceContext().Path().AddPolygon(points);
            }
            else
            {
                GraphicsPath pth = new GraphicsPath(DeviceContext().FillMode());
                pth.AddPolygon(points);
                if (DeviceContext().Brush() != null)
                {
                    bool fill = true;
                    // A solid brush with alpha 0, such as the one built for a null brush, is
                    // skipped. Other brush types always fill.
                    if (DeviceContext().Brush() is SolidBrush)
                    {
                        fillColor = ((SolidBrush)DeviceContext().Brush()).Color;
                        fill = fillColor.A != 0;
                    }
                    if (fill)
                    {
                        Renderer().FillPath(DeviceContext().Brush(), pth);
                        // Only filled polygons add to the dirty bounds; a stroke alone does not.
                        UpdateDirtyBounds(points);
                    }
                }
                if (DeviceContext().Pen() != null)
                {
                    lineColor = DeviceContext().Pen().Color;
                    if (lineColor.A != 0)
                    {
                        Renderer().DrawPath(DeviceContext().Pen(), pth);
                    }
                }
                pth.Dispose();
            }
        }
        catch (Exception)
        {
        }
    }

    private void UpdateDirtyBounds(PointF[] points)
    {
        if (points == null)
        {
            return;
        }
        // Fewer than two points records nothing. Otherwise the vertical extent of the points is
        // tracked.
        if (points.Length >= 2)
        {
            float topY = points[0].Y;
            float underY = points[0].Y;
            // For Y values 10, 30, 5: top and bottom both start at 10, then 30 raises the bottom
            // to 30 and 5 lowers the top to 5.
            for (int i = 1; i < points.Length; i++)
            {
                if (points[i].Y > underY)
                {
                    underY = points[i].Y;
                    continue;
                }
                if (points[i].Y < topY)
                {
                    topY = points[i].Y;
                    continue;
                }
            }
            DirtyRect temp;
            // The height counts both edges inclusively: 30 - 5 + 1 = 26 in the example above.
            temp = new DirtyRect(topY, underY - topY + 1f);
            PenObject().AddDirtyRect(temp);
        }
    }

    private void PlaySetIcmMode(IntPtr record)
    {
        IntValueRecord icmMode = new IntValueRecord();
        icmMode = (IntValueRecord)ReadStructure(record, typeof(IntValueRecord));
        // The colour-management mode is passed straight to the native context; nothing changes on
        // the managed side.
        GdiNative.SetICMMode(DeviceContext().Hdc(), icmMode.Value);
    }
}
