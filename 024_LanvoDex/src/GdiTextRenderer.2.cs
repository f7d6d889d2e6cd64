using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Native;

internal partial class GdiTextRenderer : GdiRendererBase
{
    /// <summary>
    /// Reads a pen record from the native record pointer, turns its style bits and colour into a
    /// System.Drawing Pen, and stores that pen in the device context's object table under the
    /// record's handle so a later select record can look it up.
    /// </summary>
    private void CreatePenRecord(IntPtr lpEMFR)
    {
        PenRecord penRecord = new PenRecord();
        penRecord = (PenRecord)PlayBack(lpEMFR, penRecord);

        // Masking with 0xf0000 keeps only the pen type bits. Only a geometric pen has its width
        // converted from logical to device units; any other type keeps the record width unchanged.
        PS_PEN_TYPE penType = (PS_PEN_TYPE)(penRecord.Style & 0xf0000);

        float penWidth = penRecord.Width;

        switch (penType)
        {
            case PS_PEN_TYPE.PS_GEOMETRIC:
                penWidth = LogicalToDeviceWidth(penWidth);
                break;

            default:
                break;
        }

        Color c = ColorTranslator.FromWin32(penRecord.Color);
        Pen pen = new Pen(c, penWidth);

        // The miter limit comes from the live native device context rather than from the record,
        // so it reflects whatever that context holds when the pen is created.
        bool bRet = GdiNative.GetMiterLimit(GetDeviceContext().GetHdc(), out float miterLimit);
        if (bRet)
        {
            pen.MiterLimit = miterLimit;
        }

        // The low nibble is the line style. Values 0 to 4 are cast straight to DashStyle, which
        // relies on matching numbering; for example, Style 0x2 gives DashStyle.Dot. Value 5 keeps
        // the pen solid but makes its colour transparent. Higher values leave the default solid
        // style.
        PS_PEN_STYLE penStyle = (PS_PEN_STYLE)(penRecord.Style & 0x0000000F);
        if ((int)penStyle < 5)
        {
            pen.DashStyle = (DashStyle)penStyle;
        }
        else if ((int)penStyle == 5)
        {
            pen.Color = Color.Transparent;
        }

        // Bits 8 to 11 pick the end cap. Only EndCap is set, and unmatched values keep the Pen
        // default.
        PS_PEN_CAP_STYLE endCap = (PS_PEN_CAP_STYLE)(penRecord.Style & 0x00000f00);
        switch (endCap)
        {
            case PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND:
                pen.EndCap = LineCap.Round;
                break;

            case PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE:
                pen.EndCap = LineCap.Square;
                break;

            case PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT:
                pen.EndCap = LineCap.Flat;
                break;

            default:
                break;
        }

        // Bits 12 to 15 pick the line join. Unmatched values keep the Pen default.
        PS_PEN_JOIN_STYLE joinStyle = (PS_PEN_JOIN_STYLE)(penRecord.Style & 0x0000f000);

        switch (joinStyle)
        {
            case PS_PEN_JOIN_STYLE.PS_JOIN_ROUND:
                pen.LineJoin = LineJoin.Round;
                break;

            case PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL:
                pen.LineJoin = LineJoin.Bevel;
                break;

            case PS_PEN_JOIN_STYLE.PS_JOIN_MITER:
                pen.LineJoin = LineJoin.Miter;
                break;

            default:
                break;
        }

        GetDeviceContext().GetObjectTable().Add(pen, penRecord.Handle);
    }

    /// <summary>
    /// The first four bytes of the record data hold the object handle. The object found under that
    /// handle is selected into the device context. If it is an ObjectReferenceRecord, its reference
    /// is also kept in selectedReference.
    /// </summary>
    private void SelectObjectFromTable(byte[] emrRecords)
    {
        if (emrRecords == null)
        {
            throw new ArgumentNullException("emrRecords");
        }

        // BitConverter throws if the array holds fewer than four bytes.
        Int32 handle = BitConverter.ToInt32(emrRecords, 0);
        object gdiObj = GetDeviceContext().GetObjectTable().Get(handle);
        GetDeviceContext().SelectObject(gdiObj);

        if (gdiObj is ObjectReferenceRecord)
        {
            selectedReference = (gdiObj as ObjectReferenceRecord).GetReference();
        }
    }

