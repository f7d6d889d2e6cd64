/*
 * Handlers for individual enhanced-metafile records, each reading its record through
 * Marshal.PtrToStructure or BitConverter and then either updating the native GDI device context
 * through GdiFunctions or turning the record into System.Drawing pens, brushes, paths and images
 * that are handed to jnq(). All of them share the state behind GetDeviceContext(): its native
 * handle from swe(), an object table reached through swd(), the current fill mode from swu(), and
 * the objects from swi() and swj() that fills and outlines use. While swo() is true, the drawing
 * handlers add their geometry to the GraphicsPath from swk() and draw nothing. BeginPath hands a
 * fresh path and true to swg, and EndPath or AbortPath hand false to it. Objects must be created
 * at an index before a select record can look them up by that index.
 */
using System;
using System.Runtime.InteropServices;

partial class EmfPlayer : ByteSizes
{
    private void CreatePen(IntPtr record)
    {
        // Reads a logical-pen record and registers an equivalent GDI+ pen in the object table
        // under the index the record names; acgx packs the Win32 pen type, dash style, end cap and
        // join into separate bit fields, and each is masked out below.
        LogPenRecord penRecord = default;
        penRecord = (LogPenRecord)Marshal.PtrToStructure(record, typeof(LogPenRecord));
        LanvoDex.Native.PS_PEN_TYPE penType;
        // The 0xf0000 mask keeps only the pen-type field, so only geometric pens get their width
        // converted from logical units; any other type keeps the record width unchanged as a
        // device width.
        penType = ((LanvoDex.Native.PS_PEN_TYPE)(penRecord.acgx & 0xf0000));
        float width;
        width = penRecord.acgy;
        if (penType == LanvoDex.Native.PS_PEN_TYPE.PS_GEOMETRIC)
        {
            width = LogicalToDeviceLengthX(width);
        }
        System.Drawing.Color color;
        color = System.Drawing.ColorTranslator.FromWin32(penRecord.acha);
        System.Drawing.Pen pen;
        pen = new System.Drawing.Pen(color, width);
        float miterLimit;
        bool hasMiterLimit = default;
        // The miter limit is read from the native device context when the pen is built, so the pen
        // keeps the limit in force at that moment; if the call reports failure the GDI+ default
        // stays.
        hasMiterLimit = GdiFunctions.GetMiterLimit(GetDeviceContext().swe(), out miterLimit);
        if (hasMiterLimit == true)
        {
            pen.MiterLimit = miterLimit;
        }
        LanvoDex.Native.PS_PEN_STYLE penStyle;
        // The low nibble holds the Win32 dash-style code; codes 0 to 4 (solid, dash, dot,
        // dash-dot, dash-dot-dot) have the same numbers as the matching DashStyle members, so they
        // are cast directly.
        penStyle = ((LanvoDex.Native.PS_PEN_STYLE)(penRecord.acgx & 0xf));
        if ((int)penStyle < 5)
        {
            pen.DashStyle = (System.Drawing.Drawing2D.DashStyle)penStyle;
        }
        else if ((int)penStyle == 5)
        {
            // Style code 5 is the Win32 null pen; it becomes a fully transparent pen, and
            // DrawPolygon skips stroking when the pen colour has zero alpha. Codes above 5 keep
            // the default solid style.
            pen.Color = System.Drawing.Color.Transparent;
        }
        LanvoDex.Native.PS_PEN_CAP_STYLE capStyle;
        // Each cap and join value is compared with a single named constant, so a value matching
        // none of them leaves the GDI+ default cap or join in place.
        capStyle = ((LanvoDex.Native.PS_PEN_CAP_STYLE)(penRecord.acgx & 0xf00));
        if (capStyle == LanvoDex.Native.PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND)
        {
            pen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
        }
        if (capStyle == LanvoDex.Native.PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE)
        {
            pen.EndCap = System.Drawing.Drawing2D.LineCap.Square;
        }
        if (capStyle == LanvoDex.Native.PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT)
        {
            pen.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
        }
        LanvoDex.Native.PS_PEN_JOIN_STYLE joinStyle;
        joinStyle = ((LanvoDex.Native.PS_PEN_JOIN_STYLE)(penRecord.acgx & 0xf000));
        if (joinStyle == LanvoDex.Native.PS_PEN_JOIN_STYLE.PS_JOIN_ROUND)
        {
            pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
        }
        if (joinStyle == LanvoDex.Native.PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL)
        {
            pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Bevel;
        }
        if (joinStyle == LanvoDex.Native.PS_PEN_JOIN_STYLE.PS_JOIN_MITER)
        {
            pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
        }
        int objectIndex;
        // The pen is stored at the index taken from the record, and later select and delete
        // records refer to it by that same number.
        objectIndex = penRecord.acgs;
        GetDeviceContext().swd().yrj(pen, objectIndex);
    }

