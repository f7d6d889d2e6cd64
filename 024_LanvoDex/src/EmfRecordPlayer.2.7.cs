/*
 * Replays individual enhanced-metafile records against two targets: the native device context from
 * GetHdc, whose mapping mode, window, viewport, path and clip state are updated through GdiNative
 * calls, and a managed renderer that receives System.Drawing pens, brushes, paths and images.
 * Records arrive either as an unmanaged pointer read into a structure or as a byte array parsed by
 * offset. Pens and brushes are stored in the context's object table under the record's index, then
 * fetched by SelectGdiObject or removed by DeleteGdiObject. Most drawing methods check IsInPath
 * first, so between PlayBeginPath and PlayEndPath geometry goes into the context's GraphicsPath
 * instead of being rendered.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Native;

internal partial class EmfRecordPlayer : RenderBase
{
    /// <summary>
    /// Builds a GDI+ pen from a pen record and stores it in the object table under the record's
    /// object index. The Style field is split by masks into pen type, dash style, join style and
    /// end cap, and each part is decoded on its own.
    /// </summary>
    private void PlayCreatePen(IntPtr lpHTableEntry)
    {
        Pen penRecord;
        float width = 0f;
        bool isMiterLimit = false;

        PenRecord2 gdiHandle = default(PenRecord2);
        gdiHandle = (PenRecord2)ReadStructureFields(lpHTableEntry, gdiHandle);
        PS_PEN_TYPE type = (PS_PEN_TYPE)(gdiHandle.Style & 0xF0000);
        width = gdiHandle.Width;

        // Only geometric pens have their width converted with DeviceWidth; any other pen type
        // keeps the record width unchanged.
        if (type == PS_PEN_TYPE.PS_GEOMETRIC)
        {
            width = DeviceWidth(width);
        }

        Color colorgdi = ColorTranslator.FromWin32(gdiHandle.ColorRef);
        penRecord = new Pen(colorgdi, width);
        // The miter limit comes from the current device context, not from the record; if
        // GetMiterLimit fails, the pen keeps its GDI+ default.
        isMiterLimit = GdiNative.GetMiterLimit(GetGraphicsContext().GetHdc(), out float limit);
        if (isMiterLimit)
        {
            penRecord.MiterLimit = limit;
        }

        PS_PEN_STYLE penStyle = (PS_PEN_STYLE)(gdiHandle.Style & 0xF);
        // Styles numerically below PS_NULL are cast straight to DashStyle, relying on the two
        // enums sharing those numeric values; PS_NULL gives a transparent pen, and higher values
        // leave the pen solid.
        if (penStyle < PS_PEN_STYLE.PS_NULL)
        {
            penRecord.DashStyle = (DashStyle)penStyle;
        }
        else if (penStyle == PS_PEN_STYLE.PS_NULL)
        {
            penRecord.Color = Color.Transparent;
        }

        PS_PEN_JOIN_STYLE joinStyle = (PS_PEN_JOIN_STYLE)(gdiHandle.Style & 0xF000);
        // An unrecognized join value leaves the GDI+ default LineJoin in place.
        switch (joinStyle)
        {
            case PS_PEN_JOIN_STYLE.PS_JOIN_ROUND:
                penRecord.LineJoin = LineJoin.Round;
                break;
            case PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL:
                penRecord.LineJoin = LineJoin.Bevel;
                break;
            case PS_PEN_JOIN_STYLE.PS_JOIN_MITER:
                penRecord.LineJoin = LineJoin.Miter;
                break;
            default:
                break;
        }

        PS_PEN_CAP_STYLE endCap = (PS_PEN_CAP_STYLE)(gdiHandle.Style & 0xF00);

        // Only EndCap is set from the record; StartCap keeps its default.
        switch (endCap)
        {
            case PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND:
                penRecord.EndCap = LineCap.Round;
                break;
            case PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE:
                penRecord.EndCap = LineCap.Square;
                break;
            case PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT:
                penRecord.EndCap = LineCap.Flat;
                break;
            default:
                break;
        }

        int windowId = gdiHandle.ObjectIndex;
        GetGraphicsContext().GetObjectTable().SetObject(penRecord, windowId);
    }

    /// <summary>
    /// Reads the first four bytes of the record as the table index, removes that entry from the
    /// object table and hands the removed object to ReleaseObject. A null record throws.
    /// </summary>
    private void DeleteGdiObject(byte[] recordBits)
    {
        if (recordBits == null)
        {
            throw new ArgumentNullException();
        }

        int index = BitConverter.ToInt32(recordBits, 0);
        Object objRecord = GetGraphicsContext().GetObjectTable().RemoveObject(index);

        GetGraphicsContext().ReleaseObject(objRecord);
    }

    /// <summary>
    /// Looks up the object at the index in the first four bytes and hands it to the context's
    /// SetObject without removing it from the table; a FontHolder additionally updates currentFont.
    /// A null record throws.
    /// </summary>
    private void SelectGdiObject(byte[] recordBits)
    {
        if (recordBits == null)
        {
            throw new ArgumentNullException();
        }

        int index = BitConverter.ToInt32(recordBits, 0);
        Object objRecord = GetGraphicsContext().GetObjectTable().GetObject(index);
        GetGraphicsContext().SetObject(objRecord);

        if (objRecord is FontHolder)
        {
            currentFont = (objRecord as FontHolder).GetFont();
        }
    }

    /// <summary>
    /// Creates a brush for hatched, solid or null styles and stores it under the record's index.
    /// Any other style leaves brush null, so the method returns and nothing is written to the
    /// table.
    /// </summary>
    private void PlayCreateBrush(IntPtr lpHTableEntry)
    {
        BrushRecord gdiHandle = (BrushRecord)ReadStructure(lpHTableEntry, typeof(BrushRecord));

        System.Drawing.Brush brush = null;
        Color c = ColorTranslator.FromWin32(gdiHandle.LogBrush.ColorRef);
        BS_BRUSH_STYLE style = gdiHandle.LogBrush.Style;
        switch (style)
        {
            case BS_BRUSH_STYLE.BS_HATCHED:

                // The hatch value is cast directly to HatchStyle, so it relies on matching numeric
                // values. The background color is read from the device context when the brush is
                // created, not when it is later used.
                HatchStyle hatch = (HatchStyle)gdiHandle.LogBrush.Hatch;

                int bkColor = GdiNative.GetBkColor(GetGraphicsContext().GetHdc());
                Color bk = ColorTranslator.FromWin32(bkColor);
                brush = new HatchBrush(hatch, c, bk);
                break;
            case BS_BRUSH_STYLE.BS_SOLID:
                brush = new SolidBrush(c);
                break;
            case BS_BRUSH_STYLE.BS_NULL:
                // A null brush becomes a solid brush of Color.Empty, which is transparent, so
                // fills with it show nothing.
                brush = new SolidBrush(Color.Empty);
                break;
        }

        if (brush == null)
        {
            return;
        }

        int index = gdiHandle.ObjectIndex;
        GetGraphicsContext().GetObjectTable().SetObject(brush, index);
    }

    private void PlaySetPolyFillMode(IntPtr recordBits)
    {
        ModeRecord polygonFillInfo = (ModeRecord)ReadStructure(recordBits, typeof(ModeRecord));

        // The record uses GDI fill modes (ALTERNATE = 1, WINDING = 2) while FillMode has Alternate
        // = 0 and Winding = 1, so subtracting one maps 1 to Alternate and 2 to Winding.
        System.Drawing.Drawing2D.FillMode fillMode = (FillMode)(polygonFillInfo.Mode - 1);

        GetGraphicsContext().SetObject(fillMode);
    }

    /// <summary>
    /// Parses a bounds rectangle, the polygon count, the total point count, one point count per
    /// polygon and then the flattened point list; isYReverse is passed on to ReadPointArray.
    /// </summary>
    private void RecordPolypolygon(byte[] recordBits, bool isYReverse)
    {
        if (recordBits == null)
        {
            throw new ArgumentNullException();
        }

        int offset = 0, nextuShort32 = RenderBase.DwordSize;
        ReadRectData(recordBits, ref offset);
        int numberOfPolygons = BitConverter.ToInt32(recordBits, offset);
        offset += nextuShort32;
        int numberOfPoints = BitConverter.ToInt32(recordBits, offset);
        offset += nextuShort32;
        int[] pCountBuffer = ReadIntArray(recordBits, numberOfPolygons, ref offset);
        Point[] pPointBuffer = ReadPointArray(recordBits, numberOfPoints, ref offset, isYReverse);

        // k is the start of the current polygon in the flattened buffer; with counts {3, 4}, the
        // first polygon uses points 0 to 2 and the second uses 3 to 6.
        int k = 0;
        GraphicsPath path = new GraphicsPath(GetGraphicsContext().GetFillMode());
        for (int x = 0; x < numberOfPolygons; x++)
        {
            int count = pCountBuffer[x];

            PointF[] points = new PointF[count];
            int pointIndex = 0;
            // hasDistinctPoints becomes true only when some point differs from its predecessor, so
            // polygons with zero points, one point or all-identical points are skipped.
            bool hasDistinctPoints = false;
            int tindex = k;
            int tindex1 = (k + count);
            for (int y = tindex; y < tindex1; y++)
            {
                PointF p1 = (PointF)pPointBuffer[y];
                points[pointIndex] = p1;
                if (pointIndex > 0 && points[pointIndex - 1] != p1)
                {
                    hasDistinctPoints = true;
                }
                pointIndex++;
            }

            if (hasDistinctPoints)
            {
                path.AddPolygon(points);
                path.CloseFigure();
            }
            k += count;
        }

        // While a path is open, the polygons are appended to it unconnected and nothing is drawn.
        if (GetGraphicsContext().IsInPath())
        {
            GetGraphicsContext().GetPath().AddPath(path, false);
        }
        else
        {
            // Winding fill is painted with FillPath, while alternate fill is painted through a
            // Region built from the path.
            if (GetGraphicsContext().GetBrush() != null && GetGraphicsContext().GetFillMode() == FillMode.Winding)
            {
                GetRenderer().FillPath(GetGraphicsContext().GetBrush(), path);
            }
            else if (GetGraphicsContext().GetBrush() != null && GetGraphicsContext().GetFillMode() == FillMode.Alternate)
            {
                GetRenderer().FillRegion(GetGraphicsContext().GetBrush(), new Region(path));
            }

            if (GetGraphicsContext().GetPen() != null)
            {
                GetRenderer().DrawPath(new Pen(GetGraphicsContext().GetBrush()), path);
            }
        }
        path.Dispose();
    }

    /// <summary>
    /// Forwards the mapping mode to the native device context only.
    /// </summary>
    private void PlaySetMapMode(IntPtr recordBits)
    {
        ModeRecord setMapMode = (ModeRecord)ReadStructure(recordBits, typeof(ModeRecord));

        GdiNative.SetMapMode(GetGraphicsContext().GetHdc(), setMapMode.Mode);
    }

    /// <summary>
    /// The SizeRecord's Cx and Cy are used as the x and y of the new window origin; the previous
    /// origin written into pt is not used.
    /// </summary>
    private void PlaySetWindowOrigin(IntPtr recordBits)
    {
        SizeRecord windowOrg = (SizeRecord)ReadStructure(recordBits, typeof(SizeRecord));

        SizeData size = windowOrg.Size;
        PointData pt = default(PointData);
        GdiNative.SetWindowOrgEx(GetGraphicsContext().GetHdc(), size.Cx, size.Cy, ref pt);
    }

    private void PlaySetWindowExtent(IntPtr recordBits)
    {
        SizeRecord windowExt = (SizeRecord)ReadStructure(recordBits, typeof(SizeRecord));

        SizeData size = windowExt.Size;
        SizeData size1 = default(SizeData);
        GdiNative.SetWindowExtEx(GetGraphicsContext().GetHdc(), size.Cx, size.Cy, ref size1);
    }

    private void PlaySetViewportOrigin(IntPtr recordBits)
    {
        OriginRecord viewOrg = (OriginRecord)ReadStructure(recordBits, typeof(OriginRecord));

        PointData pt = viewOrg.Origin;
        PointData lpoint = default(PointData);
        GdiNative.SetViewportOrgEx(GetGraphicsContext().GetHdc(), pt.X, pt.Y, ref lpoint);
    }

    private void PlaySetViewportExtent(IntPtr recordBits)
    {
        SizeRecord viewExt = (SizeRecord)ReadStructure(recordBits, typeof(SizeRecord));

        SizeData size = viewExt.Size;
        SizeData size1 = default(SizeData);
        GdiNative.SetViewportExtEx(GetGraphicsContext().GetHdc(), size.Cx, size.Cy, ref size1);
    }

    /// <summary>
    /// Returns true when both extents are at most one, which includes zero and negative values: (1,
    /// -1) gives true and (2, 1) gives false.
    /// </summary>
    private bool IsUnitExtent(SizeData size)
    {
        bool isUnitExtent;
        if ((size.Cx <= 1) && (size.Cy <= 1))
        {
            isUnitExtent = true;
        }
        else
        {
            isUnitExtent = false;
        }
        return isUnitExtent;
    }

    /// <summary>
    /// The native call multiplies the current viewport extents by XNum/XDenom and YNum/YDenom; the
    /// resulting size is discarded and only the success flag is checked.
    /// </summary>
    private void PlayScaleViewportExtent(IntPtr recordBits)
    {
        ScaleExtentRecord ex = (ScaleExtentRecord)ReadStructure(recordBits, typeof(ScaleExtentRecord));

        SizeData size = default(SizeData);
        bool ret = GdiNative.ScaleViewportExtEx(
            GetGraphicsContext().GetHdc(),
            ex.XNum,
            ex.XDenom,
            ex.YNum,
            ex.YDenom,
            ref size
            );
        RenderBase.CheckResult(ret);
    }

    private void PlayScaleWindowExtent(IntPtr recordBits)
    {
        ScaleExtentRecord ex = (ScaleExtentRecord)ReadStructure(recordBits, typeof(ScaleExtentRecord));

        SizeData size = default(SizeData);
        bool ret = GdiNative.ScaleWindowExtEx(
            GetGraphicsContext().GetHdc(),
            ex.XNum,
            ex.XDenom,
            ex.YNum,
            ex.YDenom,
            ref size
            );
        RenderBase.CheckResult(ret);
    }

    /// <summary>
    /// Order matters: the native path is opened first, then a fresh GraphicsPath with the current
    /// fill mode is stored, and finally the bool passed to SetObject marks the path as open.
    /// PlayEndPath and PlayAbortPath pass false.
    /// </summary>
    private void PlayBeginPath(IntPtr recordBits)
    {
        bool isSuccess = GdiNative.BeginPath(GetGraphicsContext().GetHdc());
        RenderBase.CheckResult(isSuccess);

        FillMode fillMode = GetGraphicsContext().GetFillMode();
        GetGraphicsContext().SetObject(new GraphicsPath(fillMode));
        GetGraphicsContext().SetObject(true);
    }

    /// <summary>
    /// Stores the record point in the context through SetObject; PlayLineTo reads its start from
    /// GetCurrentPosition. There is no native MoveToEx call here.
    /// </summary>
    private void PlayMoveTo(IntPtr recordBits)
    {
        PointRecord moveTo = (PointRecord)ReadStructure(recordBits, typeof(PointRecord));

        PointData pt = moveTo.Point;
        GetGraphicsContext().SetObject(PointData.ToPoint(pt));
    }

    /// <summary>
    /// Both endpoints are converted to device space and shifted by half the pen width in x and y;
    /// for example, a pen of width 4 moves each point by 2. The native LineTo still receives the
    /// untransformed record coordinates.
    /// </summary>
    private void PlayLineTo(IntPtr recordBits)
    {
        PointRecord lineTo = (PointRecord)ReadStructure(recordBits, typeof(PointRecord));
        PointData pt = lineTo.Point;

        PointF ptFrom = GetGraphicsContext().GetCurrentPosition();
        PointF ptTo = new PointF(pt.X, pt.Y);

        ptFrom = ToDevicePoint(ptFrom);
        ptFrom.X += GetGraphicsContext().GetPen().Width / 2;
        ptFrom.Y += GetGraphicsContext().GetPen().Width / 2;

        ptTo = ToDevicePoint(ptTo);
        ptTo.X += GetGraphicsContext().GetPen().Width / 2;
        ptTo.Y += GetGraphicsContext().GetPen().Width / 2;

        bool isSuccess = GdiNative.LineTo(GetGraphicsContext().GetHdc(), pt.X, pt.Y);
        RenderBase.CheckResult(isSuccess);
        // Inside a path, the line is added to the path and the method returns before the pen
        // check, so nothing is drawn.
        if (GetGraphicsContext().IsInPath())
        {
            GetGraphicsContext().GetPath().AddLine(ptFrom, ptTo);
            return;
        }

        if (GetGraphicsContext().GetPen() == null)
        {
            return;
        }

        PointF[] pointLines = new PointF[] { ptFrom, ptTo };

        //Output the line
        GetRenderer().DrawLines(GetGraphicsContext().GetPen(), pointLines);
    }

    /// <summary>
    /// Closes the native path and clears the open flag, but the managed GraphicsPath stays in the
    /// context so PlaySelectClipPath can use it.
    /// </summary>
    private void PlayEndPath(IntPtr recordBits)
    {
        bool isSuccess = GdiNative.EndPath(GetGraphicsContext().GetHdc());
        RenderBase.CheckResult(isSuccess);
        GetGraphicsContext().SetObject(false);
    }

    /// <summary>
    /// Abandons the native path, drops the managed path by setting it to null and clears the open
    /// flag.
    /// </summary>
    private void PlayAbortPath(IntPtr recordBits)
    {
        GraphicsPath pth;
        bool isSuccess = GdiNative.AbortPath(GetGraphicsContext().GetHdc());
        RenderBase.CheckResult(isSuccess);

        pth = GetGraphicsContext().GetPath();

        if (pth != null)
        {
            GetGraphicsContext().SetObject((GraphicsPath)null);
        }

        GetGraphicsContext().SetObject(false);
    }

    /// <summary>
    /// Applies the clip natively first and then to the renderer, but only if a managed path exists;
    /// otherwise only the device context clip changes.
    /// </summary>
    private void PlaySelectClipPath(IntPtr recordBits)
    {
        ModeRecord eregion = (ModeRecord)ReadStructure(recordBits, typeof(ModeRecord));

        bool isSuccess = GdiNative.SelectClipPath(GetGraphicsContext().GetHdc(), eregion.Mode);
        RenderBase.CheckResult(isSuccess);
        GraphicsPath pth = GetGraphicsContext().GetPath();

        if (pth != null)
        {
            COMBINE_RGN comRgn = (COMBINE_RGN)eregion.Mode;
            int modenum = 0;
            // GDI region modes are translated to the matching CombineMode; any unknown value is
            // passed through as its own number.
            switch (comRgn)
            {
                case COMBINE_RGN.RGN_OR:
                    modenum = (int)CombineMode.Union;
                    break;
                case COMBINE_RGN.RGN_AND:
                    modenum = (int)CombineMode.Intersect;
                    break;
                case COMBINE_RGN.RGN_XOR:
                    modenum = (int)CombineMode.Xor;
                    break;
                case COMBINE_RGN.RGN_DIFF:
                    modenum = (int)CombineMode.Exclude;
                    break;
                case COMBINE_RGN.RGN_COPY:
                    modenum = (int)CombineMode.Replace;
                    break;
                default:
                    modenum = (int)comRgn;
                    break;
            }
            CombineMode modenum1 = (CombineMode)modenum;
            GetRenderer().SetClip(pth, modenum1);
        }
    }

    /// <summary>
    /// Adds the polygon to an open path or, when no path is open, fills it with the current brush
    /// and outlines it with the current pen. Any exception during this is caught and ignored, so a
    /// bad record draws nothing instead of stopping playback.
    /// </summary>
    private void PlayPolygon(IntPtr recordBits)
    {
        PolygonRecord polygon = default(PolygonRecord);
        polygon = (PolygonRecord)ReadStructureFields(recordBits, polygon);
        PointF[] points = ToPointFArray(polygon.Points);

        try
        {
            if (GetGraphicsContext().IsInPath())
            {
                GetGraphicsContext().GetPath().AddPolygon(points);
                return;
            }

            GraphicsPath path = new GraphicsPath(GetGraphicsContext().GetFillMode());
            path.AddPolygon(points);

            if (GetGraphicsContext().GetBrush() != null)
            {
                GetRenderer().FillPath(GetGraphicsContext().GetBrush(), path);
                // A span covering the polygon's vertical extent is recorded only when the polygon
                // was filled.
                AddScanlineSpans(points);
            }

            if (GetGraphicsContext().GetPen() != null)
            {
                Color penColor = GetGraphicsContext().GetPen().Color;
                // Pens with zero alpha, such as those made for PS_NULL, are skipped so no outline
                // is drawn.
                if (penColor.A != 0)
                {
                    GetRenderer().DrawPath(GetGraphicsContext().GetPen(), path);
                }
            }
            path.Dispose();
        }
        catch
        {
        }
    }

    /// <summary>
    /// Records one span from the lowest to the highest Y of the points; for Y values 10, 30 and 20
    /// the span starts at 10 with height 30 - 10 + 1 = 21. A null array or one with fewer than two
    /// points adds nothing.
    /// </summary>
    private void AddScanlineSpans(PointF[] points)
    {
        if (points == null)
        {
            return;
        }

        if (points.Length < 2)
        {
            return;
        }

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

        ScanSpan span = new ScanSpan(minY, maxY - minY + 1f);
        GetPenObject().AddSpan(span);
    }

    private void PlaySetIcmMode(IntPtr recordBits)
    {
        ModeRecord icmSet = (ModeRecord)ReadStructure(recordBits, typeof(ModeRecord));
        GdiNative.SetICMMode(GetGraphicsContext().GetHdc(), icmSet.Mode);
    }

    /// <summary>
    /// If the context already holds a bitmap, that bitmap is drawn using coordinates converted by
    /// the Device helpers. Otherwise the device-independent bitmap embedded in the record is
    /// decoded and drawn.
    /// </summary>
    private void PlayBitmapDraw(System.IntPtr recordBits)
    {
        Rectangle destRect;
        Rectangle srcRect;
        Image bitmap;
        Graphics pageGraphics;

        BitmapRecord sb = (BitmapRecord)ReadStructure(recordBits, typeof(BitmapRecord));

        if (GetGraphicsContext().GetBitmap() != null)
        {
            RectangleF srcRectF = RectangleF.Empty;
            srcRectF.X = DeviceX(sb.XSrc);
            srcRectF.Y = DeviceHeight(sb.YSrc);
            srcRectF.Width = DeviceWidth(sb.CxSrc);
            srcRectF.Height = DeviceDeltaHeight(sb.CySrc);
            RectangleF destRectF = RectangleF.Empty;
            destRectF.X = DeviceX(sb.XDest);
            destRectF.Y = DeviceHeight(sb.YDest);
            destRectF.Width = DeviceWidth(sb.CxDest);
            destRectF.Height = DeviceDeltaHeight(sb.CyDest);
            GetRenderer().DrawImage((Image)GetGraphicsContext().GetBitmap(), destRectF, srcRectF, GetGraphicsContext().GetGraphics().PageUnit);
            return;
        }

        // OffBmiSrc is reduced by two DWORDs before being added to recordBits; for example, an
        // offset of 76 places the bitmap header 68 bytes into the buffer.
        int length = sb.OffBmiSrc - 2 * RenderBase.DwordSize;
        IntPtr ptr = new IntPtr(recordBits.ToInt64() + length);
        BitmapHeader bitmap1 = (BitmapHeader)ReadStructure(ptr, typeof(BitmapHeader));
        int offBits = sb.OffBitsSrc;
        uint cbBits = sb.CbBitsSrc;

        srcRect = new Rectangle(sb.XSrc, sb.YSrc, sb.CxSrc, sb.CySrc);
        destRect = new Rectangle(sb.XDest, sb.YDest, sb.CxDest, sb.CyDest);
        destRect = Rectangle.Truncate(ToDeviceRect(destRect));
        srcRect = Rectangle.Truncate(ToDeviceRect(srcRect));

        bitmap = CreateImageFromBuffer(offBits, cbBits, recordBits, ptr, bitmap1, sb.UsageSrc);
        pageGraphics = Graphics.FromImage(bitmap);

        // A span is recorded only for a positive destination height whose top is not zero.
        if (destRect.Height > 0 && destRect.Location.Y != 0)
        {
            ScanSpan span = new ScanSpan(destRect.Location.Y, destRect.Height);
            GetPenObject().AddSpan(span);
        }

        // The Graphics created on the decoded bitmap is used only to supply PageUnit to the
        // renderer.
        GetRenderer().DrawImage(bitmap, destRect, srcRect, pageGraphics.PageUnit);
        pageGraphics.Dispose();
    }

    /// <summary>
    /// Appends the Bezier points to an open path, or otherwise strokes them with the current pen if
    /// one exists. Curves are never filled here.
    /// </summary>
    private void PlayPolyBezier(IntPtr recordBits)
    {
        PolyBezierRecord pl = default(PolyBezierRecord);
        pl = (PolyBezierRecord)ReadStructureFields(recordBits, pl);

        PointF[] Points = BuildPointFArray(pl.Points);

        if (GetGraphicsContext().IsInPath())
        {
            GetGraphicsContext().GetPath().AddBeziers(Points);
            return;
        }

        if (GetGraphicsContext().GetPen() != null)
        {
            GetRenderer().DrawBeziers(GetGraphicsContext().GetPen(), Points);
        }
    }
}