    /// <summary>
    /// Removes the handle's entry from the table, then passes the removed object to the device
    /// context's DeleteObject.
    /// </summary>
    private void DeleteObjectFromTable(byte[] emrRecords)
    {
        if (emrRecords == null)
        {
            throw new ArgumentNullException("emrRecords");
        }

        Int32 handle = BitConverter.ToInt32(emrRecords, 0);
        object gdiObj = GetDeviceContext().GetObjectTable().Remove(handle);
        GetDeviceContext().DeleteObject(gdiObj);
    }

    /// <summary>
    /// Builds a brush from the record's logical brush and stores it under the record handle. A null
    /// style becomes a SolidBrush of Color.Empty, which has zero alpha. Styles other than null,
    /// solid and hatched leave brush null, so nothing is stored.
    /// </summary>
    private void CreateBrushRecord(IntPtr lpEMFR)
    {
        BrushRecord brushRecord = (BrushRecord)PlayBack(lpEMFR, typeof(BrushRecord));

        Brush brush = null;
        Color foreColor = ColorTranslator.FromWin32(brushRecord.LogBrush.Color);
        BS_BRUSH_STYLE brushStyle = brushRecord.LogBrush.Style;

        switch (brushStyle)
        {
            case BS_BRUSH_STYLE.BS_NULL:
                brush = new SolidBrush(Color.Empty);
                break;

            case BS_BRUSH_STYLE.BS_SOLID:
                brush = new SolidBrush(foreColor);
                break;

            case BS_BRUSH_STYLE.BS_HATCHED:
                // The hatch index is cast directly to HatchStyle. The background colour is read
                // from the native context's current background colour, so it is fixed when the
                // brush is created, not when it is used.
                HatchStyle hatchStyle = (HatchStyle)(int)brushRecord.LogBrush.Hatch;
                Int32 bkColor = GdiNative.GetBkColor(GetDeviceContext().GetHdc());
                Color backColor = ColorTranslator.FromWin32(bkColor);
                brush = new HatchBrush(hatchStyle, foreColor, backColor);
                break;
        }

        if (brush != null)
        {
            Int32 handle = brushRecord.Handle;
            GetDeviceContext().GetObjectTable().Add(brush, handle);
        }
    }

    private void SetPolyFillModeRecord(IntPtr lpEMFR)
    {
        ModeRecord modeRecord = (ModeRecord)PlayBack(lpEMFR, typeof(ModeRecord));

        // The record uses 1 for alternate and 2 for winding, while FillMode uses 0 and 1.
        // Subtracting one maps 1 to Alternate and 2 to Winding.
        FillMode fillMode = (FillMode)(modeRecord.Mode - 1);
        GetDeviceContext().SetFillMode(fillMode);
    }