    private void SelectGdiObject(byte[] data)
    {
        int objectIndex;
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        objectIndex = BitConverter.ToInt32(data, 0);
        System.Object gdiObject;
        // The object found at that index is passed to swg whatever its type, and only a
        // GdiObjectReference also updates joe through sxa().
        gdiObject = GetDeviceContext().swd().yri(objectIndex);
        GetDeviceContext().swg(gdiObject);
        if (gdiObject is GdiObjectReference)
        {
            joe = (gdiObject as GdiObjectReference).sxa();
        }
    }

    private void DeleteGdiObject(byte[] data)
    {
        int objectIndex;
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        // Looks the index up through yrk rather than yri, then passes the result to sws.
        objectIndex = BitConverter.ToInt32(data, 0);
        System.Object gdiObject;
        gdiObject = GetDeviceContext().swd().yrk(objectIndex);
        GetDeviceContext().sws(gdiObject);
    }

    private void CreateBrush(IntPtr record)
    {
        System.Type recordType;
        recordType = typeof(BrushRecord);
        BrushRecord brushRecord;
        // Builds a GDI+ brush from a logical-brush record and stores it at the record's object
        // index; only null, solid and hatched styles produce a brush.
        brushRecord = (BrushRecord)Marshal.PtrToStructure(record, recordType);
        System.Drawing.Brush brush;
        brush = null;
        System.Drawing.Color color;
        color = System.Drawing.ColorTranslator.FromWin32(brushRecord.achx.achu);
        LanvoDex.Native.BS_BRUSH_STYLE brushStyle;
        brushStyle = brushRecord.achx.acht;
        switch (brushStyle)
        {
            case LanvoDex.Native.BS_BRUSH_STYLE.BS_NULL:

                {
                    // A null brush becomes a solid brush of Color.Empty, whose alpha is zero, so
                    // fills made with it leave nothing visible.
                    brush = new System.Drawing.SolidBrush(System.Drawing.Color.Empty);

                    break;

                }

            case LanvoDex.Native.BS_BRUSH_STYLE.BS_SOLID:

                {
                    brush = new System.Drawing.SolidBrush(color);

                    break;

                }

            case LanvoDex.Native.BS_BRUSH_STYLE.BS_HATCHED:

                {
                    System.Drawing.Drawing2D.HatchStyle hatchStyle;

                    // The record's hatch code is reused as a HatchStyle number; Win32 hatch codes
                    // 0 to 5 (horizontal, vertical, forward diagonal, backward diagonal, cross,
                    // diagonal cross) line up with the HatchStyle members of the same value.
                    hatchStyle = (System.Drawing.Drawing2D.HatchStyle)(int)brushRecord.achx.achv;

                    int backgroundColorValue;

                    // The hatch background comes from the native context's current background
                    // colour at creation time, so later background-colour records do not change a
                    // brush that already exists.
                    backgroundColorValue = GdiFunctions.GetBkColor(GetDeviceContext().swe());

                    System.Drawing.Color backgroundColor;

                    backgroundColor = System.Drawing.ColorTranslator.FromWin32(backgroundColorValue);

                    brush = new System.Drawing.Drawing2D.HatchBrush(hatchStyle, color, backgroundColor);

                    break;

                }

        }

        // For any other brush style no brush is built, and nothing is stored at that index.
        if (brush != null)
        {
            int objectIndex;

            objectIndex = brushRecord.achw;

            GetDeviceContext().swd().yrj(brush, objectIndex);
        }
    }

