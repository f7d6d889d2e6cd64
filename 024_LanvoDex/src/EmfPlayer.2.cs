/*
 * Replays metafile drawing records for EmfPlayer. Each handler reads a record's payload, either
 * from a native pointer into a marshalled struct or from a byte array, and mirrors any state
 * change onto the native device context. Drawing happens with GDI+ on GetGraphics(). Pens and
 * brushes are built from logical records and stored in the current context's physical object table
 * under the record's handle index, so SelectObject and DeleteObject can later find them by that
 * index. BeginPath, EndPath and AbortPath switch a path mode in the context; while it is on, the
 * drawing handlers add to the context's GraphicsPath instead of painting, and SelectClipPath turns
 * that path into the clip.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Native;

internal partial class EmfPlayer : MetafilePlayerBase
{
    private void CreatePen(IntPtr lpHgdiobj)
    {
        Pen pen = null;
        float win32width;
        bool getMiter;
        PS_PEN_STYLE pen_style;

        PS_PEN_CAP_STYLE endCap;
        PS_PEN_JOIN_STYLE joinStyle;

        //去winmf文件中获取创建笔的信息
        LogPen logPen = new LogPen();
        logPen = (LogPen)FillStructFromPointer(lpHgdiobj, logPen);
        // The style word packs several fields; masking with 0xF0000 keeps only the pen-type bits,
        // so cosmetic and geometric pens are told apart regardless of dash, cap or join bits.
        PS_PEN_TYPE pen_type = (PS_PEN_TYPE)(logPen.elpPenStyle & 0xF0000);
        win32width = logPen.elpWidth;

        //判断该信息是否是几何笔
        if (pen_type == PS_PEN_TYPE.PS_GEOMETRIC)
        {
            // Only geometric pens have a width in logical units that needs mapping; a cosmetic pen
            // keeps its raw width.
            win32width = LogicalToDeviceWidth(win32width);
        }

        Color color = ColorTranslator.FromWin32(logPen.elpColor);

        pen = new Pen(color, win32width);
        float miterLimit;

        // The miter limit is taken from the native DC rather than the record, and it is applied
        // only when the call succeeds.
        getMiter = GdiNative.GetMiterLimit(CurrentContext().GetDc(), out miterLimit);

        if (getMiter == true)
        {
            pen.MiterLimit = miterLimit;
        }

        //笔的样式
        pen_style = (PS_PEN_STYLE)(logPen.elpPenStyle & 0xF);
        // Styles below PS_NULL are cast straight to DashStyle, so this relies on those values
        // lining up one to one with the GDI+ dash values; any style above PS_NULL leaves the
        // default solid dash.
        if (pen_style < PS_PEN_STYLE.PS_NULL)
        {
            pen.DashStyle = (DashStyle)pen_style;
        }
        else if (pen_style == PS_PEN_STYLE.PS_NULL)
        {
            // A null pen is kept as a transparent pen, not dropped, so a later SelectObject still
            // finds an object at its handle index.
            pen.Color = Color.Transparent;
        }

        //线头的属性
        endCap = (PS_PEN_CAP_STYLE)(logPen.elpPenStyle & 0xF00);
        // The cap (mask 0xF00) and join (mask 0xF000) fields are decoded independently; an
        // unmatched value keeps the Pen defaults.
        switch (endCap)
        {
            case PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND:
                pen.EndCap = LineCap.Round;
                break;
            case PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT:
                pen.EndCap = LineCap.Flat;
                break;
            case PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE:
                pen.EndCap = LineCap.Square;
                break;
        }

        joinStyle = (PS_PEN_JOIN_STYLE)(logPen.elpPenStyle & 0xF000);
        switch (joinStyle)
        {
            case PS_PEN_JOIN_STYLE.PS_JOIN_ROUND:
                pen.LineJoin = LineJoin.Round;
                break;
            case PS_PEN_JOIN_STYLE.PS_JOIN_MITER:
                pen.LineJoin = LineJoin.Miter;
                break;
            case PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL:
                pen.LineJoin = LineJoin.Bevel;
                break;
        }

        // The pen is registered under the handle index carried in the record, which is the index
        // that SelectObject and DeleteObject records use.
        int HandleIndex = logPen.elpHandleIndex;
        // 将创建的元素添加到物理对象表中
        CurrentContext().GetPhysicalObjectTable().AddPhysicalObject((object)pen, HandleIndex);
    }

    private void SelectObject(byte[] paramters)
    {
        if (paramters == null)
        {
            throw new ArgumentNullException("");
        }
        //索引值
        int GDIObjIndex = BitConverter.ToInt32(paramters, 0);

        object gdiObj = CurrentContext().GetPhysicalObjectTable().GetPhysicalObject(GDIObjIndex);
        // The looked-up object is handed to the context, which takes it as the current drawing
        // object.
        CurrentContext().AppendNewPath(gdiObj);

        // Fonts are also cached in selectedFont, presumably for text and invalidation code that
        // resolves the font.
        if (gdiObj is FontHolder)
        {
            selectedFont = (gdiObj as FontHolder).GetFont();
        }
    }

    private void DeleteObject(byte[] paramters)
    {
        if (paramters == null)
        {
            throw new ArgumentNullException("");
        }

        // Removing the entry first and then releasing it through the context frees the handle
        // index for reuse by a later create record.
        int HandleIndex = BitConverter.ToInt32(paramters, 0);
        object gdiObj = CurrentContext().GetPhysicalObjectTable().RemovePhysicalObject(HandleIndex);

        CurrentContext().ReleaseObject(gdiObj);
    }

    private void CreateBrush(IntPtr lpHgdiobj)
    {
        Brush brush = null;
        Color hatchBitColor;
        HatchStyle hatchStyle;

        int back_color;

        Type typebrush;
        LogBrushRecord LogBrush;
        typebrush = typeof(LogBrushRecord);
        LogBrush = (LogBrushRecord)ReadStructure(lpHgdiobj, typebrush);
        brush = null;
        Color fillColor = ColorTranslator.FromWin32(LogBrush.Brush.lbColor);

        BS_BRUSH_STYLE brushStyle = LogBrush.Brush.lbStyle;

        // Only solid, null and hatched brushes are built; any other style leaves brush null and
        // nothing is registered.
        switch (brushStyle)
        {
            case BS_BRUSH_STYLE.BS_SOLID:
                brush = new SolidBrush(fillColor);
                break;
            case BS_BRUSH_STYLE.BS_NULL:
                // A null brush is stored as a solid brush with Color.Empty (alpha 0), which
                // PaintPolygon skips when filling.
                brush = new SolidBrush(Color.Empty);
                break;
            case BS_BRUSH_STYLE.BS_HATCHED:
                // The hatch index is cast directly to HatchStyle, relying on the GDI hatch values
                // 0 to 5 matching the first six GDI+ hatch styles.
                hatchStyle = (HatchStyle)(int)LogBrush.Brush.lbHatch;
                // The hatch gaps take the DC's current background colour at creation time; a later
                // SetBkColor does not change this brush.
                back_color = GdiNative.GetBkColor(CurrentContext().GetDc());
                hatchBitColor = ColorTranslator.FromWin32(back_color);
                brush = new HatchBrush(hatchStyle, fillColor, hatchBitColor);
                break;
        }

        if (brush == null)
        {
            return;
        }

        //将创建画刷信息对象存储在物理对象表
        int HandleIndex = LogBrush.HandleIndex;
        CurrentContext().GetPhysicalObjectTable().AddPhysicalObject((object)brush, HandleIndex);
    }

    private void SetPolyFillMode(IntPtr lpHgdiobj)
    {
        Type region;
        IntValueRecord logFillMode;
        region = typeof(IntValueRecord);
        logFillMode = (IntValueRecord)ReadStructure(lpHgdiobj, region);
        // GDI numbers fill modes from 1 (alternate = 1, winding = 2), while FillMode starts at 0,
        // hence the minus one: 2 becomes FillMode.Winding (1).
        FillMode fillMode = (FillMode)(logFillMode.Value - 1);

        CurrentContext().AppendNewPath(fillMode);
    }

    private void PolyPolygon(byte[] paramters, bool isICM)
    {
        if (paramters == null)
        {
            throw new ArgumentNullException("");
        }
        // The payload is laid out as a bounds rectangle, the polygon count, the total point count,
        // one count per polygon, and then all the points.
        int PolygonOffset = 0;

        int PolypointLI = MetafilePlayerBase.SizeOfInt;

        ReadIntRect(paramters, ref PolygonOffset);

        // The polygon count sizes the per-polygon count array and drives the loop below.
        int PolypointO = BitConverter.ToInt32(paramters, PolygonOffset);
        PolygonOffset += PolypointLI;

        int PolypointTA = BitConverter.ToInt32(paramters, PolygonOffset);
        PolygonOffset += PolypointLI;

        //读取点数量的数组
        int[] PolyPointArr = ReadIntArray(paramters, PolypointO, ref PolygonOffset);
        Point[] points = ReadPointArray(paramters, PolypointTA, ref PolygonOffset, isICM);

        int pointIndex = 0;
        GraphicsPath path = new GraphicsPath(CurrentContext().GetFillMode());
        for (int i = 0; i < PolypointO; i++)
        {
            int PolyPointsNum = PolyPointArr[i];
            // Each polygon's count must fit within the points still unread. For example, with 10
            // points and counts {4, 7}, the second polygon finds only 6 points left and the record
            // is rejected.
            if (PolyPointsNum < 0 || PolyPointsNum > points.Length - pointIndex)
            {
                path.Dispose();
                throw new ArgumentException("Polygon point count exceeds the number of points in the record.", "paramters");
            }

            PointF[] curPoints = new PointF[PolyPointsNum];
            int curIndex = 0;
            bool hasDistinctPoints = false;

            int lastIndex = pointIndex + PolyPointsNum;
            for (int j = pointIndex; j < lastIndex; j++)
            {
                PointF curPoint = points[j];
                curPoints[curIndex] = curPoint;
                // A polygon is added only if at least two consecutive points differ. A ring whose
                // points are all equal is skipped, but its points are still consumed so the next
                // polygon starts at the right index.
                if (curIndex > 0 && curPoints[curIndex - 1] != curPoint)
                {
                    hasDistinctPoints = true;
                }
                curIndex++;
            }

            pointIndex += curIndex;
            if (hasDistinctPoints)
            {
                path.AddPolygon(curPoints);
                path.CloseFigure();
            }
        }

        // In path mode the polygons are merged into the open path unconnected; otherwise they are
        // filled and outlined at once.
        if (CurrentContext().IsPathOn())
        {
            CurrentContext().GetPath().AddPath(path, false);
        }
        else
        {
            // Winding fills go through FillPath, alternate fills through a Region built from the
            // path; a null brush skips filling.
            if (CurrentContext().GetBrush() != null && CurrentContext().GetFillMode() == FillMode.Winding)
            {
                GetGraphics().FillPath(CurrentContext().GetBrush(), path);
            }
            else if (CurrentContext().GetBrush() != null && CurrentContext().GetFillMode() == FillMode.Alternate)
            {
                GetGraphics().FillRegion(CurrentContext().GetBrush(), new Region(path));
            }

            if (CurrentContext().GetPen() != null)
            {
                GetGraphics().DrawPath(new Pen(CurrentContext().GetBrush()), path);
            }
        }

        path.Dispose();
    }

    private void SetMapMode(IntPtr lpHgdiobj)
    {
        Type mapmod;
        IntValueRecord logmap;
        mapmod = typeof(IntValueRecord);
        logmap = (IntValueRecord)ReadStructure(lpHgdiobj, mapmod);

        // The mapping mode lives only on the native DC; the window and viewport handlers below
        // likewise update only the DC, and the returned previous values are discarded.
        GdiNative.SetMapMode(CurrentContext().GetDc(), logmap.Value);
    }

    private void SetWindowOrg(IntPtr lpHgdiobj)
    {
        Type type;
        SizeRecord logorg;
        type = typeof(SizeRecord);
        logorg = (SizeRecord)ReadStructure(lpHgdiobj, type);

        IntSize sizeptOld = logorg.lXy;
        NativePoint ptOld;
        ptOld = new NativePoint();

        GdiNative.SetWindowOrgEx(CurrentContext().GetDc(), sizeptOld.lx, sizeptOld.ly, ref ptOld);
    }

    private void SetWindowExt(IntPtr lpHgdiobj)
    {
        Type type;
        SizeRecord logwindows;

        //声明类型和对象
        type = typeof(SizeRecord);
        logwindows = new SizeRecord();

        logwindows = (SizeRecord)ReadStructure(lpHgdiobj, type);

        IntSize sizeOld = logwindows.lXy;
        IntSize szeOld;
        szeOld = new IntSize();
        GdiNative.SetWindowExtEx(CurrentContext().GetDc(), sizeOld.lx, sizeOld.ly, ref szeOld);
    }

    private void SetViewportOrg(IntPtr lparam)
    {
        Type type;
        ViewportOriginRecord logorg;

        type = typeof(ViewportOriginRecord);
        logorg = (ViewportOriginRecord)ReadStructure(lparam, type);

        NativePoint ptOld;
        ptOld = new NativePoint();

        NativePoint sizeptOld = logorg.Origin;
        GdiNative.SetViewportOrgEx(CurrentContext().GetDc(), sizeptOld.X, sizeptOld.Y, ref ptOld);
    }

    private void SetViewportExt(IntPtr lpHgdiobj)
    {
        //设置视口范围
        Type type;
        SizeRecord logwindow;
        type = typeof(SizeRecord);
        logwindow = (SizeRecord)ReadStructure(lpHgdiobj, type);

        IntSize szeOld;
        szeOld = new IntSize();

        IntSize szeptOld = logwindow.lXy;

        GdiNative.SetViewportExtEx(CurrentContext().GetDc(), szeptOld.lx, szeptOld.ly, ref szeOld);
    }

    private bool IsUnitSize(IntSize sizeptOld)
    {
        if (sizeptOld.lx > 1)
        {
            // The check is true only when both extents are at most 1: (1, 1) gives true, while (2,
            // 0) gives false.
            return false;
        }
        return sizeptOld.ly <= 1;
    }

    private void ScaleViewportExt(IntPtr lpHgdiobj)
    {
        //缩放范围
        Type type;
        ScaleExtentRecord logwindow;

        type = typeof(ScaleExtentRecord);
        logwindow = (ScaleExtentRecord)ReadStructure(lpHgdiobj, type);
        IntSize szeOld;
        szeOld = new IntSize();

        // A false return from the native scale call is turned into an exception by ThrowIfFailed;
        // ScaleWindowExt behaves the same way.
        bool Suc = GdiNative.ScaleViewportExtEx(CurrentContext().GetDc(), logwindow.nXnum, logwindow.nXdenom, logwindow.nYnum, logwindow.nYdenom, ref szeOld);
        MetafilePlayerBase.ThrowIfFailed(Suc);
    }

    private void ScaleWindowExt(IntPtr lpHgdiobj)
    {
        Type type;
        ScaleExtentRecord logscale;

        type = typeof(ScaleExtentRecord);
        logscale = (ScaleExtentRecord)ReadStructure(lpHgdiobj, type);

        IntSize szeOld;
        szeOld = new IntSize();

        bool succed = GdiNative.ScaleWindowExtEx(CurrentContext().GetDc(), logscale.nXnum, logscale.nXdenom, logscale.nYnum, logscale.nYdenom, ref szeOld);
        MetafilePlayerBase.ThrowIfFailed(succed);
    }

    private void BeginPath(IntPtr lpHgdiobj)
    {
        // The native path and the managed GraphicsPath are opened together so the DC and the
        // context stay in step.
        bool IsSUb = GdiNative.BeginPath(CurrentContext().GetDc());
        MetafilePlayerBase.ThrowIfFailed(IsSUb);

        FillMode localfillmode = CurrentContext().GetFillMode();
        // A new path is created with the current fill mode, and the true value then switches path
        // mode on; the overload used depends on the argument type.
        CurrentContext().AppendNewPath(new GraphicsPath(localfillmode));
        CurrentContext().AppendNewPath(true);
    }

    private void MoveToPoint(IntPtr lpHgdiobj)
    {
        Type type;
        PointRecord logpenpos;
        type = typeof(PointRecord);
        logpenpos = (PointRecord)ReadStructure(lpHgdiobj, type);

        NativePoint sizeptOld;
        sizeptOld = logpenpos.lXy;
        // Only the context's current position is updated; nothing is drawn and the native DC's
        // position is not moved here.
        CurrentContext().AppendNewPath(NativePoint.ToPointF(sizeptOld));
    }

    private void LineToPoint(IntPtr lpHgdiobj)
    {
        //画新行的末端点添加到一个线条
        Type type;
        PointRecord logpenpos;
        type = typeof(PointRecord);
        logpenpos = (PointRecord)ReadStructure(lpHgdiobj, type);

        NativePoint sizeptNew = logpenpos.lXy;
        PointF lastPoint = CurrentContext().GetLastPosition();
        PointF curPoint;
        curPoint = new PointF(sizeptNew.X, sizeptNew.Y);

        // Both ends are mapped to device space and shifted by half the pen width. For example, a
        // width-4 pen moves each end by (2, 2).
        lastPoint = LogicalToDevicePoint(lastPoint);
        lastPoint.X += CurrentContext().GetPen().Width / 2;
        lastPoint.Y += CurrentContext().GetPen().Width / 2;

        curPoint = LogicalToDevicePoint(curPoint);
        curPoint.X += CurrentContext().GetPen().Width / 2;
        curPoint.Y += CurrentContext().GetPen().Width / 2;

        //移动画笔到新位置
        bool isSub = GdiNative.LineTo(CurrentContext().GetDc(), sizeptNew.X, sizeptNew.Y);
        MetafilePlayerBase.ThrowIfFailed(isSub);

        if (CurrentContext().IsPathOn())
        {
            CurrentContext().GetPath().AddLine(lastPoint, curPoint);
        }
        else if (CurrentContext().GetPen() != null)
        {
            PointF[] tempPoints = new PointF[] { lastPoint, curPoint };
            GetGraphics().DrawLines(CurrentContext().GetPen(), tempPoints);
        }
    }

    private void EndPath(IntPtr lpHgdiobj)
    {
        bool isResult = GdiNative.EndPath(CurrentContext().GetDc());
        MetafilePlayerBase.ThrowIfFailed(isResult);

        // Path mode is switched off but the path is kept, so a following SelectClipPath or fill
        // can still use it.
        CurrentContext().AppendNewPath(false);
    }

    private void AbortPath(IntPtr lpHgdiobj)
    {
        bool SUb = GdiNative.AbortPath(CurrentContext().GetDc());
        MetafilePlayerBase.ThrowIfFailed(SUb);

        GraphicsPath PolePath = CurrentContext().GetPath();
        if (PolePath != null)
        {
            // The managed path is discarded along with the native one, and path mode is then
            // switched off.
            CurrentContext().AppendNewPath((GraphicsPath)null);
        }

        CurrentContext().AppendNewPath(false);
    }

    private void SelectClipPath(IntPtr lpHgdiobj)
    {
        Type type;
        IntValueRecord logpath;
        type = typeof(IntValueRecord);
        logpath = (IntValueRecord)ReadStructure(lpHgdiobj, type);

        bool Succed = GdiNative.SelectClipPath(CurrentContext().GetDc(), logpath.Value);
        MetafilePlayerBase.ThrowIfFailed(Succed);

        GraphicsPath PolygonPath = CurrentContext().GetPath();
        // With no managed path, only the native DC clip changes.
        if (PolygonPath == null)
        {
            return;
        }

        // RGN_COPY maps to Replace; the other region modes are cast directly, relying on AND, OR,
        // XOR and DIFF sharing their values with Intersect, Union, Xor and Exclude.
        COMBINE_RGN regionMode = (COMBINE_RGN)logpath.Value;
        CombineMode combine;
        if (regionMode == COMBINE_RGN.RGN_COPY)
        {
            combine = CombineMode.Replace;
        }
        else
        {
            combine = (CombineMode)regionMode;
        }

        GetGraphics().SetClip(PolygonPath, combine);
    }

    private void PaintPolygon(IntPtr lpHgdiobj)
    {
        PolygonRecord logpolygon;
        PointF[] Coordinate;

        logpolygon = new PolygonRecord();
        logpolygon = (PolygonRecord)FillStructFromPointer(lpHgdiobj, logpolygon);
        Coordinate = ToDevicePointFs(logpolygon.Points);

        try
        {
            if (CurrentContext().IsPathOn())
            {
                CurrentContext().GetPath().AddPolygon(Coordinate);
                return;
            }

            GraphicsPath polygonPath = new GraphicsPath(CurrentContext().GetFillMode());
            polygonPath.AddPolygon(Coordinate);

            if (CurrentContext().GetBrush() != null)
            {
                // Solid brushes with alpha 0, including null brushes, are not filled; other brush
                // types always are.
                if (!(CurrentContext().GetBrush() is SolidBrush) || (CurrentContext().GetBrush() as SolidBrush).Color.A != 0)
                {
                    GetGraphics().FillPath(CurrentContext().GetBrush(), polygonPath);
                    // Only a fill invalidates the covered vertical range; an outline alone does
                    // not.
                    InvalidateBounds(Coordinate);
                }
            }

            if (CurrentContext().GetPen() != null && CurrentContext().GetPen().Color.A != 0)
            {
                GetGraphics().DrawPath(CurrentContext().GetPen(), polygonPath);
            }

            polygonPath.Dispose();
        }
        catch
        {
            return;
        }
    }

    private void InvalidateBounds(PointF[] points)
    {
        if (points == null)
        {
            return;
        }

        // Fewer than two points give no range to invalidate.
        if (points.Length < 2)
        {
            return;
        }

        float minY = points[0].Y;
        float maxY = points[0].Y;
        // The first point seeds both the minimum and the maximum, so checking the minimum only in
        // the else branch still finds every extreme.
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

        // The height is inclusive of both ends. For example, Y values 10, 30 and 20 give a start
        // of 10 and a height of 21.
        VerticalRange range = new VerticalRange(minY, maxY - minY + 1f);
        ResolveFont().Invalidate(range);
    }

    private void SetICMMode(IntPtr lpHgdiobj)
    {
        Type type;
        IntValueRecord logmode;
        type = typeof(IntValueRecord);
        logmode = (IntValueRecord)ReadStructure(lpHgdiobj, type);

        GdiNative.SetICMMode(CurrentContext().GetDc(), logmode.Value);
    }
}