    /// <summary>
    /// After the bounds, the record holds the polygon count, the total point count, one Int32 point
    /// count per polygon, and then the points, each as two shorts or two Int32 values. All polygons
    /// go into one GraphicsPath that uses the current fill mode.
    /// </summary>
    private void PlayPolyPolygon(byte[] emrRecords, bool is16Bit)
    {
        if (emrRecords == null)
        {
            throw new ArgumentNullException("emrRecords");
        }

        int offset = 0;
        int intSize = sizeofInt32;
        ReadBounds(emrRecords, ref offset);
        int polygonCount = BitConverter.ToInt32(emrRecords, offset);
        offset += intSize;
        int pointCount = BitConverter.ToInt32(emrRecords, offset);
        offset += intSize;

        // The size checks use long arithmetic so a large count cannot overflow int. For example,
        // with 3 polygons and 10 points in 32-bit form, 12 + 80 = 92 bytes must remain after the
        // header; in 16-bit form, 12 + 40 = 52 bytes.
        long remaining = (long)emrRecords.Length - offset;
        int pointSize = is16Bit ? 2 * sizeof(short) : 2 * sizeofInt32;
        if (polygonCount < 0 || pointCount < 0 ||
            (long)polygonCount * intSize > remaining ||
            (long)pointCount * pointSize > remaining - (long)polygonCount * intSize)
        {
            throw new ArgumentException("Polygon or point count exceeds the record size.", "emrRecords");
        }

        int[] polygonPointCounts = ReadInt32Array(emrRecords, polygonCount, ref offset);
        Point[] points = ReadPoints(emrRecords, pointCount, ref offset, is16Bit);

        int pointIndex = 0;
        GraphicsPath path = new GraphicsPath(GetDeviceContext().GetFillMode());

        // Each polygon consumes its own count of points, in order, from the shared point array. A
        // negative count, or a count larger than the points left, throws.
        for (int i = 0; i < polygonCount; i++)
        {
            int count = polygonPointCounts[i];
            if (count < 0 || count > points.Length - pointIndex)
            {
                throw new ArgumentException("Polygon point counts exceed the number of points.", "emrRecords");
            }

            PointF[] polygon = new PointF[count];
            int n = 0;
            // A polygon is added only if at least two consecutive points differ. For example,
            // three copies of (5,5), or a single point, are skipped, but pointIndex still advances
            // past them.
            bool hasDistinctPoints = false;
            int end = pointIndex + count;

            for (int p = pointIndex; p < end; p++)
            {
                PointF current = points[p];
                polygon[n] = current;
                if (n > 0)
                {
                    PointF previous = polygon[n - 1];
                    if (previous != current)
                    {
                        hasDistinctPoints = true;
                    }
                }

                n++;
            }

            pointIndex += n;

            if (hasDistinctPoints)
            {
                path.AddPolygon(polygon);
                path.CloseFigure();
            }
        }

        // Inside a path bracket, the polygons are only collected into the open path, without
        // connecting them to its earlier figures. Nothing is drawn yet.
        if (GetDeviceContext().IsInPath())
        {
            GetDeviceContext().GetPath().AddPath(path, false);
        }
        else
        {
            Brush brush = GetDeviceContext().GetBrush();
            if (brush != null)
            {
                FillMode fillMode = GetDeviceContext().GetFillMode();
                // Winding mode fills the path directly, while alternate mode fills a Region built
                // from the path. Any other mode gives no fill.
                if (fillMode == FillMode.Winding)
                {
                    GetCanvas().Draw(brush, path);
                }
                else if (fillMode == FillMode.Alternate)
                {
                    GetCanvas().Draw(brush, new Region(path));
                }
            }

            // The outline is drawn only when a pen is selected.
            if (GetDeviceContext().GetPen() != null)
            {
                GetCanvas().Draw(new Pen(GetDeviceContext().GetBrush()), path);
            }
        }

        path.Dispose();
    }

    /// <summary>
    /// The mode is applied only to the native device context.
    /// </summary>
    private void SetMapModeRecord(IntPtr lpEMFR)
    {
        ModeRecord modeRecord = (ModeRecord)PlayBack(lpEMFR, typeof(ModeRecord));

        GdiNative.SetMapMode(GetDeviceContext().GetHdc(), modeRecord.Mode);
    }

    /// <summary>
    /// Sets the native window origin. The previous origin, returned through point, is not used. The
    /// three extent and origin handlers below follow the same pattern.
    /// </summary>
    private void SetWindowOriginRecord(IntPtr lpEMFR)
    {
        WindowRecord windowRecord = (WindowRecord)PlayBack(lpEMFR, typeof(WindowRecord));

        PointValue size = windowRecord.Value;
        IntPoint point = new IntPoint();
        GdiNative.SetWindowOrgEx(GetDeviceContext().GetHdc(), size.X, size.Y, ref point);
    }

    private void SetWindowExtentRecord(IntPtr lpEMFR)
    {
        WindowRecord windowRecord = (WindowRecord)PlayBack(lpEMFR, typeof(WindowRecord));

        PointValue size = windowRecord.Value;
        PointValue size2 = new PointValue();
        GdiNative.SetWindowExtEx(GetDeviceContext().GetHdc(), size.X, size.Y, ref size2);
    }

    private void SetViewportOriginRecord(IntPtr lpEMFR)
    {
        ViewportRecord viewportRecord = (ViewportRecord)PlayBack(lpEMFR, typeof(ViewportRecord));

        IntPoint point = viewportRecord.Origin;
        IntPoint point2 = new IntPoint();
        GdiNative.SetViewportOrgEx(GetDeviceContext().GetHdc(), point.X, point.Y, ref point2);
    }

    private void SetViewportExtentRecord(IntPtr lpEMFR)
    {
        WindowRecord windowRecord = (WindowRecord)PlayBack(lpEMFR, typeof(WindowRecord));

        PointValue sizeL = windowRecord.Value;
        PointValue size = new PointValue();
        GdiNative.SetViewportExtEx(GetDeviceContext().GetHdc(), sizeL.X, sizeL.Y, ref size);
    }