    private void SetPolyFillMode(IntPtr record)
    {
        System.Type recordType;
        recordType = typeof(SingleValueRecord);
        SingleValueRecord valueRecord;
        valueRecord = (SingleValueRecord)Marshal.PtrToStructure(record, recordType);
        System.Drawing.Drawing2D.FillMode fillMode;
        // Win32 codes polygon fill modes as ALTERNATE = 1 and WINDING = 2, while FillMode has
        // Alternate = 0 and Winding = 1, so subtracting one maps them; for example, record value 2
        // gives FillMode.Winding.
        fillMode = (System.Drawing.Drawing2D.FillMode)(valueRecord.achy - 1);
        GetDeviceContext().swg(fillMode);
    }

    private void DrawPolyPolygon(byte[] data, bool compactPoints)
    {
        int offset = default, size = default;
        int polygonCount = default, pointCount = default;
        int[] polygonPointCounts = default;
        System.Drawing.Point[] points;
        int start = default;
        System.Drawing.Drawing2D.GraphicsPath path;
        int polygon = default;
        System.Drawing.PointF[] polygonPoints = default;
        int filled = default;
        bool hasDistinctPoints = default;
        int index = default, end = default;
        System.Drawing.PointF point = default;
        System.Drawing.PointF previous = default;

        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        offset = 0;
        size = ByteSizes.jnf;
        // The first reader call only moves offset forward before the two 32-bit counts are read;
        // every later read continues from the updated offset.
        __n5feceb66ffc86f38d952786c(data, ref offset);
        polygonCount = BitConverter.ToInt32(data, offset);
        offset += size;
        pointCount = BitConverter.ToInt32(data, offset);
        offset += size;
        // The layout after the counts is one point count per polygon, followed by all points back
        // to back, so start walks the shared point array polygon by polygon.
        polygonPointCounts = __n5feceb66ffc86f38d952786c(data, polygonCount, ref offset);
        points = __n5feceb66ffc86f38d952786c(data, pointCount, ref offset, compactPoints);
        start = 0;
        // The path is built with the context's current fill mode, which decides how overlapping
        // polygons are filled.
        path = new System.Drawing.Drawing2D.GraphicsPath(GetDeviceContext().swu());
        for (polygon = 0; polygon < polygonCount; polygon++)
        {
            int count;
            count = polygonPointCounts[polygon];
            polygonPoints = new System.Drawing.PointF[count];
            filled = 0;
            // A polygon is added only if at least one point differs from the one before it. For
            // counts {3, 1}, the first polygon uses points 0 to 2, and the second holds only point
            // 3, so it is skipped, as is any polygon whose points are all equal.
            hasDistinctPoints = false;
            for (index = start, end = start + count; index < end; index++, filled++)
            {
                point = points[index];
                polygonPoints[filled] = point;
                if (filled > 0)
                {
                    previous = polygonPoints[filled - 1];
                    if (previous != point)
                    {
                        hasDistinctPoints = true;
                    }
                }
            }
            // filled equals count after the inner loop, so start moves to the first point of the
            // next polygon even when the current one was skipped.
            start += filled;
            if (hasDistinctPoints)
            {
                path.AddPolygon(polygonPoints);
                path.CloseFigure();
            }
        }
        // While a path is being recorded, the polygons are added to it unconnected to its last
        // figure, and nothing is drawn.
        if (GetDeviceContext().swo())
        {
            GetDeviceContext().swk().AddPath(path, false);
        }
        else
        {
            if (GetDeviceContext().swi() != null)
            {
                // In Winding mode the path itself is filled, while in Alternate mode a Region
                // built from the path is filled instead.
                if (GetDeviceContext().swu() == System.Drawing.Drawing2D.FillMode.Winding)
                {
                    jnq().odt(GetDeviceContext().swi(), path);
                }
                else if (GetDeviceContext().swu() == System.Drawing.Drawing2D.FillMode.Alternate)
                {
                    jnq().odt(GetDeviceContext().swi(), new System.Drawing.Region(path));
                }
            }
            if (GetDeviceContext().swj() != null)
            {
                jnq().odt(new System.Drawing.Pen(GetDeviceContext().swi()), path);
            }
        }
        // Only the temporary path is disposed; in recording mode its figures have already been
        // copied into the recorded path.
        path.Dispose();
    }

