/*
 * Replays EMF records against a native GDI device context while mirroring the resulting state into
 * a managed GDI+ context that GetDeviceContext() returns. Each Play method reads its record from a
 * native pointer or a byte array, forwards state changes to the native DC through GdiNative, and
 * updates the managed pen, brush, fill mode, current position and path. Pens and brushes are built
 * as GDI+ objects and stored in a handle table under the record's handle, where later select and
 * delete records find them. BeginPath sets a path-mode flag; while it is set, drawing records add
 * geometry to the open GraphicsPath instead of drawing through pfv(), until EndPath or AbortPath
 * clears it.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using LanvoDex.Native;

internal partial class EmfPlayer
    : RecordPlayerBase
{

    #region METAFILE PROCESSSING

    private void PlayCreatePen(IntPtr recordPointer)
    {
        EmfPenObject record;
        PS_PEN_TYPE penType;
        Pen pen;
        float miterLimit;
        bool miterLimitOk;
        float width;
        PS_PEN_STYLE penStyle;
        Color color;
        PS_PEN_CAP_STYLE penCapStyle;
        PS_PEN_JOIN_STYLE penJoinStyle;
        int handle;
        record = new EmfPenObject();

        record = (EmfPenObject)FillStructureFromPointer(recordPointer, record);

        // The top style nibble (0x000F0000) holds the pen type: geometric pens have widths in
        // logical units that need mapping to device units, while cosmetic widths are used as they
        // are.
        penType = (PS_PEN_TYPE)(record.aqog & 0x000F0000);

        width = record.aqoh;

        if (penType == PS_PEN_TYPE.PS_GEOMETRIC)
            width = LogicalToDeviceWidth(width);

        // FromWin32 reads the COLORREF layout 0x00BBGGRR, so the red byte is the lowest.
        color = System.Drawing.ColorTranslator.FromWin32(record.aqoj);
        pen = new System.Drawing.Pen(color, width);

        // The miter limit comes from the native DC's current setting, not from the record; if the
        // call fails, the GDI+ default stays.
        miterLimitOk = GdiNative.GetMiterLimit(GetDeviceContext().admv(), out miterLimit);

        if (miterLimitOk)
        {
            pen.MiterLimit = miterLimit;
        }

        // The low nibble is the dash style. The numeric cast works because the GDI styles below
        // PS_NULL (solid, dash, dot, dash-dot, dash-dot-dot) use the same 0 to 4 numbering as
        // DashStyle. A null pen is kept but made fully transparent, and styles above PS_NULL leave
        // the pen solid.
        penStyle = (PS_PEN_STYLE)(record.aqog & 0x0000000F);

        if (penStyle < PS_PEN_STYLE.PS_NULL)
            pen.DashStyle = (DashStyle)penStyle;
        else if (penStyle == PS_PEN_STYLE.PS_NULL)
            pen.Color = Color.Transparent;

        // Only the end cap is set from bits 0x0F00; the start cap keeps its GDI+ default. A value
        // matching none of the three branches leaves the cap unchanged.
        penCapStyle = (PS_PEN_CAP_STYLE)(record.aqog & 0x00000F00);

        if (PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND == penCapStyle)
        {
            pen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
        }
        else if (PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE == penCapStyle)
        {
            pen.EndCap = System.Drawing.Drawing2D.LineCap.Square;
        }
        else if (PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT == penCapStyle)
        {
            pen.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
        }

        // Bits 0xF000 select the join; an unmatched value keeps the GDI+ default join.
        penJoinStyle = (PS_PEN_JOIN_STYLE)((int)record.aqog & 0x0000F000);

        if (PS_PEN_JOIN_STYLE.PS_JOIN_MITER == penJoinStyle)
        {
            pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
        }
        else if (PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL == penJoinStyle)
        {
            pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Bevel;
        }
        else if (PS_PEN_JOIN_STYLE.PS_JOIN_ROUND == penJoinStyle)
        {
            pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
        }

        // The pen is stored under the object index given in the record, so a later select or
        // delete record with the same index reaches this pen.
        handle = record.aqob;
        GetDeviceContext().admu().alko(pen, handle);
    }

    private void PlaySelectObject(byte[] data)
    {
        int handle;
        object o;

        if (data == null)
        {
            throw new ArgumentNullException(spr499.aqqi(spr3009.adag, spr8156.adqo));
        }

        // The first four bytes of the record data are the object handle; an array shorter than
        // four bytes makes BitConverter throw.
        handle = BitConverter.ToInt32(data, 0);

        // Get object.

        o = GetDeviceContext().admu().alkn(handle);

        // Whatever the table returns is handed to the context, which applies it according to its
        // type.
        GetDeviceContext().admx(o);

        // Selecting a font also replaces auxiliaryContext with the context obtained from the font
        // handle.
        if (o is FontHandle)
        {
            auxiliaryContext = ((FontHandle)o).adnr();
        }
    }

    private void PlayDeleteObject(byte[] data)
    {
        int handle;
        if (data == null)
        {
            throw new ArgumentNullException(spr499.aqqi(spr3009.adag, spr8156.adqo));
        }
        handle = BitConverter.ToInt32(data, 0);

        // Get object.

        Object o = GetDeviceContext().admu().alkp(handle);

        // The object taken from the handle table by alkp is passed on to the context.
        GetDeviceContext().adnj(o);
    }

    private void PlayCreateBrushIndirect(IntPtr recordPointer)
    {
        Type type;
        EmfBrushRecord record;
        Brush brush;
        Color color;

        type = typeof(EmfBrushRecord);

        record = new EmfBrushRecord();

        record = (EmfBrushRecord)ReadStructure(recordPointer, type);

        // Styles without a case here (such as pattern or DIB brushes) leave brush null, so nothing
        // is stored under the record's handle.
        brush = null;

        // Convert color.
        color = System.Drawing.ColorTranslator.FromWin32(record.aqpg.aqpd);

        // Get style.
        BS_BRUSH_STYLE lbStyle = record.aqpg.aqpc;

        switch (lbStyle)
        {
            case BS_BRUSH_STYLE.BS_SOLID:
                brush = new System.Drawing.SolidBrush(color);
                break;

            case BS_BRUSH_STYLE.BS_NULL:
                // GDI+ brush cannot be null, so we use transparent.
                brush = new System.Drawing.SolidBrush(System.Drawing.Color.Empty);
                break;

            case BS_BRUSH_STYLE.BS_HATCHED:
                {
                    // The cast relies on GDI hatch indices 0 to 5 (horizontal, vertical, forward
                    // diagonal, backward diagonal, cross, diagonal cross) matching the first six
                    // HatchStyle values.
                    HatchStyle hatchStyle = (HatchStyle)((int)record.aqpg.aqpe);
                    // The background colour is taken from the DC when the brush is created, so a
                    // later SetBkColor record does not change brushes that already exist.
                    int bkColor = GdiNative.GetBkColor(GetDeviceContext().admv());
                    Color backColor = System.Drawing.ColorTranslator.FromWin32(bkColor);
                    brush = new System.Drawing.Drawing2D.HatchBrush(hatchStyle, color, backColor);
                }
                break;
        }

        if (brush != null)
        {
            int handle = record.aqpf;

            GetDeviceContext().admu().alko(brush, handle);
        }
    }

    private void PlaySetPolyFillMode(IntPtr recordPointer)
    {
        Type type;
        DwordValueRecord record;
        FillMode mode;

        type = typeof(DwordValueRecord);

        record = new DwordValueRecord();

        record = (DwordValueRecord)ReadStructure(recordPointer, type);

        // GDI numbers ALTERNATE as 1 and WINDING as 2, while FillMode uses 0 and 1. For example, a
        // record value of 2 becomes 1, which is FillMode.Winding.
        mode = (FillMode)(record.aqph - 1);
        GetDeviceContext().admx(mode);
    }

    private void PlayPolyPolygon(byte[] data, bool is16Bit)
    {
        int offset;
        int size;
        int pPolyCounts;
        int pts;
        int[] pt;
        System.Drawing.Point[] cPoints;
        int pointCount;
        System.Drawing.Drawing2D.GraphicsPath gp;
        int i;
        int polyCount;
        PointF[] points;
        PointF point;
        int count;
        bool has;
        int j;
        int k;

        if (data == null)
        {
            throw new ArgumentNullException(spr499.aqqi(spr3009.adag, spr8156.adqo));
        }

        offset = 0;
        size = RecordPlayerBase.pfk;

        // The record starts with a bounding rectangle, which is skipped, followed by the polygon
        // count, the total point count, the per-polygon counts and then the points.
        ReadRectangle(data, ref offset);

        pPolyCounts = BitConverter.ToInt32(data, offset);

        offset += size;

        pts = BitConverter.ToInt32(data, offset);

        offset += size;

        // The arithmetic runs in long so that huge counts cannot overflow before the comparison.
        // Each point takes 4 bytes in the 16-bit form and 8 bytes otherwise. Records that claim
        // more data than remains are silently ignored.
        if (pPolyCounts < 0 || pts < 0 ||
            (long)pPolyCounts * size + (long)pts * (is16Bit ? 4 : 8) > data.Length - offset)
        {
            return;
        }

        pt = ReadIntArray(data, pPolyCounts, ref offset);

        cPoints = ReadPointArray(data, pts, ref offset, is16Bit);

        pointCount = 0;

        gp = new System.Drawing.Drawing2D.GraphicsPath(GetDeviceContext().adnl());

        i = 0;
        // Points are consumed in order. For example, with counts {3, 4} and 7 points, the first
        // polygon takes points 0 to 2 and the second takes points 3 to 6. A count that is negative
        // or larger than the remaining points stops the loop, and the polygons already built are
        // kept.
        while (i < pPolyCounts)
        {
            polyCount = pt[i];

            if (polyCount < 0 || polyCount > cPoints.Length - pointCount)
            {
                break;
            }

            points = new PointF[polyCount];
            count = 0;
            has = false;
            j = pointCount;
            k = pointCount + polyCount;

            while (j < k)
            {
                point = (PointF)cPoints[j];
                points[count] = point;

                // The flag is set only if at least two consecutive points differ, so a polygon
                // whose points all coincide is never added.
                if (count > 0 && points[count - 1] != point)
                {
                    has = true;
                }

                count++;
                j++;
            }

            pointCount += count;

            if (has)
            {
                gp.AddPolygon(points);
                gp.CloseFigure();
            }

            i++;
        }

        if (GetDeviceContext().adnf())
        {
            // In path mode the geometry goes into the open path, and nothing is drawn. Because
            // connect is false, these polygons start new figures.
            GetDeviceContext().adnb().AddPath(gp, false);
        }
        else
        {
            if (GetDeviceContext().admz() != null)
            {
                // Winding paths are filled directly; under alternate mode the fill goes through a
                // Region built from the path.
                if (GetDeviceContext().adnl() == FillMode.Winding)
                {
                    pfv().wuz(GetDeviceContext().admz(), gp);
                }
                else
                {
                    pfv().wuz(GetDeviceContext().admz(), new System.Drawing.Region(gp));
                }
            }

            if (GetDeviceContext().adna() != null)
            {
                pfv().wuz(new System.Drawing.Pen(GetDeviceContext().admz()), gp);
            }
        }

        // The temporary path is disposed in both branches, because AddPath copies its geometry
        // into the open path.
        gp.Dispose();
    }

    private void PlaySetMapMode(IntPtr recordPointer)
    {
        Type type;
        DwordValueRecord record;

        type = typeof(DwordValueRecord);

        record = new DwordValueRecord();

        record = (DwordValueRecord)ReadStructure(recordPointer, type);

        // Only the native DC is changed here; no managed state is touched.
        GdiNative.SetMapMode(GetDeviceContext().admv(), record.aqph);
    }

    private void PlaySetWindowOrg(IntPtr recordPointer)
    {
        Type type;
        EmfSizeRecord record;
        IntSize pt;
        DcOrigin x;

        type = typeof(EmfSizeRecord);

        record = new EmfSizeRecord();

        record = (EmfSizeRecord)ReadStructure(recordPointer, type);

        pt = record.aqqq;

        x = new DcOrigin();

        // The size record's Width and Height carry the x and y of the new origin. The previous
        // origin written into x is not used.
        GdiNative.SetWindowOrgEx(GetDeviceContext().admv(), pt.Width, pt.Height, ref x);
    }

    private void PlaySetWindowExt(IntPtr recordPointer)
    {
        Type type;
        EmfSizeRecord record;
        IntSize pt;
        IntSize x;

        type = typeof(EmfSizeRecord);

        record = new EmfSizeRecord();

        record = (EmfSizeRecord)ReadStructure(recordPointer, type);

        pt = record.aqqq;

        x = new IntSize();

        // The previous extent returned in x is discarded.
        GdiNative.SetWindowExtEx(GetDeviceContext().admv(), pt.Width, pt.Height, ref x);
    }

    private void PlaySetViewportOrg(IntPtr recordPointer)
    {
        Type type;
        ViewportOriginRecord record;
        DcOrigin pt;
        DcOrigin x;

        type = typeof(ViewportOriginRecord);

        record = new ViewportOriginRecord();

        record = (ViewportOriginRecord)ReadStructure(recordPointer, type);

        pt = record.aqqr;

        x = new DcOrigin();

        // The record's point gives the new viewport origin in device units; the old origin is
        // discarded.
        GdiNative.SetViewportOrgEx(GetDeviceContext().admv(), pt.aqou, pt.aqov, ref x);
    }

    private void PlaySetViewportExt(IntPtr recordPointer)
    {
        Type type;
        EmfSizeRecord record;
        IntSize pt;
        IntSize x;

        type = typeof(EmfSizeRecord);

        record = new EmfSizeRecord();

        record = (EmfSizeRecord)ReadStructure(recordPointer, type);

        pt = record.aqqq;

        x = new IntSize();

        GdiNative.SetViewportExtEx(GetDeviceContext().admv(), pt.Width, pt.Height, ref x);
    }

    private bool IsUnitExtent(IntSize size)
    {
        // Any extent with both sides at most 1, including zero or negative sides, counts as a unit
        // extent. For example, (1, 0) returns true and (2, 1) returns false.
        if (size.Width <= 1 && size.Height <= 1)
            return true;
        return false;
    }

    private void PlayScaleViewportExt(IntPtr recordPointer)
    {
        Type type;
        ScaleExtentRecord record;
        IntSize x;

        type = typeof(ScaleExtentRecord);

        record = new ScaleExtentRecord();

        record = (ScaleExtentRecord)ReadStructure(recordPointer, type);

        x = new IntSize();

        // The four record values are the x numerator, x denominator, y numerator and y
        // denominator. For example, an x extent of 100 scaled by 3/2 becomes 150.
        bool result = GdiNative.ScaleViewportExtEx(GetDeviceContext().admv(), record.aqqs, record.aqqt, record.aqqu, record.aqqv, ref x);
        __n4a44dc15364204a80fe80e90(result);
    }

    private void PlayScaleWindowExt(IntPtr recordPointer)
    {
        Type type;
        ScaleExtentRecord record;
        IntSize x;

        type = typeof(ScaleExtentRecord);

        record = new ScaleExtentRecord();

        record = (ScaleExtentRecord)ReadStructure(recordPointer, type);

        x = new IntSize();

        // The new window extent is the old extent multiplied by numerator over denominator on each
        // axis, and the old extent returned in x is discarded.
        bool result = GdiNative.ScaleWindowExtEx(GetDeviceContext().admv(), record.aqqs, record.aqqt, record.aqqu, record.aqqv, ref x);
        __n4a44dc15364204a80fe80e90(result);
    }


    private void PlayBeginPath(IntPtr recordPointer)
    {
        bool result = GdiNative.BeginPath(GetDeviceContext().admv());
        __n4a44dc15364204a80fe80e90(result);

        // The new managed path starts with the context's current fill mode. It is stored before
        // the flag is set, so drawing records in path mode always find a path.
        var m = GetDeviceContext().adnl();
        GetDeviceContext().admx(new GraphicsPath(m));

        GetDeviceContext().admx(true);
    }

    private void PlayMoveTo(IntPtr recordPointer)
    {
        Type type;
        PointRecord record;
        DcOrigin p;


        type = typeof(PointRecord);

        record = new PointRecord();

        record = (PointRecord)ReadStructure(recordPointer, type);

        p = record.aqqw;

        // Only the managed current position changes; the native DC's position is not moved here.
        GetDeviceContext().admx(DcOrigin.aqox(p));
    }

    private void PlayLineTo(IntPtr recordPointer)
    {
        Type type;
        PointRecord record;
        DcOrigin p;
        PointF start;
        PointF end;
        bool result;
        PointF[] pts;

        type = typeof(PointRecord);
        record = new PointRecord();
        record = (PointRecord)ReadStructure(recordPointer, type);
        p = record.aqqw;

        start = GetDeviceContext().adne();

        // Perform coordinates special adjustment.
        end = new System.Drawing.PointF(p.aqou, p.aqov);
        // Both endpoints are mapped to device units and then shifted by half the pen width on each
        // axis. For example, a pen 4 wide moves both points by (2, 2).
        start = LogicalToDevicePoint(start);
        start.X += GetDeviceContext().adna().Width / 2f;
        start.Y += GetDeviceContext().adna().Width / 2f;
        end = LogicalToDevicePoint(end);
        end.X += GetDeviceContext().adna().Width / 2f;
        end.Y += GetDeviceContext().adna().Width / 2f;

        // The native call receives the untransformed logical endpoint and moves the DC's own
        // current position.
        result = GdiNative.LineTo(GetDeviceContext().admv(), p.aqou, p.aqov);
        __n4a44dc15364204a80fe80e90(result);

        if (GetDeviceContext().adnf())
        {
            GetDeviceContext().adnb().AddLine(start, end);
        }
        else if (GetDeviceContext().adna() != null)
        {
            pts = new PointF[] { start, end };
            pfv().wuz(GetDeviceContext().adna(), pts);
        }
    }

    private void PlayEndPath(IntPtr recordPointer)
    {
        bool result = GdiNative.EndPath(GetDeviceContext().admv());
        __n4a44dc15364204a80fe80e90(result);

        // The managed path stays stored after the flag is cleared, so a following SelectClipPath
        // can still use it.
        GetDeviceContext().admx(false);
    }

    private void PlayAbortPath(IntPtr recordPointer)
    {
        bool result = GdiNative.AbortPath(GetDeviceContext().admv());
        __n4a44dc15364204a80fe80e90(result);

        System.Drawing.Drawing2D.GraphicsPath path = GetDeviceContext().adnb();

        if (path != null)
        {
            // Unlike EndPath, aborting discards the managed path as well as clearing path mode.
            GetDeviceContext().admx((System.Drawing.Drawing2D.GraphicsPath)null);
        }


        GetDeviceContext().admx(false);
    }

    private void PlaySelectClipPath(IntPtr recordPointer)
    {
        DwordValueRecord record;
        COMBINE_RGN operation;
        Type type;
        bool result;
        System.Drawing.Drawing2D.GraphicsPath nativePath;
        int mode;
        CombineMode combineMode;

        type = typeof(DwordValueRecord);

        record = new DwordValueRecord();

        record = (DwordValueRecord)ReadStructure(recordPointer, type);

        result = GdiNative.SelectClipPath(GetDeviceContext().admv(), record.aqph);
        __n4a44dc15364204a80fe80e90(result);

        nativePath = GetDeviceContext().adnb();

        if (nativePath != null)
        {
            // RGN_AND through RGN_DIFF (1 to 4) match Intersect, Union, Xor and Exclude in
            // CombineMode, but RGN_COPY (5) has to become Replace (0).
            operation = (COMBINE_RGN)record.aqph;

            if (operation == COMBINE_RGN.RGN_COPY)
            {
                mode = 0;
            }
            else
            {
                mode = (int)operation;
            }


            combineMode = (CombineMode)mode;
            pfv().wuz(nativePath, combineMode);
        }
    }

    private void PlayPolygon(IntPtr recordPointer)
    {
        PolyPointRecord record;
        PointF[] points;
        System.Drawing.Drawing2D.GraphicsPath path;
        Color penColor;

        record = new PolyPointRecord();

        record = (PolyPointRecord)FillStructureFromPointer(recordPointer, record);

        points = ConvertNativePointFArray(record.aqqz);

        // Any exception raised while building or drawing the polygon is swallowed, so one bad
        // record does not stop playback.
        try
        {
            if (GetDeviceContext().adnf())
            {
                GetDeviceContext().adnb().AddPolygon(points);
            }
            else
            {
                path = new System.Drawing.Drawing2D.GraphicsPath(GetDeviceContext().adnl());

                path.AddPolygon(points);

                if (GetDeviceContext().admz() != null)
                {
                    pfv().wuz(GetDeviceContext().admz(), path);
                    // The vertical extent of each filled polygon is reported to the brush
                    // resource.
                    UpdateVerticalSpan(points);
                }

                if (GetDeviceContext().adna() != null)
                {
                    penColor = GetDeviceContext().adna().Color;

                    // Pens created with PS_NULL have a transparent colour, so this test skips
                    // drawing their outlines.
                    if (penColor.A != 0)
                    {
                        pfv().wuz(GetDeviceContext().adna(), path);
                    }
                }

                path.Dispose();
            }
        }
        catch
        {
        }
    }

    private void UpdateVerticalSpan(PointF[] points)
    {
        float minY;
        float maxY;
        int i;
        VerticalSpan clipRectangle;

        // Fewer than two points leaves the brush resource unchanged.
        if (points != null && points.Length >= 2)
        {
            minY = points[0].Y;
            maxY = points[0].Y;

            i = 1;
            while (i < points.Length)
            {
                if (points[i].Y < minY)
                {
                    minY = points[i].Y;
                }

                if (points[i].Y > maxY)
                {
                    maxY = points[i].Y;
                }

                i++;
            }

            // The height counts both end rows. For example, Y values 10, 30 and 20 give a span
            // starting at 10 with height 21.
            clipRectangle = new VerticalSpan(minY, (maxY - minY) + 1f);
            GetBrushResource().ssq(clipRectangle);
        }
    }

    private void PlaySetIcmMode(IntPtr recordPointer)
    {
        Type type;
        DwordValueRecord record;

        type = typeof(DwordValueRecord);

        record = new DwordValueRecord();

        record = (DwordValueRecord)ReadStructure(recordPointer, type);

        // ICM mode is passed only to the native DC.
        GdiNative.SetICMMode(GetDeviceContext().admv(), record.aqph);
    }


    #endregion
}