    /// <summary>
    /// Returns true when both coordinates are at most 1. For example, (1,1) and (0,-5) return true,
    /// but (2,0) returns false.
    /// </summary>
    private bool IsNegative(PointValue a)
    {
        return a.X <= 1 && a.Y <= 1;
    }

    /// <summary>
    /// The native call multiplies the viewport extent by Num/Denom on each axis. For example, an
    /// extent of 1000 with XNum 1 and XDenom 2 becomes 500. The success flag is handed to
    /// EmPlayMethodType.
    /// </summary>
    private void ScaleViewportExtentRecord(IntPtr lpEMFR)
    {
        ScaleRecord scaleRecord = (ScaleRecord)PlayBack(lpEMFR, typeof(ScaleRecord));

        PointValue size = new PointValue();
        bool bRet = GdiNative.ScaleViewportExtEx(GetDeviceContext().GetHdc(), scaleRecord.XNum, scaleRecord.XDenom,
            scaleRecord.YNum, scaleRecord.YDenom, ref size);
        EmPlayMethodType(bRet);
    }

    private void ScaleWindowExtentRecord(IntPtr lpEMFR)
    {
        ScaleRecord scaleRecord = (ScaleRecord)PlayBack(lpEMFR, typeof(ScaleRecord));

        PointValue size = new PointValue();
        bool bRet = GdiNative.ScaleWindowExtEx(GetDeviceContext().GetHdc(), scaleRecord.XNum, scaleRecord.XDenom,
            scaleRecord.YNum, scaleRecord.YDenom, ref size);
        EmPlayMethodType(bRet);
    }

    /// <summary>
    /// Starts both a native path and a fresh managed GraphicsPath with the current fill mode,
    /// replacing any earlier path. Setting the in-path flag makes later polygon and line records
    /// add to this path instead of drawing.
    /// </summary>
    private void BeginPathRecord(IntPtr lpEMFR)
    {
        bool bRet = GdiNative.BeginPath(GetDeviceContext().GetHdc());
        EmPlayMethodType(bRet);

        FillMode fillMode = GetDeviceContext().GetFillMode();
        GetDeviceContext().SetPath(new GraphicsPath(fillMode));
        GetDeviceContext().SetInPath(true);
    }

    /// <summary>
    /// Only stores the point, in logical units. Nothing is drawn, and the point is converted to
    /// device units later, in LineToRecord.
    /// </summary>
    private void MoveToRecord(IntPtr lpEMFR)
    {
        MoveToRecord moveToRecord = (MoveToRecord)PlayBack(lpEMFR, typeof(MoveToRecord));

        IntPoint p = moveToRecord.Point;
        GetDeviceContext().SetCurrentPoint(IntPoint.ToPointF(p));
    }

    /// <summary>
    /// Both endpoints are converted to device units and shifted by half the pen width on each axis;
    /// a width of 4 adds 2 to X and Y. The native LineTo receives the raw logical target. The
    /// managed line is drawn, or added to the open path.
    /// </summary>
    private void LineToRecord(IntPtr lpEMFR)
    {
        MoveToRecord lineToRecord = (MoveToRecord)PlayBack(lpEMFR, typeof(MoveToRecord));

        IntPoint point = lineToRecord.Point;
        PointF pt1 = GetDeviceContext().GetCurrentPoint();
        PointF pt2 = new PointF(point.X, point.Y);
        pt1 = LogicalToDevicePoint(pt1);
        pt1.X += GetDeviceContext().GetPen().Width / 2f;
        pt1.Y += GetDeviceContext().GetPen().Width / 2f;
        pt2 = LogicalToDevicePoint(pt2);
        pt2.X += GetDeviceContext().GetPen().Width / 2f;
        pt2.Y += GetDeviceContext().GetPen().Width / 2f;
        bool bRet = GdiNative.LineTo(GetDeviceContext().GetHdc(), point.X, point.Y);
        EmPlayMethodType(bRet);
        if (!GetDeviceContext().IsInPath())
        {
            if (GetDeviceContext().GetPen() != null)
            {
                PointF[] ptArr = new PointF[2] { pt1, pt2 };
                GetCanvas().Draw(GetDeviceContext().GetPen(), ptArr);
            }
        }
        else
        {
            GetDeviceContext().GetPath().AddLine(pt1, pt2);
        }
    }