    private void SetMapMode(IntPtr record)
    {
        System.Type recordType;
        recordType = typeof(SingleValueRecord);
        SingleValueRecord valueRecord;
        valueRecord = (SingleValueRecord)Marshal.PtrToStructure(record, recordType);
        // The map-mode value goes straight to the native device context, and the viewport and
        // window handlers below also change only native state.
        GdiFunctions.SetMapMode(GetDeviceContext().swe(), valueRecord.achy);
    }

    private void SetWindowOrigin(IntPtr record)
    {
        System.Type recordType;
        recordType = typeof(SizeRecord);
        SizeRecord sizeRecord;
        sizeRecord = (SizeRecord)Marshal.PtrToStructure(record, recordType);
        IntPairRecord origin;
        origin = sizeRecord.acjh;
        IntPoint previous = default;
        // The previous origin returned by GDI is written into a local and then discarded.
        GdiFunctions.SetWindowOrgEx(GetDeviceContext().swe(), origin.acih, origin.acii, ref previous);
    }

    private void SetWindowExtent(IntPtr record)
    {
        System.Type recordType;
        recordType = typeof(SizeRecord);
        SizeRecord sizeRecord;
        sizeRecord = (SizeRecord)Marshal.PtrToStructure(record, recordType);
        IntPairRecord extent;
        extent = sizeRecord.acjh;
        IntPairRecord previous = default;
        GdiFunctions.SetWindowExtEx(GetDeviceContext().swe(), extent.acih, extent.acii, ref previous);
    }

    private void SetViewportOrigin(IntPtr record)
    {
        System.Type recordType;
        recordType = typeof(ViewportOriginRecord);
        ViewportOriginRecord originRecord;
        originRecord = (ViewportOriginRecord)Marshal.PtrToStructure(record, recordType);
        IntPoint origin;
        origin = originRecord.acji;
        IntPoint previous = default;
        GdiFunctions.SetViewportOrgEx(GetDeviceContext().swe(), origin.achl, origin.achm, ref previous);
    }

    private void SetViewportExtent(IntPtr record)
    {
        System.Type recordType;
        recordType = typeof(SizeRecord);
        SizeRecord sizeRecord;
        sizeRecord = (SizeRecord)Marshal.PtrToStructure(record, recordType);
        IntPairRecord extent;
        extent = sizeRecord.acjh;
        IntPairRecord previous = default;
        GdiFunctions.SetViewportExtEx(GetDeviceContext().swe(), extent.acih, extent.acii, ref previous);
    }

    private bool IsUnitExtent(IntPairRecord extent)
    {
        if (extent.acih <= 1)
        {
            if (extent.acii <= 1)
            {
                return true;
            }
        }
        return false;
    }

    private void ScaleViewportExtent(IntPtr record)
    {
        System.Type recordType;
        recordType = typeof(ScaleRecord);
        ScaleRecord scaleRecord;
        scaleRecord = (ScaleRecord)Marshal.PtrToStructure(record, recordType);
        IntPairRecord previous = default;
        bool succeeded;
        // The four record values are passed in order as x numerator, x denominator, y numerator
        // and y denominator, so GDI sets each new extent to old extent times numerator divided by
        // denominator; for example an x extent of 100 scaled by 3/2 becomes 150. The success flag
        // goes to ByteSizes.jnr.
        succeeded = GdiFunctions.ScaleViewportExtEx(GetDeviceContext().swe(), scaleRecord.acjj, scaleRecord.acjk, scaleRecord.acjl, scaleRecord.acjm, ref previous);
        ByteSizes.jnr(succeeded);
    }

    private void ScaleWindowExtent(IntPtr record)
    {
        System.Type recordType;
        recordType = typeof(ScaleRecord);
        ScaleRecord scaleRecord;
        scaleRecord = (ScaleRecord)Marshal.PtrToStructure(record, recordType);
        IntPairRecord previous = default;
        bool succeeded;
        succeeded = GdiFunctions.ScaleWindowExtEx(GetDeviceContext().swe(), scaleRecord.acjj, scaleRecord.acjk, scaleRecord.acjl, scaleRecord.acjm, ref previous);
        ByteSizes.jnr(succeeded);
    }

