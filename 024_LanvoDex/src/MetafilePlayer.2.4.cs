/*
 * Replays enhanced-metafile records onto a device-context wrapper, a native GDI handle and a
 * rendering surface. Pen and brush creation records become GDI+ objects stored in the device
 * context's object table under the record's index; select and delete records then look them up or
 * remove them by that index. Mapping, viewport, window and ICM records go straight to the native
 * handle, while path records keep a managed GraphicsPath and an "open" flag on the device context.
 * While that flag is set, the polygon, polypolygon and line handlers append their geometry to the
 * path; otherwise they fill with the current brush and stroke with the current pen.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.Native;

internal partial class MetafilePlayer : MetafilePlayerBase
{
    /// <summary>
    /// Builds a GDI+ pen from a pen-creation record and registers it in the object table under the
    /// record's pen index, so a later select record can make it current. The style word is split by
    /// masks: the pen type, the dash style in the low nibble, the end cap and the line join.
    /// </summary>
    private void ApplyPen(IntPtr pRecord)
    {
        Pen localPen;
        float fNewMiterLimit;
        bool bResult;
        PS_PEN_STYLE psStyle;
        PS_PEN_CAP_STYLE psEndCap;
        PS_PEN_JOIN_STYLE psJoin;
        LogPenRecord emrCreatePen = (LogPenRecord)ReadStructure(pRecord, typeof(LogPenRecord));
        PS_PEN_TYPE psType = (PS_PEN_TYPE)(emrCreatePen.PenStyle & 0x000F0000);
        float fWitdh = emrCreatePen.PenWidth;

        // Only geometric pens have their width scaled; other pen types keep the record's width.
        if (PS_PEN_TYPE.PS_GEOMETRIC == psType)
        {
            fWitdh = ScalePenWidth(fWitdh);
        }

        Color color = ColorTranslator.FromWin32(emrCreatePen.PenColor);
        localPen = new Pen(color, fWitdh);

        // The miter limit comes from the native device context rather than from the record, and it
        // is applied further down only if this query succeeded.
        bResult = Gdi32.GetMiterLimit(GetDeviceContext().GetHdc(), out fNewMiterLimit);
        psStyle = (PS_PEN_STYLE)(emrCreatePen.PenStyle & 0x0000000F);
        // Styles below PS_NULL are cast straight to DashStyle, so their numeric values must line
        // up with DashStyle's. A null pen keeps its width but becomes transparent, and styles
        // above PS_NULL leave the default solid dash.
        if (psStyle < PS_PEN_STYLE.PS_NULL)
        {
            localPen.DashStyle = (DashStyle)psStyle;
        }
        else if (psStyle == PS_PEN_STYLE.PS_NULL)
        {
            localPen.Color = Color.Transparent;
        }

        // Cap and join values that match none of the listed constants leave the GDI+ defaults on
        // the pen.
        psEndCap = (PS_PEN_CAP_STYLE)(emrCreatePen.PenStyle & 0x00000F00);
        if (PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND == psEndCap)
        {
            localPen.EndCap = LineCap.Round;
        }
        else if (PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE == psEndCap)
        {
            localPen.EndCap = LineCap.Square;
        }
        else if (PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT == psEndCap)
        {
            localPen.EndCap = LineCap.Flat;
        }

        psJoin = (PS_PEN_JOIN_STYLE)(emrCreatePen.PenStyle & 0x0000F000);
        if (PS_PEN_JOIN_STYLE.PS_JOIN_ROUND == psJoin)
        {
            localPen.LineJoin = LineJoin.Round;
        }
        else if (PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL == psJoin)
        {
            localPen.LineJoin = LineJoin.Bevel;
        }
        else if (PS_PEN_JOIN_STYLE.PS_JOIN_MITER == psJoin)
        {
            localPen.LineJoin = LineJoin.Miter;
        }
        if (true == bResult)
        {
            localPen.MiterLimit = fNewMiterLimit;
        }
        int Aj_Hand = emrCreatePen.PenIndex;
        GetDeviceContext().GetObjectTable().AddObject(localPen, Aj_Hand);
    }

    /// <summary>
    /// The first four bytes of the record data hold the object-table index. The object found there
    /// becomes current on the device context, and for a font holder its resource is also cached in
    /// scratchResource.
    /// </summary>
    private void SelectObjectByIndex(byte[] buffer)
    {
        int iBufferPosition;
        object obj;

        if (null == buffer) { throw new System.ArgumentNullException(PdfNamedAction.Decrypt("ð\u0002ÿ" + '\u008d' + "\u0015\u0011¡", 12)); }

        iBufferPosition = BitConverter.ToInt32(buffer, 0);

        obj = GetDeviceContext().GetObjectTable().GetObject(iBufferPosition);
        GetDeviceContext().Set(obj);

        if (obj is FontHolder)
        {
            scratchResource = ((FontHolder)obj).GetResource();
        }
    }

    /// <summary>
    /// Reads the object-table index from the first four bytes, removes that entry from the table
    /// and passes the removed object to the device context for deletion.
    /// </summary>
    private void DeleteObjectByIndex(byte[] buffer)
    {
        int iBufferPosition;
        object obj;

        if (null == buffer)
        {
            throw new ArgumentNullException();
        }

        iBufferPosition = BitConverter.ToInt32(buffer, 0);

        obj = GetDeviceContext().GetObjectTable().RemoveObject(iBufferPosition);
        GetDeviceContext().DeleteObject(obj);
    }

    /// <summary>
    /// Only solid, hatched and null brush styles produce a brush. Any other style adds nothing to
    /// the object table for this index.
    /// </summary>
    private void ApplyBrush(IntPtr pRecord)    //EMR_CREATEBRUSHINDIRECT
    {
        LogBrushRecord emrCreateBrush = (LogBrushRecord)ReadStructure(pRecord, typeof(LogBrushRecord));
        Brush localBrush = null;
        Color color = ColorTranslator.FromWin32(emrCreateBrush.LogBrush.Color);
        BS_BRUSH_STYLE bsBrushStyle = emrCreateBrush.LogBrush.Style;
        switch (bsBrushStyle)
        {
            case BS_BRUSH_STYLE.BS_SOLID:
                localBrush = new SolidBrush(color);
                break;
            // The hatch value is cast straight to HatchStyle. The background colour is read from
            // the native context when the record is played, so later background-colour changes do
            // not affect this brush.
            case BS_BRUSH_STYLE.BS_HATCHED:
                HatchStyle hatchStyle = (HatchStyle)((int)emrCreateBrush.LogBrush.Hatch);
                int bkColor = Gdi32.GetBkColor(GetDeviceContext().GetHdc());
                Color color_1 = ColorTranslator.FromWin32(bkColor);
                localBrush = new HatchBrush(hatchStyle, color, color_1);
                break;
            // Color.Empty has zero alpha, so filling with this brush leaves no visible paint.
            case BS_BRUSH_STYLE.BS_NULL:
                localBrush = new SolidBrush(Color.Empty);
                break;
        }
        if (null != localBrush)
        {
            int Aj_Hand = emrCreateBrush.BrushIndex;
            GetDeviceContext().GetObjectTable().AddObject(localBrush, Aj_Hand);
        }
    }

    private void SetPolyFillMode(IntPtr pRecord)    //EMR_SETPOLYFILLMODE
    {
        ModeRecord emrSetpolyfilmode = (ModeRecord)ReadStructure(pRecord, typeof(ModeRecord));
        // Metafile fill modes start at 1 and GDI+ FillMode starts at 0. For example, WINDING (2)
        // becomes 1, which is FillMode.Winding, and ALTERNATE (1) becomes 0, which is
        // FillMode.Alternate.
        FillMode fillMode = (FillMode)((int)emrSetpolyfilmode.Mode - 1);
        GetDeviceContext().Set(fillMode);
    }

    /// <summary>
    /// The record data is laid out as bounds, polygon count, total point count, one point count per
    /// polygon, and then the points as short or int pairs depending on isShort.
    /// </summary>
    private void PlayPolyPolygon(byte[] buffer, bool isShort)
    {
        if (null == buffer)
        {
            throw new ArgumentNullException();
        }

        int iBufferPosition = 0;
        int iIntSize = MetafilePlayerBase.IntSize;
        SkipBounds(buffer, ref iBufferPosition);
        int iPolyCount = BitConverter.ToInt32(buffer, iBufferPosition);
        iBufferPosition += iIntSize;
        int iPointCount = BitConverter.ToInt32(buffer, iBufferPosition);
        iBufferPosition += iIntSize;
        // The polygon count must fit as ints in the remaining bytes. For example, with 40 bytes
        // left and a 4-byte int, at most 10 polygons are accepted.
        if (iPolyCount < 0 || iPolyCount > (buffer.Length - iBufferPosition) / iIntSize)
        {
            throw new ArgumentException();
        }
        int[] polyPointCounts = ReadInt32Array(buffer, iPolyCount, ref iBufferPosition);
        int iPointSize = isShort ? 2 * sizeof(short) : 2 * iIntSize;
        // The point count is checked in the same way, using 4-byte points for short coordinates
        // and 8-byte points otherwise.
        if (iPointCount < 0 || iPointCount > (buffer.Length - iBufferPosition) / iPointSize)
        {
            throw new ArgumentException();
        }
        Point[] ptArray1 = ReadPoints(buffer, iPointCount, ref iBufferPosition, isShort);
        int iRemainingPoints = ptArray1.Length;
        // Checks that every per-polygon count is non-negative and that their running total never
        // exceeds the points read, so the slicing loop below cannot run past ptArray1.
        for (int i = 0; i < iPolyCount; ++i)
        {
            if (polyPointCounts[i] < 0 || polyPointCounts[i] > iRemainingPoints)
            {
                throw new ArgumentException();
            }
            iRemainingPoints -= polyPointCounts[i];
        }
        int iPointPosition1 = 0;
        GraphicsPath myPath = new GraphicsPath(GetDeviceContext().GetFillMode());

        for (int i = 0; i < iPolyCount; ++i)
        {
            int iPolyPointCount = polyPointCounts[i];
            PointF[] fSecondPointArray = new PointF[iPolyPointCount];
            int iPointArrayCount = 0;
            bool bMoveToEx = false;
            int iPointPosition2 = iPointPosition1;
            int iPointPositionEnd = iPointPosition1 + iPolyPointCount;
            // Copies this polygon's slice of points and sets bMoveToEx when any point differs from
            // the one before it. Polygons with zero points, one point, or only identical points
            // are therefore not added.
            for (int iPoint = iPointPosition2; iPoint < iPointPositionEnd; ++iPoint)
            {
                PointF fCurrentPt = ptArray1[iPoint];
                fSecondPointArray[iPointArrayCount] = fCurrentPt;
                if (iPointArrayCount > 0)
                {
                    PointF fSecondPt = fSecondPointArray[iPointArrayCount - 1];
                    if (fSecondPt != fCurrentPt)
                    {
                        bMoveToEx = true;
                    }
                }
                iPointArrayCount++;
            }

            iPointPosition1 += iPointArrayCount;
            // Each accepted polygon becomes its own closed figure, so separate polygons are not
            // joined to one another.
            if (true == bMoveToEx)
            {
                myPath.AddPolygon(fSecondPointArray);
                myPath.CloseFigure();
            }
        }

        // While a path is open the geometry only goes into the device context's path, and nothing
        // is drawn now.
        if (true == GetDeviceContext().IsPathOpen())
        {
            GetDeviceContext().GetPath().AddPath(myPath, false);
        }
        else
        {
            if (null != GetDeviceContext().GetBrush())
            {
                // Winding fills render the path directly, while alternate fills render through a
                // Region built from the path.
                if (FillMode.Winding == GetDeviceContext().GetFillMode())
                {
                    GetGraphics().Render(GetDeviceContext().GetBrush(), myPath);
                }
                else if (FillMode.Alternate == GetDeviceContext().GetFillMode())
                {
                    GetGraphics().Render(GetDeviceContext().GetBrush(), new Region(myPath));
                }
            }

            if (null != GetDeviceContext().GetPen())
            {
                GetGraphics().Render(GetDeviceContext().GetPen(), myPath);
            }
        }
        // The temporary path is disposed in both branches, including after it has been appended to
        // the open path.
        myPath.Dispose();
    }

    private void SetMapMode(IntPtr pRecord) //EMR_SETMAPMODE
    {
        ModeRecord emrSetmapmode = (ModeRecord)ReadStructure(pRecord, typeof(ModeRecord));
        // Mapping-mode, window and viewport records are only forwarded to the native context.
        // Their return values are not checked, unlike the scale records below.
        Gdi32.SetMapMode(GetDeviceContext().GetHdc(), emrSetmapmode.Mode);
    }

    private void SetWindowOrg(IntPtr pRecord) //EMR_SETWINDOWORGEX
    {
        ExtentRecord emrSetworgex = (ExtentRecord)ReadStructure(pRecord, typeof(ExtentRecord));
        SizeRecord pt = emrSetworgex.Extent;

        NativePoint szOldWExt = new NativePoint();
        // The new window origin is taken from the record's Cx and Cy fields.
        Gdi32.SetWindowOrgEx(GetDeviceContext().GetHdc(), pt.Cx, pt.Cy, ref szOldWExt);
    }

    private void SetWindowExt(IntPtr pRecord) //EMR_SETWINDOWEXTEX
    {
        ExtentRecord emrSetwextex = (ExtentRecord)ReadStructure(pRecord, typeof(ExtentRecord));
        SizeRecord size = emrSetwextex.Extent;

        SizeRecord szOldVExt = new SizeRecord();
        Gdi32.SetWindowExtEx(GetDeviceContext().GetHdc(), size.Cx, size.Cy, ref szOldVExt);
    }

    private void SetViewportOrg(IntPtr pRecord) //EMR_SETVIEWPORTORGEX
    {
        ViewportOriginRecord emrSetVorgex = (ViewportOriginRecord)ReadStructure(pRecord, typeof(ViewportOriginRecord));
        NativePoint xPoint = emrSetVorgex.Origin;
        NativePoint ptOldVPOrg = new NativePoint();
        Gdi32.SetViewportOrgEx(GetDeviceContext().GetHdc(), xPoint.X, xPoint.Y, ref ptOldVPOrg);
    }

    private void SetViewportExt(IntPtr pRecord) //EMR_SETVIEWPORTEXTEX
    {
        ExtentRecord emrSetvexex = (ExtentRecord)ReadStructure(pRecord, typeof(ExtentRecord));
        SizeRecord size = emrSetvexex.Extent;
        SizeRecord szOldVPExt = new SizeRecord();
        Gdi32.SetViewportExtEx(GetDeviceContext().GetHdc(), size.Cx, size.Cy, ref szOldVPExt);
    }

    /// <summary>
    /// Returns true only when both dimensions are at most 1. For example, (0, -3) gives true and
    /// (1, 5) gives false.
    /// </summary>
    private bool IsUnitSize(SizeRecord size)
    {
        if ((size.Cx <= 1) && (size.Cy <= 1))
            return true;
        else
            return false;
    }

    private void ScaleViewportExt(IntPtr pRecord) //EMR_SCALEVIEWPORTEXTEX
    {
        ScaleExtentRecord emrSvpext = (ScaleExtentRecord)ReadStructure(pRecord, typeof(ScaleExtentRecord));

        SizeRecord szlOldVPExt;
        szlOldVPExt = default(SizeRecord);
        // The native call scales the current viewport extent by XNum/XDenom and YNum/YDenom, and
        // VerifyResult receives its success flag.
        bool bResult = Gdi32.ScaleViewportExtEx(GetDeviceContext().GetHdc(), emrSvpext.XNum, emrSvpext.XDenom, emrSvpext.YNum, emrSvpext.YDenom, ref szlOldVPExt);

        MetafilePlayerBase.VerifyResult(bResult);
    }

    private void ScaleWindowExt(IntPtr pRecord) //EMR_SCALEWINDOWEXTEX
    {
        ScaleExtentRecord emrSWExt = (ScaleExtentRecord)ReadStructure(pRecord, typeof(ScaleExtentRecord));

        SizeRecord szlOldVExt;
        szlOldVExt = default(SizeRecord);
        bool bResult = Gdi32.ScaleWindowExtEx(GetDeviceContext().GetHdc(), emrSWExt.XNum, emrSWExt.XDenom, emrSWExt.YNum, emrSWExt.YDenom, ref szlOldVExt);

        MetafilePlayerBase.VerifyResult(bResult);
    }

    /// <summary>
    /// Starts the native path and then a managed path that uses the current fill mode. The path is
    /// set before the open flag so that handlers which see the flag can append to a non-null path.
    /// </summary>
    private void BeginPath(IntPtr pRecord) //EMR_BEGINPATH
    {
        bool bResult = Gdi32.BeginPath(GetDeviceContext().GetHdc());
        MetafilePlayerBase.VerifyResult(bResult);

        FillMode fill = GetDeviceContext().GetFillMode();
        GraphicsPath localPath = new GraphicsPath(fill);
        GetDeviceContext().Set(localPath);
        GetDeviceContext().Set(true);
    }

    private void MoveTo(IntPtr pRecord) //EMR_MOVETOEX
    {
        PointArgRecord emr_moveto = (PointArgRecord)ReadStructure(pRecord, typeof(PointArgRecord));
        NativePoint pt = emr_moveto.Point;
        // The current point is stored in logical coordinates without transformation. LineTo
        // transforms it when it reads it back.
        GetDeviceContext().Set(NativePoint.ToPointF(pt));
    }

    private void LineTo(IntPtr pRecord) // EMR_LINETO
    {
        PointArgRecord emrLineto = (PointArgRecord)ReadStructure(pRecord, typeof(PointArgRecord));
        NativePoint pt = emrLineto.Point;
        PointF ptStart = GetDeviceContext().GetCurrentPoint();
        PointF ptEnd = new PointF(pt.X, pt.Y);

        // Want the line to pass thru the middle of the points
        ptStart = TransformPoint(ptStart);

        ptStart.X += GetDeviceContext().GetPen().Width / (float)2;
        ptStart.Y += GetDeviceContext().GetPen().Width / (float)2;
        ptEnd = TransformPoint(ptEnd);
        ptEnd.X += GetDeviceContext().GetPen().Width / (float)2;
        ptEnd.Y += GetDeviceContext().GetPen().Width / (float)2;

        // Also draws the line on the native context so its current position follows the record.
        bool bResult = Gdi32.LineTo(GetDeviceContext().GetHdc(), pt.X, pt.Y);
        MetafilePlayerBase.VerifyResult(bResult);

        if (true == GetDeviceContext().IsPathOpen())
        {
            GetDeviceContext().GetPath().AddLine(ptStart, ptEnd);
        }
        else if (null != GetDeviceContext().GetPen())
        {
            PointF[] pts = new PointF[] { ptStart, ptEnd };
            GetGraphics().Render(GetDeviceContext().GetPen(), pts);
        }
    }

    /// <summary>
    /// Ends the native path and clears the open flag but keeps the managed path, so a following
    /// clip-path record can still use it.
    /// </summary>
    private void EndPath(IntPtr pRecord) //EMR_ENDPATH
    {
        bool bResult = Gdi32.EndPath(GetDeviceContext().GetHdc());
        MetafilePlayerBase.VerifyResult(bResult);
        GetDeviceContext().Set(false);
    }

    /// <summary>
    /// Unlike EndPath, this also discards the managed path, so a later SelectClipPath finds none
    /// and returns early.
    /// </summary>
    private void AbortPath(IntPtr pRecord) //EMR_ABORTPATH
    {
        bool bResult = Gdi32.AbortPath(GetDeviceContext().GetHdc());
        MetafilePlayerBase.VerifyResult(bResult);
        GraphicsPath localPath = GetDeviceContext().GetPath();
        if (null != localPath)
        {
            GetDeviceContext().Set((GraphicsPath)null);
        }
        GetDeviceContext().Set(false);
    }

    private void SelectClipPath(IntPtr pRecord) //EMR_SELECTCLIPPATH
    {
        ModeRecord emrSlctplp = (ModeRecord)ReadStructure(pRecord, typeof(ModeRecord));
        bool bResult = Gdi32.SelectClipPath(GetDeviceContext().GetHdc(), emrSlctplp.Mode);
        MetafilePlayerBase.VerifyResult(bResult);
        GraphicsPath localPath = GetDeviceContext().GetPath();
        if (null == localPath)
        {
            return;
        }
        // RGN_COPY maps to 0, which is CombineMode.Replace, and other modes are cast through
        // unchanged. For example, RGN_AND (1) gives Intersect, RGN_OR (2) gives Union, RGN_XOR (3)
        // gives Xor and RGN_DIFF (4) gives Exclude.
        COMBINE_RGN crMode = (COMBINE_RGN)emrSlctplp.Mode;
        int iCombine = 0;
        if (COMBINE_RGN.RGN_COPY != crMode)
        {
            iCombine = (int)crMode;
        }
        GetGraphics().Render(localPath, (CombineMode)iCombine);
    }

    private void PaintPolygon(IntPtr pRecord) //EMR_POLYGON
    {
        GraphicsPath localPath = default(GraphicsPath);
        PolygonRecord polygon = (PolygonRecord)ReadStructure(pRecord, typeof(PolygonRecord));
        // The points are transformed before use, both when they are appended to an open path and
        // when they are drawn directly.
        PointF[] pointArray = TransformPoints(polygon.Points);
        try
        {
            if (true == GetDeviceContext().IsPathOpen())
            {
                GetDeviceContext().GetPath().AddPolygon(pointArray);
                return;
            }

            localPath = new GraphicsPath(GetDeviceContext().GetFillMode());
            localPath.AddPolygon(pointArray);

            // A vertical span is recorded only when a brush fills the polygon. A stroke on its own
            // records none.
            if (null != GetDeviceContext().GetBrush())
            {
                GetGraphics().Render(GetDeviceContext().GetBrush(), localPath);
                AddVerticalSpan(pointArray);
            }

            if (null != GetDeviceContext().GetPen())
            {
                Pen pen = GetDeviceContext().GetPen();
                // Skips stroking with a fully transparent pen, such as the one ApplyPen builds for
                // a null pen style.
                if (0 != pen.Color.A)
                {
                    GetGraphics().Render(pen, localPath);
                }
            }

            localPath.Dispose();
        }
        catch
        {
        }
    }

    /// <summary>
    /// Records the polygon's vertical extent in the path table. Null input or fewer than two points
    /// records nothing.
    /// </summary>
    private void AddVerticalSpan(PointF[] points)
    {
        float fMaxY = default(float);
        float fMinY = default(float);
        int i;

        if (null != points)
        {
            if (points.Length >= 2)
            {
                fMaxY = points[0].Y;
                fMinY = points[0].Y;
                for (i = 1; i < points.Length; ++i)
                {
                    if (points[i].Y > fMaxY)
                    {
                        fMaxY = points[i].Y;
                    }

                    if (points[i].Y < fMinY)
                    {
                        fMinY = points[i].Y;
                    }
                }

                // The height counts both end rows. For example, Y values 10, 25 and 14 give a
                // minimum of 10 and a height of 25 - 10 + 1 = 16.
                VerticalExtent rect = new VerticalExtent(fMinY, fMaxY - fMinY + 1);
                GetPathTable().AddSpan(rect);
            }
        }
    }

    private void SetIcmMode(IntPtr pRecord)    //EMR_SETICMMODE
    {
        ModeRecord emrSicmod = (ModeRecord)ReadStructure(pRecord, typeof(ModeRecord));
        // The ICM mode is only forwarded to the native context, and its return value is not
        // checked.
        Gdi32.SetICMMode(GetDeviceContext().GetHdc(), emrSicmod.Mode);
    }
}