    /// <summary>
    /// Clears the in-path flag but keeps the managed path, so a later clip selection can still use
    /// it.
    /// </summary>
    private void EndPathRecord(IntPtr lpEMFR)
    {
        bool bRet = GdiNative.EndPath(GetDeviceContext().GetHdc());
        EmPlayMethodType(bRet);
        GetDeviceContext().SetInPath(false);
    }

    /// <summary>
    /// Discards the managed path and leaves path mode.
    /// </summary>
    private void AbortPathRecord(IntPtr lpEMFR)
    {
        bool bRet = GdiNative.AbortPath(GetDeviceContext().GetHdc());
        EmPlayMethodType(bRet);

        GraphicsPath path = GetDeviceContext().GetPath();

        if (path != null)
        {
            GetDeviceContext().SetPath(null);
        }

        GetDeviceContext().SetInPath(false);
    }

    /// <summary>
    /// The record mode goes to the native SelectClipPath and is also mapped to a CombineMode.
    /// RGN_COPY becomes 0 (Replace). Other values are cast directly, so AND, OR, XOR and DIFF (1 to
    /// 4) become Intersect, Union, Xor and Exclude. With no managed path, only the native call
    /// happens.
    /// </summary>
    private void SelectClipRegionRecord(IntPtr lpEMFR)
    {
        ModeRecord modeRecord = (ModeRecord)PlayBack(lpEMFR, typeof(ModeRecord));

        bool bRet = GdiNative.SelectClipPath(GetDeviceContext().GetHdc(), modeRecord.Mode);
        EmPlayMethodType(bRet);

        GraphicsPath path = GetDeviceContext().GetPath();
        if (path == null)
        {
            return;
        }

        COMBINE_RGN CombineRGN = (COMBINE_RGN)modeRecord.Mode;

        int g;
        if (CombineRGN == COMBINE_RGN.RGN_COPY)
        {
            g = 0;
        }
        else
        {
            g = (int)CombineRGN;
        }

        CombineMode drawMode = (CombineMode)g;
        GetCanvas().Draw(path, drawMode);
    }

    /// <summary>
    /// Inside a path bracket, the polygon is only appended. Otherwise it is filled when a brush is
    /// selected, and its vertical extent is recorded. It is outlined only when the pen colour has
    /// non-zero alpha, which skips pens made transparent by style 5 in CreatePenRecord. Any
    /// exception is caught and ignored.
    /// </summary>
    private void PlayPolygon(IntPtr lpEMFR)
    {
        PolygonRecord polygonRecord = new PolygonRecord();
        polygonRecord = (PolygonRecord)PlayBack(lpEMFR, polygonRecord);

        PointF[] points16 = ConvertFloatPoints(polygonRecord.Points);

        try
        {
            if (GetDeviceContext().IsInPath())
            {
                GetDeviceContext().GetPath().AddPolygon(points16);
                return;
            }

            GraphicsPath path = new GraphicsPath(GetDeviceContext().GetFillMode());
            path.AddPolygon(points16);

            if (GetDeviceContext().GetBrush() != null)
            {
                GetCanvas().Draw(GetDeviceContext().GetBrush(), path);
                AddPointsBoundingRect(points16);
            }

            if (GetDeviceContext().GetPen() != null)
            {
                Color c = GetDeviceContext().GetPen().Color;
                if (c.A != 0)
                {
                    GetCanvas().Draw(GetDeviceContext().GetPen(), path);
                }
            }

            path.Dispose();
        }
        catch
        {
        }
    }

    /// <summary>
    /// Records only the vertical extent, as a start Y and a height of maxY - minY + 1. For example,
    /// Y values 10, 25 and 18 give (10, 16). Arrays with fewer than two points add nothing.
    /// </summary>
    private void AddPointsBoundingRect(PointF[] ptfs)
    {
        if (ptfs == null)
        {
            return;
        }

        float minY = 0;
        float maxY = 0;
        if (ptfs.Length >= 2)
        {
            minY = ptfs[0].Y;
            maxY = ptfs[0].Y;
            for (int i = 1; i < ptfs.Length; i++)
            {
                if (ptfs[i].Y < minY)
                {
                    minY = ptfs[i].Y;
                }

                if (ptfs[i].Y > maxY)
                {
                    maxY = ptfs[i].Y;
                }
            }

            RectangleValue bounds = new RectangleValue(minY, maxY - minY + 1f);
            GetRenderTarget().AddBounds(bounds);
        }
    }

