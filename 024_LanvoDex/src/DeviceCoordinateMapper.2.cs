/*
 * Replays metafile records for pens, brushes, object selection and deletion, fill and map modes,
 * window and viewport setup, paths, clipping and polygons. Each handler reads its record from a
 * pointer or byte array, updates the native device context through GdiNative using the handle from
 * GetSurface().aegh(), and keeps managed counterparts such as pens, brushes, fill mode and a
 * GraphicsPath on the surface. Created pens and brushes are stored under the record's slot index
 * with amem, and select and delete fetch them by that index. BeginPath passes true to aegj and
 * EndPath or AbortPath pass false, and the drawing handlers branch on aegr() to append to the path
 * from aegn() instead of drawing through Context().
 */
using System;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using LanvoDex.Native;

internal partial class DeviceCoordinateMapper : MetafileRenderer2
{
    private void PlayCreatePen(IntPtr recordPtr)
    {
        Pen pen;
        float miterLimit;
        bool hasMiterLimit;
        PS_PEN_STYLE penStyle;
        PS_PEN_CAP_STYLE capStyle;
        PS_PEN_JOIN_STYLE joinStyle;
        PenRecord record = default;
        PS_PEN_TYPE penType;
        float width;
        Color color;
        int index;

        // FillStructureFields copies the unmanaged record at recordPtr into the struct; the fields
        // read below come from that copy.
        record = (PenRecord)this.FillStructureFields(recordPtr, record);

        // aric packs the whole pen description, using the Win32 masks: 0xF0000 for type, 0xF for
        // style, 0xF00 for end cap and 0xF000 for join.
        penType = (PS_PEN_TYPE)(record.aric & 0xf0000);

        width = record.arid;

        // Only geometric pen widths are converted from logical to device units; a cosmetic pen
        // keeps the raw width from the record.
        if (penType == PS_PEN_TYPE.PS_GEOMETRIC)
        {
            width = this.LogicalToDeviceWidth(width);
        }

        // arif is a Win32 COLORREF (0x00BBGGRR), which FromWin32 turns into an opaque Color.
        color = ColorTranslator.FromWin32(record.arif);
        pen = new Pen(color, width);

        // The miter limit comes from the current native DC rather than the record, and it is
        // applied only when the call succeeds; otherwise the GDI+ default stays.
        hasMiterLimit = GdiNative.GetMiterLimit(GetSurface().aegh(), out miterLimit);
        if (hasMiterLimit)
        {
            pen.MiterLimit = miterLimit;
        }

        penStyle = (PS_PEN_STYLE)(record.aric & 0xf);
        // Win32 styles 0 to 4 (solid, dash, dot, dash-dot, dash-dot-dot) have the same numbers as
        // DashStyle, so a cast is enough. Style 5, the null pen, becomes a transparent colour, so
        // PlayPolygon skips its outline. Higher styles keep the solid default.
        if ((int)penStyle < 5)
        {
            pen.DashStyle = (DashStyle)penStyle;
        }
        else if ((int)penStyle == 5)
        {
            pen.Color = Color.Transparent;
        }

        // Only EndCap is set, so StartCap keeps its GDI+ default. A value that matches no case
        // also leaves EndCap at its default.
        capStyle = (PS_PEN_CAP_STYLE)(record.aric & 0xf00);
        switch (capStyle)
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
        }

        joinStyle = (PS_PEN_JOIN_STYLE)(record.aric & 0xf000);
        switch (joinStyle)
        {
            case PS_PEN_JOIN_STYLE.PS_JOIN_ROUND:
            {
                pen.LineJoin = LineJoin.Round;
                break;
            }

            case PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL:
            {
                pen.LineJoin = LineJoin.Bevel;
                break;
            }

            case PS_PEN_JOIN_STYLE.PS_JOIN_MITER:
            {
                pen.LineJoin = LineJoin.Miter;
                break;
            }
        }