    private void BeginPath(IntPtr record)
    {
        bool succeeded;
        // The native path is opened first, then a new empty GraphicsPath is built with the current
        // fill mode and handed over, and only after that is true passed, so the path exists before
        // anything checks for it.
        succeeded = GdiFunctions.BeginPath(GetDeviceContext().swe());
        ByteSizes.jnr(succeeded);
        System.Drawing.Drawing2D.FillMode fillMode;
        fillMode = GetDeviceContext().swu();
        GetDeviceContext().swg(new System.Drawing.Drawing2D.GraphicsPath(fillMode));
        GetDeviceContext().swg(true);
    }

    private void MoveToPoint(IntPtr record)
    {
        System.Type recordType;
        recordType = typeof(LineRecord);
        LineRecord lineRecord;
        lineRecord = (LineRecord)Marshal.PtrToStructure(record, recordType);
        IntPoint target;
        target = lineRecord.acjn;
        // The record point is converted with IntPoint.acho and passed to swg; the native current
        // position is not moved here.
        GetDeviceContext().swg(IntPoint.acho(target));
    }

    private void LineToPoint(IntPtr record)
    {
        System.Type recordType;
        recordType = typeof(LineRecord);
        LineRecord lineRecord;
        lineRecord = (LineRecord)Marshal.PtrToStructure(record, recordType);
        IntPoint target;
        target = lineRecord.acjn;
        System.Drawing.PointF startPoint;
        // The start comes from swn() and the end from the record; both are converted from logical
        // to device space.
        startPoint = GetDeviceContext().swn();
        System.Drawing.PointF endPoint;
        endPoint = new System.Drawing.PointF(target.achl, target.achm);
        startPoint = LogicalToDevicePoint(startPoint);
        // Both ends are shifted right and down by half the width of the swj() value, so a width of
        // 2 moves each point by 1 in X and Y.
        startPoint.X += GetDeviceContext().swj().Width / 2f;
        startPoint.Y += GetDeviceContext().swj().Width / 2f;
        endPoint = LogicalToDevicePoint(endPoint);
        endPoint.X += GetDeviceContext().swj().Width / 2f;
        endPoint.Y += GetDeviceContext().swj().Width / 2f;
        bool succeeded;
        // GDI's LineTo also runs on the native context with the unconverted logical end point,
        // which moves the native current position.
        succeeded = GdiFunctions.LineTo(GetDeviceContext().swe(), target.achl, target.achm);
        ByteSizes.jnr(succeeded);
        // In recording mode the line goes into the open path and the method returns before any
        // drawing.
        if (GetDeviceContext().swo())
        {
            GetDeviceContext().swk().AddLine(startPoint, endPoint);
            return;
        }
        if (GetDeviceContext().swj() != null)
        {
            System.Drawing.PointF[] linePoints;
            linePoints = new System.Drawing.PointF[] { startPoint, endPoint };
            jnq().odt(GetDeviceContext().swj(), linePoints);
        }
    }

    private void EndPath(IntPtr record)
    {
        bool succeeded;
        succeeded = GdiFunctions.EndPath(GetDeviceContext().swe());
        ByteSizes.jnr(succeeded);
        // Closing the path only clears the flag through swg(false); the recorded GraphicsPath
        // stays as it is.
        GetDeviceContext().swg(false);
    }

    private void AbortPath(IntPtr record)
    {
        bool succeeded;
        succeeded = GdiFunctions.AbortPath(GetDeviceContext().swe());
        ByteSizes.jnr(succeeded);
        // Abandoning a path drops the recorded GraphicsPath, if there is one, by passing null to
        // swg, then clears the flag.
        if (GetDeviceContext().swk() != null)
        {
            GetDeviceContext().swg((System.Drawing.Drawing2D.GraphicsPath)null);
        }
        GetDeviceContext().swg(false);
    }