    private void SetIcmModeRecord(IntPtr lpEMFR)
    {
        ModeRecord modeRecord = (ModeRecord)PlayBack(lpEMFR, typeof(ModeRecord));
        GdiNative.SetICMMode(GetDeviceContext().GetHdc(), modeRecord.Mode);
    }

    /// <summary>
    /// When the device context holds a brush image, that image is drawn from the converted source
    /// rectangle to the converted destination rectangle, and the record's own bitmap is not read.
    /// Otherwise the bitmap is decoded from the record and drawn.
    /// </summary>
    private void PlayBitmapRecord(IntPtr lpEMFR)
    {
        StretchBitmapRecord bitmapRecord = (StretchBitmapRecord)PlayBack(lpEMFR, typeof(StretchBitmapRecord));

        if (GetDeviceContext().GetBrushImage() != null)
        {
            RectangleF source = RectangleF.Empty;
            source.X = LogicalToDeviceX((float)bitmapRecord.SourceX);
            source.Y = LogicalToDeviceY((float)bitmapRecord.SourceY);
            source.Width = LogicalToDeviceWidth((float)bitmapRecord.SourceWidth);
            source.Height = LogicalToDeviceHeight((float)bitmapRecord.SourceHeight);

            RectangleF destination = RectangleF.Empty;
            destination.X = LogicalToDeviceX((float)bitmapRecord.DestX);
            destination.Y = LogicalToDeviceY((float)bitmapRecord.DestY);
            destination.Width = LogicalToDeviceWidth((float)bitmapRecord.DestWidth);
            destination.Height = LogicalToDeviceHeight((float)bitmapRecord.DestHeight);

            GetCanvas().Draw((Image)GetDeviceContext().GetBrushImage(), destination, source,
                GetDeviceContext().GetBrushGraphics().PageUnit);
            return;
        }

        Int32 offbitsinfo = bitmapRecord.BitmapInfoOffset;
        // Two Int32 sizes are subtracted before the offset is added to lpEMFR, so the stored
        // offset is taken as counting from 8 bytes before lpEMFR. For example, an offset of 80
        // reads the bitmap header 72 bytes past lpEMFR.
        offbitsinfo -= 2 * sizeofInt32;
        IntPtr fileptr = new IntPtr(lpEMFR.ToInt64() + offbitsinfo);
        BitmapSize bitmapSize = (BitmapSize)PlayBack(fileptr, typeof(BitmapSize));

        Int32 offBits = bitmapRecord.BitsOffset;
        UInt32 bitsSize = bitmapRecord.BitsSize;

        Rectangle bound = new Rectangle(bitmapRecord.SourceX, bitmapRecord.SourceY,
            bitmapRecord.SourceWidth, bitmapRecord.SourceHeight);
        Rectangle rect = new Rectangle(bitmapRecord.DestX, bitmapRecord.DestY,
            bitmapRecord.DestWidth, bitmapRecord.DestHeight);
        rect = Rectangle.Truncate(LogicalToDeviceRect(rect));
        bound = Rectangle.Truncate(LogicalToDeviceRect(bound));

        Image image = GetImage(offBits, bitsSize, lpEMFR, fileptr, bitmapSize, bitmapRecord.Usage);
        Graphics imageG = Graphics.FromImage(image);

        // Bounds are recorded only for a positive device height and a non-zero Y. For example, a
        // converted rectangle at Y 120 with height 40 adds (120, 40).
        if (rect.Height > 0)
        {
            Point location = rect.Location;
            if (location.Y != 0)
            {
                RectangleValue bounds = new RectangleValue((float)rect.Location.Y, (float)rect.Height);
                GetRenderTarget().AddBounds(bounds);
            }
        }

        // Draws the truncated device-space source rectangle of the decoded image into the
        // destination rectangle, using the page unit of a Graphics created on that image.
        GetCanvas().Draw(image, (RectangleF)rect, (RectangleF)bound, imageG.PageUnit);
        imageG.Dispose();
    }
}
