/*
 * Translates recorded GDI drawing calls into System.Drawing objects while replaying the same calls
 * on a native device context obtained from Helper().GDHandle(). Creation calls decode a marshalled
 * argument struct or a byte buffer, build a Pen or Brush and register it in the container under
 * its handle, or fetch a stored object and make it current. Mapping-mode, window and viewport
 * calls only forward to GDI. BeginPath sets a flag that makes IntPolygon, IntLineTo and
 * IntExtCreateRegion add geometry to the current GraphicsPath instead of appending it to the
 * canvas. EndPath and AbortPath clear the flag, and IntSelectClipPath turns the kept path into the
 * canvas clip.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Native;

internal partial class spr᫋ : tx
{
    /// <summary>
    /// Splits the packed penStyle into four bit fields: pen type (0x000F0000), join (0x0000F000),
    /// end cap (0x00000F00) and dash style (low nibble). Any join or cap value that is not matched
    /// leaves the Pen default. The finished pen is registered under arg.penHandle.
    /// </summary>
    private void IntCreatePenIndirect(nint lParam)
    {
        STRUCT_WIN_ARG_PEN arg = new STRUCT_WIN_ARG_PEN();
        arg = (STRUCT_WIN_ARG_PEN)ConvertFromIntPtr(lParam, arg);

        Pen pen;
        PS_PEN_TYPE penType = (PS_PEN_TYPE)(arg.penStyle & 0x000F0000);
        float width = arg.width;

        PS_PEN_STYLE pst = (PS_PEN_STYLE)(arg.penStyle & 0x0000000F);

        // Only geometric pens have their width passed through DipWidth; cosmetic pens keep the raw
        // width.
        if (penType == PS_PEN_TYPE.PS_GEOMETRIC)
        {
            width = DipWidth(width);
        }

        PS_PEN_CAP_STYLE pec = (PS_PEN_CAP_STYLE)(arg.penStyle & 0x00000F00);

        PS_PEN_JOIN_STYLE pjt = (PS_PEN_JOIN_STYLE)(arg.penStyle & 0x0000F000);

        Color color = ColorTranslator.FromWin32(arg.color);
        pen = new Pen(color, width);


        // The pen takes the device context's current miter limit, and only when GetMiterLimit
        // succeeds.
        bool b = NativeMethods.GetMiterLimit(Helper().GDHandle(), out float miterLimit);
        if (b)
        {
            pen.MiterLimit = miterLimit;
        }
        if (pjt == PS_PEN_JOIN_STYLE.PS_JOIN_MITER)
        {
            pen.LineJoin = LineJoin.Miter;
        }
        else if (pjt == PS_PEN_JOIN_STYLE.PS_JOIN_ROUND)
        {
            pen.LineJoin = LineJoin.Round;
        }
        else if (pjt == PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL)
        {
            pen.LineJoin = LineJoin.Bevel;
        }

        if (pec == PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT)
        {
            pen.EndCap = LineCap.Flat;
        }
        else if (pec == PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND)
        {
            pen.EndCap = LineCap.Round;
        }
        else if (pec == PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE)
        {
            pen.EndCap = LineCap.Square;
        }
        // Dash styles below PS_NULL are cast straight to DashStyle by numeric value. PS_NULL keeps
        // a solid pen with a transparent colour, so later alpha checks such as the one in
        // IntExtCreateRegion skip it. Styles above PS_NULL stay solid.
        if (pst < PS_PEN_STYLE.PS_NULL)
        {
            pen.DashStyle = (DashStyle)pst;
        }
        else if (pst == PS_PEN_STYLE.PS_NULL)
        {
            pen.Color = Color.Transparent;
        }
        Helper().Container().Add(pen, arg.penHandle);
    }

    /// <summary>
    /// The first four bytes of buf hold a container index, so a buffer shorter than four bytes
    /// makes BitConverter.ToInt32 throw. The stored object becomes the current font in any case,
    /// but jtz is updated only when it is a WindowsFont.
    /// </summary>
    private void IntCreateFontIndirect(byte[] buf)
    {
        if (buf == null)
        {
            throw new ArgumentNullException();
        }
        int index = BitConverter.ToInt32(buf, 0);
        object o = Helper().Container().Get(index);
        Helper().SetCurrentFont(o);
        if (o is WindowsFont)
        {
            jtz = (o as WindowsFont).GetFont();
        }
    }

    /// <summary>
    /// Reads a container index from the first four bytes and makes the object found by Lookup the
    /// current pen.
    /// </summary>
    private void IntSetTextJustification(byte[] buf)
    {
        if (buf == null)
        {
            throw new ArgumentNullException();
        }
        int index = BitConverter.ToInt32(buf, 0);
        object o = Helper().Container().Lookup(index);

        Helper().SetCurrentPen(o);
    }

    /// <summary>
    /// Only BS_SOLID, BS_NULL and BS_HATCHED produce a brush. Any other style registers nothing
    /// under arg.brushHandle.
    /// </summary>
    private void IntCreateSolidBrush(nint lParam)
    {
        Type type = typeof(STRUCT_WIN_ARG_BRUSH);
        STRUCT_WIN_ARG_BRUSH arg = (STRUCT_WIN_ARG_BRUSH)ConvertFromIntPtr(lParam, type);
        Brush b = null;
        Color color = ColorTranslator.FromWin32(arg.logBrush.lbColor);
        BS_BRUSH_STYLE bs = arg.logBrush.lbStyle;
        switch (bs)
        {
            case BS_BRUSH_STYLE.BS_SOLID:
                b = new SolidBrush(color);
                break;
            case BS_BRUSH_STYLE.BS_NULL:
                // Color.Empty has alpha 0, which is what IntExtCreateRegion tests to skip filling
                // with this brush.
                b = new SolidBrush(Color.Empty);
                break;
            case BS_BRUSH_STYLE.BS_HATCHED:
                // The hatch index is cast directly to HatchStyle. The background colour comes from
                // the device context at creation time, so later background changes do not affect
                // this brush.
                HatchStyle hs = (HatchStyle)(int)arg.logBrush.lbHatch;
                int backColor = NativeMethods.GetBkColor(Helper().GDHandle());
                Color backColorForeColor = ColorTranslator.FromWin32(backColor);
                b = new HatchBrush(hs, color, backColorForeColor);
                break;
        }

        if (b != null)
        {
            Helper().Container().Add(b, arg.brushHandle);
        }
    }

    /// <summary>
    /// GDI passes ALTERNATE as 1 and WINDING as 2, while FillMode uses 0 and 1, so subtracting 1
    /// maps 1 to Alternate and 2 to Winding.
    /// </summary>
    private void IntSetPolyFillMode(nint lParam)
    {
        Type type = typeof(STRUCT_WIN_ARG_LONG);
        STRUCT_WIN_ARG_LONG arg = (STRUCT_WIN_ARG_LONG)ConvertFromIntPtr(lParam, type);
        FillMode fm = (FillMode)(arg.lArg - 1);
        Helper().SetFillMode(fm);

    }

    /// <summary>
    /// Layout after what Read consumes: an int count of polygons, an int count of points, the
    /// per-polygon point counts, then the points, each int field being FieldSize bytes wide. offset
    /// is passed by reference, so every read starts where the previous one stopped.
    /// </summary>
    private void IntPolygon(byte[] buf, bool bAbsolute)
    {
        if (buf == null)
        {
            throw new ArgumentNullException();
        }

        int offset = 0, cb = FieldSize;
        Read(buf, ref offset);
        int pCountsCount = BitConverter.ToInt32(buf, offset);
        offset += cb;
        int pPointsCount = BitConverter.ToInt32(buf, offset);
        offset += cb;

        int[] pCounts = GetArrayFromIntPtr(buf, pCountsCount, ref offset);
        System.Drawing.Point[] pPoints = GetArrayFromIntPtr(buf, pPointsCount, ref offset, bAbsolute);
        int bpos = 0;
        GraphicsPath gp = new GraphicsPath(Helper().GetFillMode());
        for (int i = 0; i < pCounts.Length; i++)
        {
            int npoints = pCounts[i];
            // Each polygon must fit in the points not yet used; a negative count or an overrun
            // throws before any array is sized.
            if (npoints < 0 || npoints > pPoints.Length - bpos)
            {
                throw new ArgumentException();
            }
            PointF[] pfs = new PointF[npoints];
            int nL = 0;
            bool bClose = false;
            int from = bpos, to = bpos + npoints;
            for (int j = from; j < to; j++)
            {
                PointF pf = pPoints[j];
                pfs[nL] = pf;
                // A polygon is added only if some point differs from the one before it. For counts
                // {3,2} the first polygon uses points 0 to 2 and the second uses points 3 and 4.
                // If points 3 and 4 are equal, the second polygon is dropped, but bpos still
                // advances past it.
                if (nL > 0 && pfs[nL - 1] != pf)
                {
                    bClose = true;
                }
                nL++;
            }
            bpos += nL;
            if (bClose)
            {
                gp.AddPolygon(pfs);
                gp.CloseFigure();
            }
        }

        // While a path is being recorded, the figures are copied into it unconnected and nothing
        // is drawn.
        if (Helper().IsInitPath())
        {
            Helper().GetCurrentPath().AddPath(gp, false);
        }
        else
        {
            Brush brush = Helper().GetCurrentBrush();
            // Winding fills append the path itself, while Alternate fills append a Region built
            // from it.
            if (brush != null && Helper().GetFillMode() == FillMode.Winding)
            {
                Canvas().Append(brush, gp);
            }
            else if (brush != null && Helper().GetFillMode() == FillMode.Alternate)
            {
                Canvas().Append(brush, new Region(gp));
            }

            if (Helper().GetCurrentPen() != null)
            {
                Canvas().Append(Helper().GetCurrentPen(), gp);
            }
        }
        gp.Dispose();
    }

    private void IntSetMapMode(nint lParam)
    {
        Type type = typeof(STRUCT_WIN_ARG_LONG);
        STRUCT_WIN_ARG_LONG arg = (STRUCT_WIN_ARG_LONG)ConvertFromIntPtr(lParam, type);
        NativeMethods.SetMapMode(Helper().GDHandle(), arg.lArg);
    }

    private void IntSetWindowOrg(nint lParam)
    {
        Type type = typeof(STRUCT_WIN_ARG_TAGSIZE);
        STRUCT_WIN_ARG_TAGSIZE arg = (STRUCT_WIN_ARG_TAGSIZE)ConvertFromIntPtr(lParam, type);
        TAGSIZE size = arg.sz;
        POINT np = default(POINT);
        // The TAGSIZE width and height are used as the new window origin x and y. The previous
        // origin written to np is discarded, as are the previous values in the other forwarders
        // below.
        NativeMethods.SetWindowOrgEx(Helper().GDHandle(), size.width, size.height, ref np);
    }

    private void IntSetWindowExt(nint lParam)
    {
        Type type = typeof(STRUCT_WIN_ARG_TAGSIZE);
        STRUCT_WIN_ARG_TAGSIZE arg = (STRUCT_WIN_ARG_TAGSIZE)ConvertFromIntPtr(lParam, type);
        TAGSIZE size = arg.sz;
        TAGSIZE ns = default(TAGSIZE);
        NativeMethods.SetWindowExtEx(Helper().GDHandle(), size.width, size.height, ref ns);
    }

    private void IntSetViewportOrgEx(nint lParam)
    {
        Type type = typeof(STRUCT_WIN_ARG_POINT);
        STRUCT_WIN_ARG_POINT arg = (STRUCT_WIN_ARG_POINT)ConvertFromIntPtr(lParam, type);
        POINT point = arg.p;
        POINT np = default(POINT);
        NativeMethods.SetViewportOrgEx(Helper().GDHandle(), point.x, point.y, ref np);
    }

    private void IntSetViewPortExt(nint lParam)
    {
        Type type = typeof(STRUCT_WIN_ARG_TAGSIZE);
        STRUCT_WIN_ARG_TAGSIZE arg = (STRUCT_WIN_ARG_TAGSIZE)ConvertFromIntPtr(lParam, type);
        TAGSIZE size = arg.sz;
        TAGSIZE ns = default(TAGSIZE);
        NativeMethods.SetViewportExtEx(Helper().GDHandle(), size.width, size.height, ref ns);
    }

    /// <summary>
    /// Returns true only when both dimensions are at most 1; for example (1,0) gives true and (2,0)
    /// gives false.
    /// </summary>
    private bool IsValid(TAGSIZE size)
    {
        if (size.width <= 1 && size.height <= 1)
        {
            return true;
        }
        return false;
    }

    private void IntScaleViewportExt(nint lParam)
    {
        Type type = typeof(STRUCT_WIN_ARG_SCALE);
        STRUCT_WIN_ARG_SCALE arg = (STRUCT_WIN_ARG_SCALE)ConvertFromIntPtr(lParam, type);
        TAGSIZE ns = default(TAGSIZE);
        // GDI scales the current extent by Xn/Xd and Yn/Yd; for example an extent of 100 with Xn 3
        // and Xd 2 becomes 150.
        bool b = NativeMethods.ScaleViewportExtEx(Helper().GDHandle(), arg.Xn, arg.Xd, arg.Yn, arg.Yd, ref ns);
        HandleWinError(b);
    }

    private void IntScaleWindowExt(nint lParam)
    {
        Type type = typeof(STRUCT_WIN_ARG_SCALE);
        STRUCT_WIN_ARG_SCALE arg = (STRUCT_WIN_ARG_SCALE)ConvertFromIntPtr(lParam, type);
        TAGSIZE ns = default(TAGSIZE);
        bool b = NativeMethods.ScaleWindowExtEx(Helper().GDHandle(), arg.Xn, arg.Xd, arg.Yn, arg.Yd, ref ns);
        HandleWinError(b);
    }

    private void IntBeginPath(nint lParam)
    {
        bool b = NativeMethods.BeginPath(Helper().GDHandle());
        HandleWinError(b);
        // The path captures the fill mode current at BeginPath; a later IntSetPolyFillMode does
        // not change it.
        FillMode fm = Helper().GetFillMode();
        Helper().SetCurrentPath(new GraphicsPath(fm));
        Helper().SetInitPath(true);
    }

    /// <summary>
    /// Only the stored current position changes here; IntLineTo reads it as its start point.
    /// </summary>
    private void IntMoveTo(nint lParam)
    {
        Type type = typeof(STRUCT_WIN_ARG_PATH_POINT);
        STRUCT_WIN_ARG_PATH_POINT arg = (STRUCT_WIN_ARG_PATH_POINT)ConvertFromIntPtr(lParam, type);
        POINT p = arg.p;
        Helper().SetCurrentPosition(POINT.ToPointF(p));
    }

    private void IntLineTo(nint lParam)
    {
        Type type = typeof(STRUCT_WIN_ARG_PATH_POINT);
        STRUCT_WIN_ARG_PATH_POINT arg = (STRUCT_WIN_ARG_PATH_POINT)ConvertFromIntPtr(lParam, type);
        POINT p = arg.p;
        PointF from = Helper().GetCurrentPosition();
        PointF to = new PointF(p.x, p.y);
        // Both ends go through DipPoint1 and are shifted by half the pen width. ofs is how far the
        // adjusted start moved from the stored position. For example, if the stored position is
        // (10,10), DipPoint1 maps it to (20,20) and the pen is 2 wide, from becomes (21,21) and
        // ofs is (11,11).
        from = DipPoint1(from);
        from.X += Helper().GetCurrentPen().Width / 2;
        from.Y += Helper().GetCurrentPen().Width / 2;
        to = DipPoint1(to);
        to.X += Helper().GetCurrentPen().Width / 2;
        to.Y += Helper().GetCurrentPen().Width / 2;
        PointF ofs = new PointF(from.X - Helper().GetCurrentPosition().X, from.Y - Helper().GetCurrentPosition().Y);
        // When the canvas has a layer, both ends are shifted back by ofs. This returns from to the
        // stored position and moves to by the same amount, so only the offset of the end point
        // relative to the start is kept.
        if (Canvas().Layer() != null)
        {
            from = new PointF(from.X - ofs.X, from.Y - ofs.Y);
            to = new PointF(to.X - ofs.X, to.Y - ofs.Y);
        }
        HandleWinError(NativeMethods.LineTo(Helper().GDHandle(), p.x, p.y));
        if (Helper().IsInitPath())
        {
            Helper().GetCurrentPath().AddLine(from, to);
        }
        else
        {
            if (Helper().GetCurrentPen() != null)
            {
                PointF[] pts = { from, to };
                Canvas().Append(Helper().GetCurrentPen(), pts);
            }
        }
    }

    /// <summary>
    /// The current path is kept after the flag is cleared so that IntSelectClipPath can still use
    /// it.
    /// </summary>
    private void IntEndPath(nint lParam)
    {
        bool b = NativeMethods.EndPath(Helper().GDHandle());
        HandleWinError(b);
        Helper().SetInitPath(false);
    }

    /// <summary>
    /// Unlike IntEndPath, the recorded path is dropped as well as the flag.
    /// </summary>
    private void IntAbortPath(nint lParam)
    {
        bool b = NativeMethods.AbortPath(Helper().GDHandle());
        HandleWinError(b);
        GraphicsPath gp = Helper().GetCurrentPath();
        if (gp != null)
        {
            Helper().SetCurrentPath(null);
        }
        Helper().SetInitPath(false);
    }

    private void IntSelectClipPath(nint lParam)
    {
        Type type = typeof(STRUCT_WIN_ARG_LONG);
        STRUCT_WIN_ARG_LONG arg = (STRUCT_WIN_ARG_LONG)ConvertFromIntPtr(lParam, type);
        // GDI applies the clip first. The managed clip is set only if a recorded path exists.
        bool b = NativeMethods.SelectClipPath(Helper().GDHandle(), arg.lArg);
        HandleWinError(b);
        GraphicsPath path = Helper().GetCurrentPath();
        if (path == null)
        {
            return;
        }
        // GDI region modes RGN_AND, RGN_OR, RGN_XOR and RGN_DIFF (1 to 4) equal Intersect, Union,
        // Xor and Exclude in CombineMode. RGN_COPY (5) would be Complement, so it is mapped to
        // Replace explicitly.
        COMBINE_RGN cr = (COMBINE_RGN)arg.lArg;
        int cm;
        if (cr == COMBINE_RGN.RGN_COPY)
        {
            cm = (int)System.Drawing.Drawing2D.CombineMode.Replace;
        }
        else
        {
            cm = (int)cr;
        }
        System.Drawing.Drawing2D.CombineMode combine = (System.Drawing.Drawing2D.CombineMode)cm;
        Canvas().SetClip(path, combine);
    }

    private void IntExtCreateRegion(nint lParam)
    {
        STRUCT_WIN_ARG_POLYGON arg = new STRUCT_WIN_ARG_POLYGON();
        arg = (STRUCT_WIN_ARG_POLYGON)ConvertFromIntPtr(lParam, arg);
        PointF[] pts = DipPoints(arg.points);
        try
        {
            // During path recording the polygon is only added to the current path, and the return
            // skips all drawing.
            if (Helper().IsInitPath())
            {
                Helper().GetCurrentPath().AddPolygon(pts);
                return;
            }

            GraphicsPath gp = new GraphicsPath(Helper().GetFillMode());
            gp.AddPolygon(pts);
            Brush brush = Helper().GetCurrentBrush();
            if (brush != null)
            {
                // A SolidBrush with alpha 0, such as the BS_NULL brush, is not filled; any other
                // brush type is always filled.
                if (!(brush is SolidBrush) || ((SolidBrush)brush).Color.A != 0)
                {
                    Canvas().Append(brush, gp);
                    // The vertical span of the polygon is marked only when a fill was appended.
                    DipPointFs(pts);
                }
            }
            Pen pen = Helper().GetCurrentPen();
            // Transparent pens, such as those created with PS_NULL, are not drawn.
            if ((pen != null) && (pen.Color.A != 0))
            {
                Canvas().Append(pen, gp);
            }
            gp.Dispose();
        }
        catch { }
    }

    /// <summary>
    /// Scans the Y values for the smallest and largest, then marks that span, inclusive of both
    /// ends, through Extent().DipRegion. For Y values {5, 12, 3} the start is 3 and the height is
    /// 12 - 3 + 1 = 10. Arrays with fewer than two points mark nothing.
    /// </summary>
    private void DipPointFs(PointF[] pts)
    {
        if (pts == null || pts.Length < 2)
        {
            return;
        }
        float sy = pts[0].Y, ey = pts[0].Y;
        int p = 1;
        while (p < pts.Length)
        {
            if (pts[p].Y > ey)
            {
                ey = pts[p].Y;
            }
            else if (pts[p].Y < sy)
            {
                sy = pts[p].Y;
            }
            ++p;
        }
        RectD rd = new RectD(sy, ey - sy + 1);
        Extent().DipRegion(rd);
    }

    private void IntSetICMMode(nint lParam)
    {
        Type type = typeof(STRUCT_WIN_ARG_LONG);
        STRUCT_WIN_ARG_LONG arg = (STRUCT_WIN_ARG_LONG)ConvertFromIntPtr(lParam, type);
        NativeMethods.SetICMMode(Helper().GDHandle(), arg.lArg);
    }
}
