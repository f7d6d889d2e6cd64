internal partial class EmfRecordPlayer2 : MetafileRenderer2
{
    private void PlayCreatePenIndirect(nint A_0)
    {
        System.Drawing.Pen bpen = null;
        System.Drawing.Color bclr = new System.Drawing.Color();
        DrawingState bLogPen = default(DrawingState);
        bLogPen = (DrawingState)ReadStructureFields(A_0, bLogPen);
        LanvoDex.Native.PS_PEN_TYPE penType = (LanvoDex.Native.PS_PEN_TYPE)(bLogPen.arho & 0xF0000);
        // Only a geometric pen has its width converted by LogicalWidthToDevice; any other pen type
        // keeps the raw width from the record.
        float penWidth = bLogPen.Alpha;
        LanvoDex.Native.PS_PEN_STYLE penStyle = (LanvoDex.Native.PS_PEN_STYLE)(bLogPen.arho & 0xF);
        if (penType == LanvoDex.Native.PS_PEN_TYPE.PS_GEOMETRIC)
        {
            //使用笔宽,而不是像素
            penWidth = LogicalWidthToDevice(penWidth);
        }
        //创建画笔
        int color = bLogPen.arhr;
        bclr = System.Drawing.ColorTranslator.FromWin32(color);
        bpen = new System.Drawing.Pen(bclr, penWidth);
        // End cap, join and style are separate bit fields of one style word: 0xF is the dash
        // style, 0xF00 (3840) the end cap, 0xF000 (61440) the join, and 0xF0000 the pen type. A
        // cap or join value that matches none of the branches leaves the Pen default in place.
        LanvoDex.Native.PS_PEN_CAP_STYLE endCap = (LanvoDex.Native.PS_PEN_CAP_STYLE)(bLogPen.arho & 3840);
        if (endCap == LanvoDex.Native.PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND)
        {
            bpen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
        }
        else if (endCap == LanvoDex.Native.PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE)
        {
            bpen.EndCap = System.Drawing.Drawing2D.LineCap.Square;
        }
        else if (endCap == LanvoDex.Native.PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT)
        {
            bpen.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
        }
        LanvoDex.Native.PS_PEN_JOIN_STYLE joinStyle = (LanvoDex.Native.PS_PEN_JOIN_STYLE)(bLogPen.arho & 61440);
        if (joinStyle == LanvoDex.Native.PS_PEN_JOIN_STYLE.PS_JOIN_MITER)
        {
            bpen.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
        }
        else if (joinStyle == LanvoDex.Native.PS_PEN_JOIN_STYLE.PS_JOIN_ROUND)
        {
            bpen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
        }
        else if (joinStyle == LanvoDex.Native.PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL)
        {
            bpen.LineJoin = System.Drawing.Drawing2D.LineJoin.Bevel;
        }
        // The miter limit is copied from the current GDI state into the new pen only when
        // GdiNative.GetMiterLimit reports success; otherwise the pen keeps its own default.
        bool miterPresent = GdiNative.GetMiterLimit(Canvas().aefz(), out var pmiterLimit);
        if (miterPresent)
        {
            bpen.MiterLimit = pmiterLimit;
        }
        // Win32 PS_SOLID through PS_DASHDOTDOT (0 to 4) have the same numbers and order as
        // DashStyle Solid through DashDotDot, so a direct cast works. PS_NULL (5) becomes a
        // transparent colour. Higher values keep the default solid dash.
        if ((int)penStyle < 5)
        {
            bpen.DashStyle = (System.Drawing.Drawing2D.DashStyle)penStyle;
        }
        else if ((int)penStyle == 5)
        {
            bpen.Color = System.Drawing.Color.Transparent;
        }
        int ind = bLogPen.X;
        // The finished pen is handed to the object table under the index taken from the record, so
        // a later select record can find it by that number.
        Canvas().aefy().amdv(bpen, ind);
    }
    private void PlaySelectObject(byte[] A_0)
    {
        object val = default(object);
        int ind;
        if (A_0 == null)
        {
            throw new System.ArgumentNullException(nameof(A_0));
        }
        // The first four bytes hold the object index. BitConverter throws if the buffer is shorter
        // than four bytes.
        ind = System.BitConverter.ToInt32(A_0, 0);
        val = Canvas().aefy().amdw(ind);
        Canvas().aego(val);
        // Only font objects update pzu; pens, brushes and other objects are just passed to aego.
        if (val is FontHolder)
        {
            pzu = (val as FontHolder).aegv();
        }
    }
    private void PlaySelectStoredObject(byte[] A_0)
    {
        if (A_0 == null)
        {
            throw new System.ArgumentNullException(nameof(A_0));
        }
        int ind = System.BitConverter.ToInt32(A_0, 0);
        object val = Canvas().aefy().amdx(ind);
        Canvas().aegb(val);
    }
    private void PlayCreateBrushIndirect(nint A_0)
    {
        Slot2 bBrush = (Slot2)ReadStructure(A_0, typeof(Slot2));
        System.Drawing.Brush brsh = null;
        System.Drawing.Color bclr = System.Drawing.ColorTranslator.FromWin32(bBrush.ario.aril);
        LanvoDex.Native.BS_BRUSH_STYLE style = bBrush.ario.arik;
        // Only solid, null and hatched styles produce a brush. Any other style leaves brsh null,
        // and nothing is stored under the index.
        switch (style)
        {
            case LanvoDex.Native.BS_BRUSH_STYLE.BS_SOLID://实心笔刷
                brsh = new System.Drawing.SolidBrush(bclr);
                break;
            case LanvoDex.Native.BS_BRUSH_STYLE.BS_NULL://空白笔刷
                brsh = new System.Drawing.SolidBrush(System.Drawing.Color.Empty);
                break;
            case LanvoDex.Native.BS_BRUSH_STYLE.BS_HATCHED:
                // Win32 HS_ values 0 to 5 have the same numbers as HatchStyle Horizontal,
                // Vertical, ForwardDiagonal, BackwardDiagonal, Cross and DiagonalCross, so a
                // direct cast works.
                System.Drawing.Drawing2D.HatchStyle type = (System.Drawing.Drawing2D.HatchStyle)bBrush.ario.arim;
                // The hatch background is read from the current GDI background colour when the
                // brush is created, so a later background change does not affect this brush.
                int color = GdiNative.GetBkColor(Canvas().aefz());
                System.Drawing.Color backColor = System.Drawing.ColorTranslator.FromWin32(color);
                brsh = new System.Drawing.Drawing2D.HatchBrush(type, bclr, backColor);
                break;
        }
        if (brsh != null)
        {
            int ind = bBrush.arin;
            Canvas().aefy().amdv(brsh, ind);
        }
    }
    private void PlaySetPolyFillMode(nint A_0)
    {
        Counter fillMode = (Counter)ReadStructure(A_0, typeof(Counter));
        // Win32 ALTERNATE is 1 and WINDING is 2, while FillMode.Alternate is 0 and
        // FillMode.Winding is 1, hence the subtraction.
        System.Drawing.Drawing2D.FillMode mode = (System.Drawing.Drawing2D.FillMode)(fillMode.arip - 1);
        Canvas().aegb(mode);
    }
    private void PlayPolyPolygon(byte[] A_0, bool A_1)
    {
        if (A_0 == null)
        {
            throw new System.ArgumentNullException(nameof(A_0));
        }
        int num = 0;
        int num2 = MetafileRenderer2.IntSize;
        // The record holds bounds, polygon count, total point count, one count per polygon, then
        // the points. ReadRect only moves the offset past the bounds.
        ReadRect(A_0, ref num);
        int num3 = System.BitConverter.ToInt32(A_0, num);
        num += num2;
        int num4 = System.BitConverter.ToInt32(A_0, num);
        num += num2;
        // The polygon count must fit in the bytes that remain at four bytes per count. For
        // example, with 16 bytes left, at most 4 polygons are accepted.
        if (num3 < 0 || num4 < 0 || num3 > (A_0.Length - num) / num2)
        {
            throw new System.ArgumentException("Invalid polygon count.", nameof(A_0));
        }
        int[] array = ReadInt32Array(A_0, num3, ref num);
        System.Drawing.Point[] array2 = ReadPointArray(A_0, num4, ref num, A_1);
        int num5 = 0;
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath(Canvas().aegp());
        for (int i = 0; i < num3 && i < array.Length; i++)
        {
            int num6 = array[i];
            // Each polygon's point count is checked against the points not yet used, which
            // prevents reading past the point array.
            if (num6 < 0 || num6 > array2.Length - num5)
            {
                throw new System.ArgumentException("Invalid polygon point count.", nameof(A_0));
            }
            System.Drawing.PointF[] array3 = new System.Drawing.PointF[num6];
            int num7 = 0;
            bool hasLastChar = false;
            int num8 = num5;
            int num9 = num5 + num6;
            for (; num8 < num9; num8++)
            {
                array3[num7] = array2[num8];
                // hasLastChar becomes true once any two consecutive points differ. Polygons with
                // fewer than two points, or with every point identical, are skipped.
                if (num7 > 0 && array3[num7 - 1] != array3[num7])
                {
                    hasLastChar = true;
                }
                num7++;
            }
            num5 += num6;
            if (hasLastChar)
            {
                graphicsPath.AddPolygon(array3);
                graphicsPath.CloseFigure();
            }
        }
        // While a path is being recorded the polygons are only added to the open path. Otherwise
        // they are filled straight away.
        if (Canvas().aegj())
        {
            Canvas().aegf().AddPath(graphicsPath, false);
        }
        else
        {
            // For a winding fill the path is filled directly. For an alternate fill it is first
            // wrapped in a Region.
            if (Canvas().aegd() != null && Canvas().aegp() == System.Drawing.Drawing2D.FillMode.Winding)
            {
                Context().xol(Canvas().aegd(), graphicsPath);
            }
            else if (Canvas().aegd() != null && Canvas().aegp() == System.Drawing.Drawing2D.FillMode.Alternate)
            {
                Context().xol(Canvas().aegd(), new System.Drawing.Region(graphicsPath));
            }
            // The outline step runs only when Canvas().aege() is set, and it is independent of
            // whether a fill took place.
            if (Canvas().aege() != null)
            {
                Context().xol(new System.Drawing.Pen(Canvas().aegd()), graphicsPath);
            }
        }
        graphicsPath.Dispose();
    }
    private void PlaySetMapMode(nint A_0)
    {
        Counter @struct = (Counter)ReadStructure(A_0, typeof(Counter));
        GdiNative.SetMapMode(Canvas().aefz(), @struct.arip);
    }
    private void PlaySetWindowOrgEx(nint A_0)
    {
        ValueCarrier @struct = (ValueCarrier)ReadStructure(A_0, typeof(ValueCarrier));
        IntSize2 point = @struct.Value;
        PackedPoint oldOrigin = default(PackedPoint);
        // The previous origin that GDI returns is discarded. The same holds for the other window
        // and viewport setters below.
        GdiNative.SetWindowOrgEx(Canvas().aefz(), point.ariy, point.ariz, ref oldOrigin);
    }
    private void PlaySetWindowExtEx(nint A_0)
    {
        ValueCarrier @struct = (ValueCarrier)ReadStructure(A_0, typeof(ValueCarrier));
        IntSize2 point = @struct.Value;
        IntSize2 oldExtent = default(IntSize2);
        GdiNative.SetWindowExtEx(Canvas().aefz(), point.ariy, point.ariz, ref oldExtent);
    }
    private void PlaySetViewportOrgEx(nint A_0)
    {
        ValueHolder @struct = (ValueHolder)ReadStructure(A_0, typeof(ValueHolder));
        PackedPoint point = @struct.Value;
        PackedPoint oldOrigin = default(PackedPoint);
        GdiNative.SetViewportOrgEx(Canvas().aefz(), point.aric, point.arid, ref oldOrigin);
    }
    private void PlaySetViewportExtEx(nint A_0)
    {
        ValueCarrier @struct = (ValueCarrier)ReadStructure(A_0, typeof(ValueCarrier));
        IntSize2 point = @struct.Value;
        IntSize2 oldExtent = default(IntSize2);
        GdiNative.SetViewportExtEx(Canvas().aefz(), point.ariy, point.ariz, ref oldExtent);
    }
    private bool IsTinyExtent(IntSize2 A_0)
    {
        // Returns true only when both components are at most 1. For example, (1, 0) gives true and
        // (2, 0) gives false.
        if (A_0.ariy <= 1)
        {
            return A_0.ariz <= 1;
        }
        return false;
    }
    private void PlayScaleViewportExtEx(nint A_0)
    {
        ScaleRecord @struct = (ScaleRecord)ReadStructure(A_0, typeof(ScaleRecord));
        IntSize2 lpSize = default(IntSize2);
        // The four record fields are passed in order as the scaling operands. The returned extent
        // is discarded and only the success flag is checked.
        bool flag = GdiNative.ScaleViewportExtEx(Canvas().aefz(), @struct.arka, @struct.arkb, @struct.arkc, @struct.arkd, ref lpSize);
        MetafileRenderer2.CheckResult(flag);
    }
    private void PlayScaleWindowExtEx(nint A_0)
    {
        ScaleRecord @struct = (ScaleRecord)ReadStructure(A_0, typeof(ScaleRecord));
        IntSize2 lpSize = default(IntSize2);
        bool flag = GdiNative.ScaleWindowExtEx(Canvas().aefz(), @struct.arka, @struct.arkb, @struct.arkc, @struct.arkd, ref lpSize);
        MetafileRenderer2.CheckResult(flag);
    }
    private void PlayBeginPath(nint A_0)
    {
        MetafileRenderer2.CheckResult(GdiNative.BeginPath(Canvas().aefz()));
        System.Drawing.Drawing2D.FillMode fillMode = Canvas().aegp();
        // The path is created with the current fill mode before the recording flag is set. Later
        // records that see aegj() true then append to aegf(), so the path must already exist.
        Canvas().aegb(new System.Drawing.Drawing2D.GraphicsPath(fillMode));
        Canvas().aegb(true);
    }
    private void PlayMoveToEx(nint A_0)
    {
        InnerWrapper point = (InnerWrapper)ReadStructure(A_0, typeof(InnerWrapper));
        PackedPoint point2 = point.arke;
        // The point is stored unconverted. PlayLineTo converts its start point itself.
        Canvas().aegb(PackedPoint.ToPointF(point2));
    }
    private void PlayLineTo(nint A_0)
    {
        InnerWrapper point = (InnerWrapper)ReadStructure(A_0, typeof(InnerWrapper));
        PackedPoint point2 = point.arke;
        System.Drawing.PointF start = Canvas().aegi();
        System.Drawing.PointF end = new System.Drawing.PointF(point2.aric, point2.arid);
        // Both ends are converted to device space and then shifted by half the pen width. This
        // dereferences aege(), so the pen is read here before the null check further down.
        start = LogicalToDevicePoint(start);
        start.X += Canvas().aege().Width / 2f;
        start.Y += Canvas().aege().Width / 2f;
        end = LogicalToDevicePoint(end);
        end.X += Canvas().aege().Width / 2f;
        end.Y += Canvas().aege().Width / 2f;
        // diffX and diffY measure how far the converted start moved from the stored point. When
        // xpm() is non-null both ends are pulled back by that amount. For example, a stored start
        // of (10, 10) that converts to (26, 26) gives an offset of (16, 16), so an end of (46, 46)
        // becomes (30, 30).
        float diffX = start.X - Canvas().aegi().X;
        float diffY = start.Y - Canvas().aegi().Y;
        if (Context().xpm() != null)
        {
            start = new System.Drawing.PointF(start.X - diffX, start.Y - diffY);
            end = new System.Drawing.PointF(end.X - diffX, end.Y - diffY);
        }
        // GDI's own LineTo is given the raw logical coordinates, not the converted ones.
        bool flag = GdiNative.LineTo(Canvas().aefz(), point2.aric, point2.arid);
        MetafileRenderer2.CheckResult(flag);
        if (Canvas().aegj())
        {
            Canvas().aegf().AddLine(start, end);
            return;
        }
        if (Canvas().aege() != null)
        {
            System.Drawing.PointF[] array = new System.Drawing.PointF[2] { start, end };
            Context().xoh(Canvas().aege(), array);
        }
    }
    private void PlayEndPath(nint A_0)
    {
        MetafileRenderer2.CheckResult(GdiNative.EndPath(Canvas().aefz()));
        // Ending a path only clears the recording flag. The path in aegf() is kept so that
        // PlaySelectClipPath can still use it.
        Canvas().aegb(false);
    }
    private void PlayAbortPath(nint A_0)
    {
        MetafileRenderer2.CheckResult(GdiNative.AbortPath(Canvas().aefz()));
        System.Drawing.Drawing2D.GraphicsPath gpath = Canvas().aegf();
        if (gpath != null)
        {
            // Aborting discards the recorded path as well as clearing the flag, unlike
            // PlayEndPath.
            Canvas().aegb((System.Drawing.Drawing2D.GraphicsPath)null);
        }
        Canvas().aegb(false);
    }
    private void PlaySelectClipPath(nint A_0)
    {
        Counter dwMode = (Counter)ReadStructure(A_0, typeof(Counter));
        bool flag = GdiNative.SelectClipPath(Canvas().aefz(), dwMode.arip);
        MetafileRenderer2.CheckResult(flag);
        System.Drawing.Drawing2D.GraphicsPath gp = Canvas().aegf();
        if (gp != null)
        {
            LanvoDex.Native.COMBINE_RGN crgn = (LanvoDex.Native.COMBINE_RGN)dwMode.arip;
            System.Drawing.Drawing2D.CombineMode rm = System.Drawing.Drawing2D.CombineMode.Replace;
            // RGN_AND through RGN_DIFF (1 to 4) match CombineMode Intersect through Exclude (1 to
            // 4). RGN_COPY (5) would cast to Complement, so it is mapped to Replace instead.
            if (crgn != LanvoDex.Native.COMBINE_RGN.RGN_COPY)
            {
                rm = (System.Drawing.Drawing2D.CombineMode)crgn;
            }
            Context().xol(gp, rm);
        }
    }
    private void PlayPolyDraw(nint A_0)
    {
        PointTypesRecord polyRecord = default(PointTypesRecord);
        polyRecord = (PointTypesRecord)ReadStructureFields(A_0, polyRecord);
        System.Drawing.PointF[] array = LogicalToDevicePoints(polyRecord.arkh);
        try
        {
            // Inside a path the polygon is only appended. The early return skips creating and
            // disposing p.
            if (Canvas().aegj())
            {
                Canvas().aegf().AddPolygon(array);
                return;
            }
            System.Drawing.Drawing2D.GraphicsPath p = new System.Drawing.Drawing2D.GraphicsPath(Canvas().aegp());
            p.AddPolygon(array);
            // A fill is skipped when the brush is a solid brush with alpha 0. The extent is
            // recorded only when a fill actually happens.
            if (Canvas().aegd() != null && (!(Canvas().aegd() is System.Drawing.SolidBrush) || ((System.Drawing.SolidBrush)Canvas().aegd()).Color.A != 0))
            {
                Context().xol(Canvas().aegd(), p);
                RegisterVerticalExtent(array);
            }
            if (Canvas().aege() != null && Canvas().aege().Color.A != 0)
            {
                Context().xol(Canvas().aege(), p);
            }
            p.Dispose();
        }
        catch
        {
        }
    }
    private void RegisterVerticalExtent(System.Drawing.PointF[] A_0)
    {
        if (A_0 == null || A_0.Length < 2)
        {
            return;
        }
        float top = A_0[0].Y;
        float bottom = A_0[0].Y;
        for (int i = 1; i < A_0.Length; i++)
        {
            if (A_0[i].Y < top)
            {
                top = A_0[i].Y;
            }
            if (A_0[i].Y > bottom)
            {
                bottom = A_0[i].Y;
            }
        }
        // The height counts both end rows. For example, Y values of 10, 30 and 20 give top 10 and
        // height 21.
        FloatRange rect = new FloatRange(top, bottom - top + 1f);
        BrushCache().tly(rect);
    }
    private void PlaySetIcmMode(nint A_0)
    {
        Counter mode = (Counter)ReadStructure(A_0, typeof(Counter));
        GdiNative.SetICMMode(Canvas().aefz(), mode.arip);
    }
}
