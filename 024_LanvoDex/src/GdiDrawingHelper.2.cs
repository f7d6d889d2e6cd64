/*
 * Replays individual EMF records by turning each one into GDI+ objects or drawing calls, while
 * passing mapping, path and clipping state on to the native device context returned by GetHdc. Pen
 * and brush records build a Pen or Brush and store it in the device context's object table under
 * the record's object id. Later select and delete records look the object up by that same id.
 * Drawing records convert their coordinates to device space. Between BeginPath and EndPath the
 * bPath flag is set, and drawing goes into the current GraphicsPath; otherwise it is drawn with
 * the selected brush and pen. Filled polygons and bitmap blits also add a VerticalSpan to the
 * resource table.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using LanvoDex.Native;

internal partial class GdiDrawingHelper : ByteSizes
{
    /// <summary>
    /// ExtCreatePen record (EMR_EXTCREATEPEN)
    /// </summary>
    private void ExtCreatePen(IntPtr pDataPtr)
    {
        // The record at the unmanaged pointer is read into a PenRecord, and the returned object is
        // cast back before its fields are used.
        PenRecord lb = new PenRecord();
        lb = (PenRecord)this.ReadStructureFields(pDataPtr, lb);

        // lbStyle packs four fields that are split out with masks. For example, 0x00012201 gives
        // type bits 0x10000, join bits 0x2000, cap bits 0x200 and dash bits 0x1. Only a geometric
        // pen has its width converted to device units; any other type keeps the recorded width.
        PS_PEN_TYPE penType = (PS_PEN_TYPE)(lb.lbStyle & 0xF0000);
        float penWidth = lb.lbWidth;

        if (penType == PS_PEN_TYPE.PS_GEOMETRIC)
        {
            penWidth = ToDeviceLengthX(penWidth);
        }

        Color color = ColorTranslator.FromWin32((int)lb.lbColor);
        Pen p = new Pen(color, penWidth);

        float mitLimit;
        // The miter limit is taken from the native device context rather than from the record;
        // when GetMiterLimit returns false the Pen keeps its default limit.
        bool bset = GdiNative.GetMiterLimit(this.GetDeviceContext().GetHdc(), out mitLimit);
        if (bset == true)
        {
            p.MiterLimit = mitLimit;
        }

        // Dash values below PS_NULL are cast straight to DashStyle by number. PS_NULL keeps the
        // pen but makes it fully transparent. Values above PS_NULL leave the pen's default dash
        // style.
        PS_PEN_STYLE psStyle = (PS_PEN_STYLE)(lb.lbStyle & 0xF);
        if (psStyle < PS_PEN_STYLE.PS_NULL)
        {
            p.DashStyle = (DashStyle)psStyle;
        }
        else if (psStyle == PS_PEN_STYLE.PS_NULL)
        {
            p.Color = Color.Transparent;
        }

        // Only EndCap is set; StartCap keeps the Pen default, and cap bits matching none of the
        // three cases change nothing.
        PS_PEN_CAP_STYLE psCapStyle = (PS_PEN_CAP_STYLE)(lb.lbStyle & 0xF00);
        switch (psCapStyle)
        {
            case PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND:
                p.EndCap = LineCap.Round;
                break;
            case PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE:
                p.EndCap = LineCap.Square;
                break;
            case PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT:
                p.EndCap = LineCap.Flat;
                break;
            default:
                break;
        }

        // Join bits matching none of the three cases leave the Pen's default LineJoin.
        PS_PEN_JOIN_STYLE psJoinStyle = (PS_PEN_JOIN_STYLE)(lb.lbStyle & 0xF000);
        switch (psJoinStyle)
        {
            case PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL:
                p.LineJoin = LineJoin.Bevel;
                break;
            case PS_PEN_JOIN_STYLE.PS_JOIN_MITER:
                p.LineJoin = LineJoin.Miter;
                break;
            case PS_PEN_JOIN_STYLE.PS_JOIN_ROUND:
                p.LineJoin = LineJoin.Round;
                break;
            default:
                break;
        }

        int processObjectID = lb.processObjectID;
        // The pen is stored under the record's object id so that later SelectObject and
        // DeleteObject records can find it by the same number.
        this.GetDeviceContext().GetObjectTable().SetGdiObject(p, processObjectID);
    }

    /// <summary>
    /// SelectObject record (EMR_SELECTOBJECT)
    /// </summary>
    private void SelectObject(byte[] pDataPtr)
    {
        if (pDataPtr == null)
        {
            throw new ArgumentNullException("pDataPtr");
        }

        // The first four bytes of the payload hold the object id; BitConverter throws if the array
        // is shorter than four bytes.
        int object_id = BitConverter.ToInt32(pDataPtr, 0);
        object o = this.GetDeviceContext().GetObjectTable().GetGdiObject(object_id);
        this.GetDeviceContext().SelectObject(o);

        // Only fonts are also kept in selectedFont; every other selection goes only through the
        // device context.
        if (o is FontContext)
        {
            this.selectedFont = (o as FontContext).GetFont();
        }
    }

    /// <summary>
    /// DeleteObject record (EMR_DELETEOBJECT)
    /// </summary>
    private void DeleteObject(byte[] pDataPtr)
    {
        if (pDataPtr == null)
        {
            throw new ArgumentNullException("pDataPtr");
        }

        int ioffset = 0;
        int object_id = BitConverter.ToInt32(pDataPtr, ioffset);
        // Delete removes the entry from the object table and returns it, and the device context is
        // then told to delete that object.
        object o = this.GetDeviceContext().GetObjectTable().Delete(object_id);

        this.GetDeviceContext().DeleteObject(o);
    }

    /// <summary>
    /// CreateBrushIndirect record (EMR_CREATEBRUSHINDIRECT)
    /// </summary>
    private void CreateBrushIndirect(IntPtr pDataPtr)
    {
        BrushRecord lb;
        lb = (BrushRecord)this.ReadStructure(pDataPtr, typeof(BrushRecord));

        Brush brush = null;
        Color c = ColorTranslator.FromWin32(lb.logBrush.lbColor);
        // A style matching none of the cases returns here, so nothing is stored under that object
        // id.
        switch (lb.logBrush.lbStyle)
        {
            case BS_BRUSH_STYLE.BS_SOLID:
                brush = new SolidBrush(c);
                break;
            case BS_BRUSH_STYLE.BS_NULL:
                // Color.Empty has alpha zero, so a null brush still exists as an object but fills
                // paint nothing visible.
                brush = new SolidBrush(Color.Empty);
                break;
            case BS_BRUSH_STYLE.BS_HATCHED:
                // The hatch index is cast directly to HatchStyle. The background colour is read
                // from the native context when the brush is created, so a later change of
                // background colour does not affect this brush.
                HatchStyle hatchStyle = (HatchStyle)lb.logBrush.lbHatch;
                int bkColor = GdiNative.GetBkColor(this.GetDeviceContext().GetHdc());
                Color bgcolor = ColorTranslator.FromWin32(bkColor);
                brush = new HatchBrush(hatchStyle, c, bgcolor);
                break;
            default:
                return;
        }

        int processObjectID = lb.processObjectID;
        this.GetDeviceContext().GetObjectTable().SetGdiObject(brush, processObjectID);
    }

    /// <summary>
    /// SetPolyFillMode record (EMR_SETPOLYFILLMODE)
    /// </summary>
    private void SetPolyFillMode(IntPtr pDataPtr)
    {
        IntValueRecord es;
        es = (IntValueRecord)this.ReadStructure(pDataPtr, typeof(IntValueRecord));
        // The recorded mode is shifted down by one, so 1 becomes FillMode.Alternate (0) and 2
        // becomes FillMode.Winding (1).
        FillMode fillmode = (FillMode)(es.ihObject - 1);
        this.GetDeviceContext().SetFillMode(fillmode);
    }

    /// <summary>
    /// PolyPolygon record (EMR_POLYPOLYGON16)
    /// </summary>
    private void PolyPolygon16(byte[] bits, bool append)
    {
        if (bits == null)
        {
            throw new ArgumentNullException("bits");
        }

        // After the bounds rectangle, the payload holds the polygon count, the total point count,
        // one point count per polygon, and then all the points.
        int offset = 0;
        int itype = ByteSizes.SizeOfDword;

        ReadIntRect(bits, ref offset);
        int polyCount = BitConverter.ToInt32(bits, offset);
        offset += itype;
        int count = BitConverter.ToInt32(bits, offset);
        offset += itype;

        int[] polyPointCounts = ReadIntArray(bits, polyCount, ref offset);
        Point[] ptBuf = ReadPointArray(bits, count, ref offset, append);

        // k marks where the current polygon starts in the flat point buffer. For example, counts
        // {4, 3} take points 0–3 and then points 4–6.
        int k = 0;
        GraphicsPath dgp = new GraphicsPath(this.GetDeviceContext().GetPolyFillMode());
        for (int i = 0; i < polyCount; i++)
        {
            int ptCount = polyPointCounts[i];
            PointF[] pF = new PointF[ptCount];

            int t = 0;
            // A polygon is added only if some point differs from the one before it. A polygon with
            // zero or one point, or with all points equal, is skipped.
            bool hasDistinctPoints = false;
            for (int j = k; j < k + ptCount; j++)
            {
                PointF current = ptBuf[j];
                pF[t] = current;
                if (t > 0 && pF[t - 1] != current)
                {
                    hasDistinctPoints = true;
                }
                t++;
            }
            k += t;

            if (hasDistinctPoints)
            {
                dgp.AddPolygon(pF);
                dgp.CloseFigure();
            }
        }

        // In path mode the polygons are only appended to the current path and nothing is drawn.
        if (this.GetDeviceContext().GetbPath())
        {
            this.GetDeviceContext().GetCurrentPath().AddPath(dgp, false);
        }
        else
        {
            // With Winding fill the path is passed to OutLine as it is; with Alternate fill it is
            // passed as a Region built from the path.
            if (this.GetDeviceContext().GetBrush() != null
                && this.GetDeviceContext().GetPolyFillMode() == FillMode.Winding)
            {
                this.GetRenderer().OutLine(this.GetDeviceContext().GetBrush(), dgp);
            }
            else if (this.GetDeviceContext().GetBrush() != null
                && this.GetDeviceContext().GetPolyFillMode() == FillMode.Alternate)
            {
                this.GetRenderer().OutLine(this.GetDeviceContext().GetBrush(), new Region(dgp));
            }

            if (this.GetDeviceContext().GetPen() != null)
            {
                this.GetRenderer().OutLine(new Pen(this.GetDeviceContext().GetBrush()), dgp);
            }
        }
        // The temporary path is disposed in both branches, after it has been appended or drawn.
        dgp.Dispose();
    }

    /// <summary>
    /// SetMapMode record (EMR_SETMAPMODE)
    /// </summary>
    private void SetMapMode(IntPtr pDataPtr)
    {
        IntValueRecord es;
        es = (IntValueRecord)this.ReadStructure(pDataPtr, typeof(IntValueRecord));

        // The map mode is set only on the native device context; nothing on the managed device
        // context is changed here.
        GdiNative.SetMapMode(this.GetDeviceContext().GetHdc(), es.ihObject);
    }

    /// <summary>
    /// SetWindowOrgEx record (EMR_SETWINDOWORGEX)
    /// </summary>
    private void SetWindowOrgEx(IntPtr pDataPtr)
    {
        SizeRecord ew;
        ew = (SizeRecord)this.ReadStructure(pDataPtr, typeof(SizeRecord));
        SizeData sizeL = ew.sizeL;

        NativePoint ss = new NativePoint();
        // The previous origin returned into ss is not used; the same holds for the extent and
        // viewport calls below.
        GdiNative.SetWindowOrgEx(this.GetDeviceContext().GetHdc(), sizeL.cx, sizeL.cy, ref ss);
    }

    /// <summary>
    /// SetWindowExtEx record (EMR_SETWINDOWEXTEX)
    /// </summary>
    private void SetWindowExtEx(IntPtr pDataPtr)
    {
        SizeRecord ew;
        ew = (SizeRecord)this.ReadStructure(pDataPtr, typeof(SizeRecord));
        SizeData sizeL = ew.sizeL;

        SizeData ss = new SizeData();
        GdiNative.SetWindowExtEx(this.GetDeviceContext().GetHdc(), sizeL.cx, sizeL.cy, ref ss);
    }

    /// <summary>
    /// SetViewportOrgEx record (EMR_SETVIEWPORTORGEX)
    /// </summary>
    private void SetViewportOrgEx(IntPtr pDataPtr)
    {
        ViewportOriginRecord ev;
        ev = (ViewportOriginRecord)this.ReadStructure(pDataPtr, typeof(ViewportOriginRecord));
        NativePoint p = ev.pt;

        NativePoint pt = new NativePoint();
        GdiNative.SetViewportOrgEx(this.GetDeviceContext().GetHdc(), p.x, p.y, ref pt);
    }

    /// <summary>
    /// SetViewportExtEx record (EMR_SETVIEWPORTEXTEX)
    /// </summary>
    private void SetViewportExtEx(IntPtr pDataPtr)
    {
        SizeRecord ew;
        ew = (SizeRecord)this.ReadStructure(pDataPtr, typeof(SizeRecord));
        SizeData sizeL = ew.sizeL;

        SizeData ss = new SizeData();
        GdiNative.SetViewportExtEx(this.GetDeviceContext().GetHdc(), sizeL.cx, sizeL.cy, ref ss);
    }

    /// <summary>
    /// Whether the size is no bigger than one pixel
    /// </summary>
    /// <returns>bigger return false, otherwise return true</returns>
    private bool IsSizeUnderPixel(SizeData s)
    {
        // The result is true only when both cx and cy are at most 1, including zero and negative
        // values. For example, (1,1) and (-5,-5) give true, and (2,0) gives false.
        if (s.cx > 1 || s.cy > 1)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// ScaleViewportExtEx record (EMR_SCALEVIEWPORTEXTEX)
    /// </summary>
    private void ScaleViewportExtEx(IntPtr pDataPtr)
    {
        ScaleRecord es;
        es = (ScaleRecord)this.ReadStructure(pDataPtr, typeof(ScaleRecord));

        SizeData ss = new SizeData();
        // The native call scales the viewport extents by xNum/xDenom and yNum/yDenom; a false
        // result is passed to CheckWin32Error.
        bool bchange = GdiNative.ScaleViewportExtEx(this.GetDeviceContext().GetHdc(), es.xNum, es.xDenom, es.yNum, es.yDenom, ref ss);
        CheckWin32Error(bchange);
    }

    /// <summary>
    /// ScaleWindowExtEx record  (EMR_SCALEWINDOWEXTEX)
    /// </summary>
    private void ScaleWindowExtEx(IntPtr pDataPtr)
    {
        ScaleRecord es;
        es = (ScaleRecord)this.ReadStructure(pDataPtr, typeof(ScaleRecord));

        SizeData ss = new SizeData();
        bool bchange = GdiNative.ScaleWindowExtEx(this.GetDeviceContext().GetHdc(), es.xNum, es.xDenom, es.yNum, es.yDenom, ref ss);
        CheckWin32Error(bchange);
    }

    /// <summary>
    /// BeginPath record (EMR_BEGINPATH)
    /// </summary>
    private void BeginPath(IntPtr pDataPtr)
    {
        // A native path is started, and then a new managed GraphicsPath with the current fill mode
        // is created. Setting bPath routes later drawing records into that managed path.
        bool b = GdiNative.BeginPath(this.GetDeviceContext().GetHdc());
        CheckWin32Error(b);
        FillMode fcurrentFillMode = this.GetDeviceContext().GetPolyFillMode();
        this.GetDeviceContext().SetCurrentPath(new GraphicsPath(fcurrentFillMode));
        this.GetDeviceContext().SetbPath(true);
    }

    /// <summary>
    /// MoveToEx record (EMR_MOVETOEX)
    /// </summary>
    private void MoveToEx(IntPtr pDataPtr)
    {
        PointRecord es;
        es = (PointRecord)this.ReadStructure(pDataPtr, typeof(PointRecord));
        NativePoint p = es.point;

        // The position is stored only on the managed device context; LineTo reads it as its start
        // point.
        this.GetDeviceContext().SetCurPosition(NativePoint.ToPointF(p));
    }

    /// <summary>
    /// LineTo record  (EMR_LINETO)
    /// </summary>
    private void LineTo(IntPtr pDataPtr)
    {
        PointRecord es;
        es = (PointRecord)this.ReadStructure(pDataPtr, typeof(PointRecord));
        NativePoint p = es.point;

        PointF pStart = this.GetDeviceContext().GetCurPosition();
        PointF pEnd = new PointF(p.x, p.y);
        // Both ends are converted to device space and then shifted by half the pen width in x and
        // y. For example, with width 4, (10,20) becomes (12,22).
        pStart = ToDevicePoint(pStart);
        pStart.X += this.GetDeviceContext().GetPen().Width / 2;
        pStart.Y += this.GetDeviceContext().GetPen().Width / 2;
        pEnd = ToDevicePoint(pEnd);
        pEnd.X += this.GetDeviceContext().GetPen().Width / 2;
        pEnd.Y += this.GetDeviceContext().GetPen().Width / 2;

        // The native LineTo gets the untransformed record point, not the converted pEnd.
        bool b = GdiNative.LineTo(this.GetDeviceContext().GetHdc(), p.x, p.y);
        CheckWin32Error(b);

        // Outside path mode the segment is drawn with the selected pen; inside path mode it is
        // added to the current path instead.
        if (this.GetDeviceContext().GetbPath() == false)
        {
            if (this.GetDeviceContext().GetPen() != null)
            {
                PointF[] ppt = new PointF[] { pStart, pEnd };
                this.GetRenderer().OutLine(this.GetDeviceContext().GetPen(), ppt);
            }
        }
        else
        {
            this.GetDeviceContext().GetCurrentPath().AddLine(pStart, pEnd);
        }
    }

    /// <summary>
    /// EndPath record (EMR_ENDPATH)
    /// </summary>
    private void EndPath(IntPtr pDataPtr)
    {
        bool b = GdiNative.EndPath(this.GetDeviceContext().GetHdc());
        CheckWin32Error(b);

        // Only the flag is cleared; the current path is kept so that a following SelectClipPath
        // record can still use it.
        this.GetDeviceContext().SetbPath(false);
    }

    /// <summary>
    /// AbortPath record (EMR_ABORTPATH)
    /// </summary>
    private void AbortPath(IntPtr pDataPtr)
    {
        bool b = GdiNative.AbortPath(this.GetDeviceContext().GetHdc());
        CheckWin32Error(b);

        GraphicsPath currentPath = this.GetDeviceContext().GetCurrentPath();
        if (currentPath != null)
        {
            // The managed path is dropped so that no later clip or drawing can use the aborted
            // figures.
            this.GetDeviceContext().SetCurrentPath(null);
        }

        this.GetDeviceContext().SetbPath(false);
    }

    /// <summary>
    /// SelectClipPath record (EMR_SELECTCLIPPATH)
    /// </summary>
    private void SelectClipPath(IntPtr pDataPtr)
    {
        COMBINE_RGN crgnMode;
        CombineMode cm;

        IntValueRecord es;
        es = (IntValueRecord)this.ReadStructure(pDataPtr, typeof(IntValueRecord));
        bool b = GdiNative.SelectClipPath(this.GetDeviceContext().GetHdc(), es.ihObject);
        CheckWin32Error(b);

        GraphicsPath currentPath = this.GetDeviceContext().GetCurrentPath();
        if (currentPath == null)
        {
            return;
        }

        // RGN_COPY becomes CombineMode.Replace; every other mode is cast to CombineMode by its
        // number. When there is no current path, the function has already returned after the
        // native clip call, and the managed clip is left unchanged.
        crgnMode = (COMBINE_RGN)es.ihObject;
        if (crgnMode == COMBINE_RGN.RGN_COPY)
        {
            cm = CombineMode.Replace;
        }
        else
        {
            cm = (CombineMode)crgnMode;
        }
        this.GetRenderer().SetClip(currentPath, cm);
    }

    /// <summary>
    /// Polygon16 record (EMR_POLYGON16)
    /// </summary>
    /// <param name="pDataPtr">pointer to a polygon record</param>
    private void Polygon16(IntPtr pDataPtr)
    {
        PolygonRecord pp = new PolygonRecord();
        pp = (PolygonRecord)this.ReadStructureFields(pDataPtr, pp);
        // The points are converted to device coordinates once, before either the path branch or
        // the drawing branch.
        PointF[] ppt = ToDevicePoints(pp.aPolygons);

        // Any exception raised while adding or drawing is caught and discarded, so it never
        // reaches the caller of this record handler.
        try
        {
            if (this.GetDeviceContext().GetbPath() == true)
            {
                this.GetDeviceContext().GetCurrentPath().AddPolygon(ppt);
                return;
            }

            GraphicsPath currentPath = new GraphicsPath(this.GetDeviceContext().GetPolyFillMode());
            currentPath.AddPolygon(ppt);

            if (this.GetDeviceContext().GetBrush() != null)
            {
                this.GetRenderer().OutLine(this.GetDeviceContext().GetBrush(), currentPath);
                // Only polygons filled with a brush record their vertical extent; stroke-only
                // polygons do not.
                RegisterVerticalSpan(ppt);
            }

            if (this.GetDeviceContext().GetPen() != null)
            {
                Color c = this.GetDeviceContext().GetPen().Color;
                // Pens with zero alpha, such as those made from PS_NULL above, skip the stroke.
                if (c.A != 0)
                {
                    this.GetRenderer().OutLine(this.GetDeviceContext().GetPen(), currentPath);
                }
            }
            currentPath.Dispose();
        }
        catch
        {
        }
    }

    /// <summary>
    /// Records the vertical extent covered by the points
    /// </summary>
    private void RegisterVerticalSpan(PointF[] points)
    {
        if (points == null)
        {
            return;
        }
        if (points.Length < 2)
        {
            return;
        }

        // Both bounds start at the first point, so else-if is enough. The height counts both end
        // rows; for example, Y values 10, 30 and 20 give minY 10 and a height of 21.
        float minY = points[0].Y;
        float maxY = points[0].Y;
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

        VerticalSpan span = new VerticalSpan(minY, maxY - minY + 1f);
        this.GetResourceTable().Add(span);
    }

    /// <summary>
    /// SetICMMode record (EMR_SETICMMODE)
    /// </summary>
    /// <param name="pDataPtr">pointer to an EMRSETICMMODE structure</param>
    private void SetICMMode(IntPtr pDataPtr)
    {
        IntValueRecord e;
        e = (IntValueRecord)this.ReadStructure(pDataPtr, typeof(IntValueRecord));

        GdiNative.SetICMMode(this.GetDeviceContext().GetHdc(), e.ihObject);
    }

    /// <summary>
    /// StretchBlt record (EMR_STRETCHBLT)
    /// </summary>
    private void StretchBlt(IntPtr pDataPtr)
    {
        //获取EMR到结构体emrStrech
        BitmapRecord emrStrech;
        emrStrech = (BitmapRecord)this.ReadStructure(pDataPtr, typeof(BitmapRecord));

        // When a bitmap is selected in the device context, that bitmap is drawn from the converted
        // source rectangle to the converted destination rectangle, and the record's own bitmap
        // data is ignored.
        if (this.GetDeviceContext().GetBitmap() != null)
        {
            //获取Source并转换
            RectangleF srcBounds = RectangleF.Empty;
            srcBounds.X = ToDeviceX((float)emrStrech.xSrc);
            srcBounds.Y = ToDeviceY((float)emrStrech.ySrc);
            srcBounds.Width = ToDeviceLengthX((float)emrStrech.cxSrc);
            srcBounds.Height = ToDeviceLengthY((float)emrStrech.cySrc);

            //获取Destination并转换
            RectangleF destBounds = RectangleF.Empty;
            destBounds.X = ToDeviceX((float)emrStrech.xDest);
            destBounds.Y = ToDeviceY((float)emrStrech.yDest);
            destBounds.Width = ToDeviceLengthX((float)emrStrech.cxDest);
            destBounds.Height = ToDeviceLengthY((float)emrStrech.cyDest);

            this.GetRenderer().OutLine((Image)this.GetDeviceContext().GetBitmap(), destBounds, srcBounds,
                this.GetDeviceContext().GetGraphics().PageUnit);
            return;
        }

        // offBmiSrc is counted from the start of the record; subtracting two DWORDs makes it
        // relative to pDataPtr, so an offset of 100 becomes 92.
        int bmiOffset = emrStrech.offBmiSrc - ByteSizes.SizeOfDword * 2;
        IntPtr pdata = new IntPtr(pDataPtr.ToInt64() + bmiOffset);

        BitmapHeader bh;
        bh = (BitmapHeader)this.ReadStructure(pdata, typeof(BitmapHeader));
        int dataoffset = emrStrech.offBitsSrc;
        uint databitCount = emrStrech.cbBitsSrc;

        Rectangle rectSrc = new Rectangle(emrStrech.xSrc, emrStrech.ySrc, emrStrech.cxSrc, emrStrech.cySrc);
        Rectangle rectDest = new Rectangle(emrStrech.xDest, emrStrech.yDest, emrStrech.cxDest, emrStrech.cyDest);
        // Both rectangles are converted to device space and then truncated to whole numbers before
        // the image is drawn.
        rectDest = Rectangle.Truncate(ToDeviceRect(rectDest));
        rectSrc = Rectangle.Truncate(ToDeviceRect(rectSrc));

        Image image = CreateimageByte(dataoffset, databitCount, pDataPtr, pdata, bh, emrStrech.iUsageSrc);
        // The Graphics object is used only to supply PageUnit to OutLine, and it is disposed
        // afterwards.
        Graphics g = Graphics.FromImage(image);

        // A span is registered only when the converted destination has positive height and does
        // not start at Y = 0.
        if (rectDest.Height > 0 && rectDest.Location.Y != 0)
        {
            Point location = rectDest.Location;
            VerticalSpan span = new VerticalSpan((float)location.Y, (float)rectDest.Height);
            this.GetResourceTable().Add(span);
        }

        this.GetRenderer().OutLine(image, (RectangleF)rectDest, (RectangleF)rectSrc, g.PageUnit);
        g.Dispose();
    }

    /// <summary>
    /// PolyBezier16 record (EMR_POLYBEZIER16)
    /// </summary>
    private void PolyBezier16(IntPtr pDataPtr)
    {
        PolyBezierRecord pb = new PolyBezierRecord();
        pb = (PolyBezierRecord)this.ReadStructureFields(pDataPtr, pb);
        // In path mode the points go into the current path. GDI+ expects 1 + 3n points for
        // AddBeziers, and the same layout is passed to DrawBeziers.
        PointF[] points = ConvertPoints(pb.points);

        if (this.GetDeviceContext().GetbPath())
        {
            this.GetDeviceContext().GetCurrentPath().AddBeziers(points);
            return;
        }

        if (this.GetDeviceContext().GetPen() != null)
        {
            this.GetRenderer().DrawBeziers(this.GetDeviceContext().GetPen(), points);
        }
    }
}