        // The finished pen goes into the surface's object table at the slot number carried by the
        // record, where PlaySelectObject later finds it.
        index = record.arhx;
        GetSurface().aegg().amem(pen, index);
    }


    private void PlaySelectObject(byte[] data)
    {
        int index;
        object graphicsObject = null;

        if (data == null)
        {
            // A null buffer is rejected at once. A buffer shorter than four bytes makes
            // BitConverter throw instead.
            throw new ArgumentNullException("");
        }

        // The first four bytes hold the object's slot index, read as a 32-bit integer in machine
        // byte order.
        index = BitConverter.ToInt32(data, 0);

        graphicsObject = GetSurface().aegg().amen(index);
        GetSurface().aegw(graphicsObject);

        // Selecting a GdiObjectHandle also replaces tempSurface with the value from its aehd().
        if (graphicsObject is GdiObjectHandle)
        {
            tempSurface = (graphicsObject as GdiObjectHandle).aehd();
        }
    }
    private void PlayDeleteObject(byte[] data)
    {
        int index;
        object graphicsObject = null;

        if (data == null)
        {
            throw new ArgumentNullException("");
        }

        // The slot index is read the same way as in PlaySelectObject, and the object returned by
        // ameo is then passed to the surface.
        index = BitConverter.ToInt32(data, 0);

        graphicsObject = GetSurface().aegg().ameo(index);
        GetSurface().aegj(graphicsObject);
    }

    private void PlayCreateBrushIndirect(IntPtr recordPtr)
    {
        Type recordType;
        Color color;
        HatchStyle hatchStyle;
        int backColorValue;
        Color backColor;
        BrushRecord2 record;
        Brush brush;
        int index;
        BS_BRUSH_STYLE style;

        recordType = typeof(BrushRecord2);
        record = (BrushRecord2)this.ReadStructure(recordPtr, recordType);

        brush = null;

        // The colour is read for every style but is used only by the solid and hatched cases.
        color = ColorTranslator.FromWin32(record.arjc.ariz);

        style = record.arjc.ariy;
        switch (style)
        {
            case BS_BRUSH_STYLE.BS_NULL:
            {
                // A null brush is a SolidBrush of Color.Empty, whose alpha is 0, so PlayPolygon
                // sees it as invisible and skips the fill.
                brush = new SolidBrush(Color.Empty);
                break;
            }

            case BS_BRUSH_STYLE.BS_SOLID:
            {
                brush = new SolidBrush(color);
                break;
            }

            case BS_BRUSH_STYLE.BS_HATCHED:
            {
                // Win32 hatch indices 0 to 5 (horizontal, vertical, forward diagonal, backward
                // diagonal, cross, diagonal cross) have the same numbers as HatchStyle, so a cast
                // is enough.
                hatchStyle = (HatchStyle)((int)record.arjc.arja);
                // The hatch background comes from the DC's background colour when the brush is
                // created, so a later change to that colour does not affect the brush.
                backColorValue = GdiNative.GetBkColor(GetSurface().aegh());
                backColor = ColorTranslator.FromWin32(backColorValue);

                brush = new HatchBrush(hatchStyle, color, backColor);
                break;
            }
        }

        // Styles with no case here, such as pattern or DIB brushes, leave brush null, so nothing
        // is stored and that slot is left unchanged.
        if (brush != null)
        {
            index = record.arjb;
            GetSurface().aegg().amem(brush, index);
        }
    }
    private void PlaySetPolyFillMode(IntPtr recordPtr)
    {
        Type recordType;
        Marker2 record;
        FillMode fillMode;

        recordType = typeof(Marker2);
        record = (Marker2)this.ReadStructure(recordPtr, recordType);

        // Win32 numbers the modes ALTERNATE = 1 and WINDING = 2, while FillMode has Alternate = 0
        // and Winding = 1, so subtracting 1 maps 2 to Winding.
        fillMode = (FillMode)(record.arjd - 1);

        // Only the surface's fill mode changes here; later paths are built with it through aegx().
        GetSurface().aegj(fillMode);
    }

    private void PlayPolyPolygon(byte[] data, bool shortPoints)
    {
        int offset;
        int intSize;
        int polygonCount;
        int pointCount;
        int[] polygonPointCounts;
        Point[] points;
        int start;
        GraphicsPath path;

        if (data == null)
        {
            throw new ArgumentNullException("");
        }

        // The buffer holds bounds, then the polygon count, the total point count, one point count
        // per polygon, and then the points, stored as 16-bit values when shortPoints is set.
        offset = 0;
        intSize = MetafileRenderer2.IntSize;
        // ReadBounds moves offset past the bounds, which are not used afterwards.
        this.ReadBounds(data, ref offset);
        polygonCount = BitConverter.ToInt32(data, offset);
        offset += intSize;
        pointCount = BitConverter.ToInt32(data, offset);
        offset += intSize;
        polygonPointCounts = this.ReadInt32Array(data, polygonCount, ref offset);
        points = this.ReadPointArray(data, pointCount, ref offset, shortPoints);

        start = 0;
        path = new GraphicsPath(GetSurface().aegx());

        for (int polygonIndex = 0; polygonIndex < polygonCount; polygonIndex++)
        {
            int count = polygonPointCounts[polygonIndex];

            // A negative count, or one larger than the points left, stops the loop, and polygons
            // already added are still drawn. With counts {3, 2} and 5 points, the first polygon
            // uses points 0 to 2 and the second uses points 3 to 4.
            if (count < 0 || count > points.Length - start)
            {
                break;
            }

            PointF[] polygon = new PointF[count];
            int filled = 0;
            bool hasDistinctPoints = false;
            int end = start + count;

            for (int pointIndex = start; pointIndex < end; pointIndex++)
            {
                PointF point = points[pointIndex];
                polygon[filled] = point;

                if (filled > 0 && polygon[filled - 1] != point)
                {
                    hasDistinctPoints = true;
                }

                filled++;
            }

            // start moves forward even when a polygon is skipped, so the next polygon still begins
            // at the right point.
            start += filled;

            // A polygon whose points are all the same, or that has fewer than two points, is left
            // out of the path.
            if (hasDistinctPoints)
            {
                path.AddPolygon(polygon);
                path.CloseFigure();
            }
        }

        // While a path is being recorded, the figures join the surface's path unconnected instead
        // of being drawn.
        if (GetSurface().aegr())
        {
            GetSurface().aegn().AddPath(path, false);
        }
        else
        {
            // With winding fill the path itself is passed to Context().xol. With alternate fill a
            // Region built from the path is passed instead.
            if (GetSurface().aegl() != null && GetSurface().aegx() == FillMode.Winding)
            {
                Context().xol(GetSurface().aegl(), path);
            }
            else if (GetSurface().aegl() != null && GetSurface().aegx() == FillMode.Alternate)
            {
                Context().xol(GetSurface().aegl(), new Region(path));
            }

            if (GetSurface().aegm() != null)
            {
                Context().xol(new Pen(GetSurface().aegl()), path);
            }
        }

        path.Dispose();
    }

    private void PlaySetMapMode(IntPtr recordPtr)
    {
        Type recordType;
        Marker2 record;

        recordType = typeof(Marker2);
        record = (Marker2)this.ReadStructure(recordPtr, recordType);

        // arjd is handed to the native DC unchanged as the Win32 mapping mode.
        GdiNative.SetMapMode(GetSurface().aegh(), record.arjd);
    }
    private void PlaySetWindowOrgEx(IntPtr recordPtr)
    {
        Type recordType;
        SizeArgs record;
        IntSize size;
        PointConverter previousOrigin;

        recordType = typeof(SizeArgs);
        record = (SizeArgs)this.ReadStructure(recordPtr, recordType);

        // The record's size field carries the new origin, with Width as x and Height as y. The
        // previous origin is thrown away and the result is not checked.
        size = record.arkm;
        previousOrigin = default(PointConverter);
        GdiNative.SetWindowOrgEx(GetSurface().aegh(), size.Width, size.Height, ref previousOrigin);
    }
    private void PlaySetWindowExtEx(IntPtr recordPtr)
    {
        Type recordType;
        SizeArgs record;
        IntSize size;
        IntSize previousSize;

        recordType = typeof(SizeArgs);
        record = (SizeArgs)this.ReadStructure(recordPtr, recordType);

        size = record.arkm;
        previousSize = default(IntSize);
        GdiNative.SetWindowExtEx(GetSurface().aegh(), size.Width, size.Height, ref previousSize);
    }

    private void PlaySetViewportOrgEx(IntPtr recordPtr)
    {
        Type recordType;
        StateHolder record;
        PointConverter origin;
        PointConverter previousOrigin;

        recordType = typeof(StateHolder);
        record = (StateHolder)this.ReadStructure(recordPtr, recordType);

        origin = record.arkn;
        previousOrigin = default(PointConverter);
        // Unlike the window handlers, the viewport origin comes from a point field, read as ariq
        // for x and arir for y.
        GdiNative.SetViewportOrgEx(GetSurface().aegh(), origin.ariq, origin.arir, ref previousOrigin);
    }
    private void PlaySetViewportExtEx(IntPtr recordPtr)
    {
        Type recordType;
        SizeArgs record;
        IntSize size;
        IntSize previousSize;

        recordType = typeof(SizeArgs);
        record = (SizeArgs)this.ReadStructure(recordPtr, recordType);

        size = record.arkm;
        previousSize = default(IntSize);
        GdiNative.SetViewportExtEx(GetSurface().aegh(), size.Width, size.Height, ref previousSize);
    }



    private bool IsDegenerateExtent(IntSize size)
    {
        // True only when both sides are at most 1. For example (1, 0) gives true and (1, 2) gives
        // false.
        if (size.Width <= 1 && size.Height <= 1)
        {
            return true;
        }

        return false;
    }

    private void PlayScaleViewportExtEx(IntPtr recordPtr)
    {
        Type recordType;
        ScaleArgs record;
        IntSize previousSize;
        bool ok;

        recordType = typeof(ScaleArgs);
        record = (ScaleArgs)this.ReadStructure(recordPtr, recordType);

        previousSize = default(IntSize);
        // The four record fields are passed in the Win32 order x numerator, x denominator, y
        // numerator, y denominator. A failed call is reported through CheckResult.
        ok = GdiNative.ScaleViewportExtEx(GetSurface().aegh(), record.arko, record.arkp, record.arkq, record.arkr, ref previousSize);

        MetafileRenderer2.CheckResult(ok);
    }
    private void PlayScaleWindowExtEx(IntPtr recordPtr)
    {
        Type recordType;
        ScaleArgs record;
        IntSize previousSize;
        bool ok;

        recordType = typeof(ScaleArgs);
        record = (ScaleArgs)this.ReadStructure(recordPtr, recordType);

        previousSize = default(IntSize);
        ok = GdiNative.ScaleWindowExtEx(GetSurface().aegh(), record.arko, record.arkp, record.arkq, record.arkr, ref previousSize);

        MetafileRenderer2.CheckResult(ok);
    }


    private void PlayBeginPath(IntPtr recordPtr)
    {
        bool ok;
        FillMode fillMode;

        ok = GdiNative.BeginPath(GetSurface().aegh());
        MetafileRenderer2.CheckResult(ok);

        // The managed path is created with the current fill mode before the flag is raised, so
        // drawing handlers that check aegr() find a path ready in aegn().
        fillMode = GetSurface().aegx();
        GetSurface().aegj(new GraphicsPath(fillMode));

        GetSurface().aegj(true);
    }
    private void PlayMoveToEx(IntPtr recordPtr)
    {
        Type recordType;
        PointArgs record;
        PointConverter point;

        recordType = typeof(PointArgs);
        record = (PointArgs)this.ReadStructure(recordPtr, recordType);

        point = record.arks;

        // The point is stored on the surface, and PlayLineTo reads it back through aegq() as its
        // start point. The native DC's current position is not moved here.
        GetSurface().aegj(PointConverter.arit(point));
    }
    private void PlayLineTo(IntPtr recordPtr)
    {
        Type recordType;
        PointArgs record;
        PointConverter target;

        PointF start;
        PointF end;

        float offsetX;
        float offsetY;
        bool ok;

        PointF[] line = default;

        recordType = typeof(PointArgs);
        record = (PointArgs)this.ReadStructure(recordPtr, recordType);

        target = record.arks;

        start = GetSurface().aegq();
        end = new PointF(target.ariq, target.arir);
        start = this.LogicalToDevicePoint(start);
        // Both end points are shifted by half the pen width on both axes. A pen of width 4 moves
        // each point by 2.
        start.X += GetSurface().aegm().Width / 2.0F;
        start.Y += GetSurface().aegm().Width / 2.0F;

        end = this.LogicalToDevicePoint(end);
        end.X += GetSurface().aegm().Width / 2.0F;
        end.Y += GetSurface().aegm().Width / 2.0F;

        // The offset is how far the converted start moved from the stored position. Stored (10,
        // 10) converted to (25, 25) gives an offset of (15, 15).
        offsetX = start.X - GetSurface().aegq().X;
        offsetY = start.Y - GetSurface().aegq().Y;

        if (Context().xpm() != null)
        {
            // When Context().xpm() is not null, the offset is removed from both points, so the
            // start returns to the stored position and the end moves by the same amount. With the
            // numbers above, an end of (45, 25) becomes (30, 10).
            start = new PointF(start.X - offsetX, start.Y - offsetY);
            end = new PointF(end.X - offsetX, end.Y - offsetY);
        }

        // The native LineTo gets the record's logical target, so the DC's current position follows
        // the record.
        ok = GdiNative.LineTo(GetSurface().aegh(), target.ariq, target.arir);
        MetafileRenderer2.CheckResult(ok);

        if (GetSurface().aegr())
        {
            GetSurface().aegn().AddLine(start, end);
        }
        else if (GetSurface().aegm() != null)
        {
            line = new PointF[2] {start, end};
            Context().xoh(GetSurface().aegm(), line);
        }
    }
    private void PlayEndPath(IntPtr recordPtr)
    {
        bool ok;

        ok = GdiNative.EndPath(GetSurface().aegh());
        MetafileRenderer2.CheckResult(ok);

        // Only the recording flag is cleared; the path stays on the surface for PlaySelectClipPath
        // or later drawing.
        GetSurface().aegj(false);
    }
    private void PlayAbortPath(IntPtr recordPtr)
    {
        bool ok;
        GraphicsPath path;

        ok = GdiNative.AbortPath(GetSurface().aegh());
        MetafileRenderer2.CheckResult(ok);

        path = GetSurface().aegn();
        if (path != null)
        {
            // The cast picks the GraphicsPath overload of aegj, which drops the recorded path.
            GetSurface().aegj((GraphicsPath)null);
        }

        GetSurface().aegj(false);
    }

    private void PlaySelectClipPath(IntPtr recordPtr)
    {
        Type recordType;
        Marker2 record;
        bool ok;
        GraphicsPath path;
        COMBINE_RGN combine;

        int mode;
        CombineMode combineMode;

        recordType = typeof(Marker2);
        record = (Marker2)this.ReadStructure(recordPtr, recordType);

        ok = GdiNative.SelectClipPath(GetSurface().aegh(), record.arjd);
        MetafileRenderer2.CheckResult(ok);

        path = GetSurface().aegn();
        if (path != null)
        {
            // arjd uses the Win32 RGN_ values AND = 1, OR = 2, XOR = 3, DIFF = 4 and COPY = 5. The
            // first four match CombineMode Intersect, Union, Xor and Exclude, while COPY must
            // become Replace = 0.
            combine = (COMBINE_RGN)record.arjd;

            if (combine == COMBINE_RGN.RGN_COPY)
            {
                mode = 0;
            }
            else
            {
                mode = (int)combine;
            }

            combineMode = (CombineMode)mode;
            Context().xol(path, combineMode);
        }
    }

    private void PlayPolygon(IntPtr recordPtr)
    {
        PolygonRecord record = default;
        GraphicsPath path = default;
        PointF[] points;

        Color brushColor = default;
        Color penColor = default;

        record = (PolygonRecord)this.FillStructureFields(recordPtr, record);

        points = this.ToPointFArray(record.arkv);

        try
        {
            if (GetSurface().aegr())
            {
                GetSurface().aegn().AddPolygon(points);
                // In path mode the polygon is only recorded; the finally-free return leaves path
                // null, so there is nothing to dispose.
                return;
            }

            path = new GraphicsPath(GetSurface().aegx());

            path.AddPolygon(points);

            if (GetSurface().aegl() != null)
            {
                // Brushes that are not SolidBrush count as visible. A solid brush with alpha 0,
                // such as the null brush, skips both the fill and the span update.
                bool fillVisible = true;

                if (GetSurface().aegl() is SolidBrush)
                {
                    brushColor = (GetSurface().aegl() as SolidBrush).Color;
                    fillVisible = brushColor.A != 0;
                }

                if (fillVisible)
                {
                    Context().xol(GetSurface().aegl(), path);
                    this.UpdateVerticalSpan(points);
                }
            }

            if (GetSurface().aegm() != null)
            {
                penColor = GetSurface().aegm().Color;

                // A pen with alpha 0, such as one made from a null pen style, draws no outline.
                if (penColor.A != 0)
                {
                    Context().xol(GetSurface().aegm(), path);
                }
            }

            path.Dispose();
        }
        catch
        {
        }
    }
    private void UpdateVerticalSpan(PointF[] points)
    {
        float top = default;
        float bottom = default;
        int index;
        VerticalSpan span;

        if (points == null)
        {
            return;
        }

        // Fewer than two points leaves the brush state unchanged.
        if (points.Length >= 2)
        {
            top = points[0].Y;
            bottom = points[0].Y;
            index = 1;
        }
        else
        {
            return;
        }

        for ( ; index < points.Length; index++)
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

        // The height counts both edge rows. Y values 10, 40 and 25 give top 10 and height 31.
        span = new VerticalSpan(top, (bottom - top) + 1);
        GetBrushState().tly(span);
    }

    private void PlaySetIcmMode(IntPtr recordPtr)
    {
        Type recordType;
        Marker2 record;

        recordType = typeof(Marker2);
        record = (Marker2)this.ReadStructure(recordPtr, recordType);

        // arjd is handed to the native DC unchanged as the ICM mode.
        GdiNative.SetICMMode(GetSurface().aegh(), record.arjd);
    }
}