    private void SelectClipPathWithMode(IntPtr record)
    {
        System.Type recordType;
        recordType = typeof(SingleValueRecord);
        SingleValueRecord valueRecord;
        valueRecord = (SingleValueRecord)Marshal.PtrToStructure(record, recordType);
        bool succeeded;
        // The same mode value is applied to the native context first and then used to combine the
        // recorded path.
        succeeded = GdiFunctions.SelectClipPath(GetDeviceContext().swe(), valueRecord.achy);
        ByteSizes.jnr(succeeded);
        System.Drawing.Drawing2D.GraphicsPath path;
        path = GetDeviceContext().swk();
        if (path != null)
        {
            LanvoDex.Native.COMBINE_RGN regionMode;
            regionMode = (LanvoDex.Native.COMBINE_RGN)(valueRecord.achy);
            int mode = default;
            // Win32 region modes are AND = 1, OR = 2, XOR = 3, DIFF = 4 and COPY = 5.
            // CombineMode's Intersect, Union, Xor and Exclude share values 1 to 4, so those are
            // cast straight across, but COPY's 5 would be CombineMode.Complement, so it is mapped
            // to Replace.
            switch (regionMode)
            {
                case LanvoDex.Native.COMBINE_RGN.RGN_COPY:

                    {
                        mode = (int)(System.Drawing.Drawing2D.CombineMode.Replace);

                        break;

                    }

                default:

                    {
                        mode = (int)regionMode;

                        break;

                    }

            }

            System.Drawing.Drawing2D.CombineMode combineMode;

            combineMode = (System.Drawing.Drawing2D.CombineMode)mode;

            jnq().odt(path, combineMode);
        }
    }

    private void DrawPolygon(IntPtr record)
    {
        System.Drawing.Drawing2D.GraphicsPath path = default;
        System.Drawing.Color penColor = default;
        PolyPointsRecord16 pointsRecord;
        // Draws a polygon from a record with 16-bit points, which ConvertPathElements turns into a
        // PointF array.
        pointsRecord = (PolyPointsRecord16)Marshal.PtrToStructure(record, typeof(PolyPointsRecord16));
        System.Drawing.PointF[] points;
        points = ConvertPathElements(pointsRecord.acjq);
        try
        {
            // In recording mode the polygon is only added to the open path.
            if (GetDeviceContext().swo())
            {
                GetDeviceContext().swk().AddPolygon(points);
                return;
            }
            path = new System.Drawing.Drawing2D.GraphicsPath(GetDeviceContext().swu());
            path.AddPolygon(points);
            if (GetDeviceContext().swi() != null)
            {
                jnq().odt(GetDeviceContext().swi(), path);
                // The filled polygon's vertical span is registered only after a fill, not after an
                // outline alone.
                AddVerticalExtent(points);
            }
            if (GetDeviceContext().swj() != null)
            {
                penColor = GetDeviceContext().swj().Color;
                // An outline is skipped when the pen colour's alpha is zero, which is the case for
                // pens CreatePen built from the null style.
                if (penColor.A != 0)
                {
                    jnq().odt(GetDeviceContext().swj(), path);
                }
            }
            path.Dispose();
        }
        catch
        {
        }
    }

    private void AddVerticalExtent(System.Drawing.PointF[] points)
    {
        float top = default, bottom = default;
        int index = default;
        if (points == null)
        {
            return;
        }
        if (points.Length < 2)
        {
            return;
        }
        top = points[0].Y;
        bottom = points[0].Y;
        for (index = 1; index < points.Length; index++)
        {
            if (points[index].Y < top)
            {
                top = points[index].Y;
            }
            if (points[index].Y > bottom)
            {
                bottom = points[index].Y;
            }
        }
        FloatRange range;
        // The height counts both end rows; for Y values 10, 30 and 20, top is 10 and the height is
        // 30 - 10 + 1 = 21.
        range = new FloatRange(top, bottom - top + 1);
        GetBrushHolder().lhg(range);
    }

    private void SetIcmMode(IntPtr record)
    {
        System.Type recordType;
        recordType = typeof(SingleValueRecord);
        SingleValueRecord valueRecord;
        valueRecord = (SingleValueRecord)Marshal.PtrToStructure(record, recordType);
        GdiFunctions.SetICMMode(GetDeviceContext().swe(), valueRecord.achy);
    }

    private void DrawBitmap(IntPtr record)
    {
        int headerOffset = default;
        IntPtr bitmapInfoPointer = default;
        System.Type recordType;
        recordType = typeof(BitmapRecord);
        BitmapRecord bitmapRecord;
        bitmapRecord = (BitmapRecord)Marshal.PtrToStructure(record, recordType);
        // When swl() returns a value, that value is drawn in place of the record's own bitmap
        // bits. Both rectangles are converted with the per-axis helpers, and the method returns
        // without reading any DIB.
        if (GetDeviceContext().swl() != null)
        {
            System.Drawing.RectangleF source = default, destination = default;
            source = System.Drawing.RectangleF.Empty;
            source.X = LogicalToDeviceX((float)bitmapRecord.acka);
            source.Y = __nef2d127de37b942baad06145((float)bitmapRecord.ackb);
            source.Width = LogicalToDeviceLengthX((float)bitmapRecord.ackj);
            source.Height = LogicalToDeviceLengthY((float)bitmapRecord.ackk);
            destination = System.Drawing.RectangleF.Empty;
            destination.X = LogicalToDeviceX((float)bitmapRecord.acjv);
            destination.Y = __nef2d127de37b942baad06145((float)bitmapRecord.acjw);
            destination.Width = LogicalToDeviceLengthX((float)bitmapRecord.acjx);
            destination.Height = LogicalToDeviceLengthY((float)bitmapRecord.acjy);
            jnq().odt(GetDeviceContext().swl(), destination, source, GetDeviceContext().swm().PageUnit);
            return;
        }
        headerOffset = bitmapRecord.ackf;
        // The record's header offset counts from a point 2 * ByteSizes.jnf bytes before record, so
        // that amount is subtracted before adding it to the pointer.
        headerOffset -= 2 * ByteSizes.jnf;
        bitmapInfoPointer = new System.IntPtr(record.ToInt64() + headerOffset);
        System.Type infoType;
        infoType = typeof(BitmapInfoRecord);
        BitmapInfoRecord bitmapInfo;
        bitmapInfo = (BitmapInfoRecord)Marshal.PtrToStructure(bitmapInfoPointer, infoType);
        int usage;
        usage = bitmapRecord.ackh;
        uint rasterOperation;
        rasterOperation = bitmapRecord.acki;
        System.Drawing.Rectangle sourceRect;
        sourceRect = new System.Drawing.Rectangle(bitmapRecord.acka, bitmapRecord.ackb, bitmapRecord.ackj, bitmapRecord.ackk);
        System.Drawing.Rectangle destinationRect;
        destinationRect = new System.Drawing.Rectangle(bitmapRecord.acjv, bitmapRecord.acjw, bitmapRecord.acjx, bitmapRecord.acjy);
        // Both rectangles are converted to device space and truncated to whole pixels before
        // drawing.
        destinationRect = System.Drawing.Rectangle.Truncate(LogicalToDeviceRect((System.Drawing.RectangleF)destinationRect));
        sourceRect = System.Drawing.Rectangle.Truncate(LogicalToDeviceRect((System.Drawing.RectangleF)sourceRect));
        System.Drawing.Image image;
        image = CreateBitmapFromDib(usage, rasterOperation, record, bitmapInfoPointer, bitmapInfo, bitmapRecord.acke);
        System.Drawing.Graphics graphics;
        // The Graphics over the new image is used only to supply its PageUnit to the draw call,
        // and is disposed afterwards.
        graphics = System.Drawing.Graphics.FromImage(image);
        if (destinationRect.Height > 0)
        {
            System.Drawing.Point location;
            location = destinationRect.Location;
            // A vertical span is registered only for a positive-height destination whose top edge
            // is not at Y = 0.
            if (location.Y != 0)
            {
                FloatRange range;
                range = new FloatRange(destinationRect.Location.Y, destinationRect.Height);
                GetBrushHolder().lhg(range);
            }
        }
        jnq().odt(image, (System.Drawing.RectangleF)destinationRect, (System.Drawing.RectangleF)sourceRect, graphics.PageUnit);
        graphics.Dispose();
    }

    private void PolyBezierTo(IntPtr record)
    {
        PolyBezierRecord bezierRecord;
        bezierRecord = (PolyBezierRecord)Marshal.PtrToStructure(record, typeof(PolyBezierRecord));
        System.Drawing.PointF[] points;
        // The Bézier points from the record are converted to PointF. In recording mode they are
        // added to the open path, and otherwise they are drawn with the swj() value through odz
        // when it is set.
        points = __n5feceb66ffc86f38d952786c(bezierRecord.acjt);
        if (GetDeviceContext().swo())
        {
            GetDeviceContext().swk().AddBeziers(points);
            return;
        }
        if (GetDeviceContext().swj() != null)
        {
            jnq().odz(GetDeviceContext().swj(), points);
        }
    }
}
