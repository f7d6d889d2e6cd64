/*
 * Replays individual drawing records: each handler reads a record value from an IntPtr or a byte
 * array, forwards the coordinate, mapping and path calls to the matching spr᷋ functions, and
 * builds GDI+ pens, brushes, paths and regions that mirror them. State is shared through ᜈ(): the
 * same first argument goes to every spr᷋ call, and ᜈ() also holds the current fill mode, brush,
 * pen and the path under construction. ᜱ turns path collection on with a fresh GraphicsPath. While
 * ᜈ().ᜑ() is true, the shape handlers append to ᜈ().ᜎ() instead of drawing. ᜮ turns collection off
 * but keeps the path for ᜬ, and ᜭ discards it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Native;

internal partial class spr᫉ : spr⃡
{
    private void jsr(IntPtr A_0)
    {
        Pen pen;
        float miterLimit;
        bool hasMiterLimit;
        PS_PEN_STYLE penStyle;
        PS_PEN_CAP_STYLE capStyle;
        PS_PEN_JOIN_STYLE joinStyle;
        // ᜅ packs four fields that the masks below separate; for example 0x10201 gives type
        // 0x10000, cap 0x200, join 0x000 and style 1.
        cfh logPen = (cfh)ᜀ(A_0, (ValueType)default(cfh));
        PS_PEN_TYPE penType = (PS_PEN_TYPE)(logPen.ᜅ & 0xF0000);
        float width = logPen.ᜆ;
        if (penType == PS_PEN_TYPE.PS_GEOMETRIC)
        {
            // Only geometric pens have their width passed through ᜄ; other pen types keep the raw
            // width from the record.
            width = ᜄ(width);
        }
        // FromWin32 reads the value as 0x00BBGGRR, so 0x0000FF becomes red.
        pen = new Pen(ColorTranslator.FromWin32(logPen.ᜈ), width);
        hasMiterLimit = spr᷋.GetMiterLimit(ᜈ().ᜏ(), out miterLimit);
        if (hasMiterLimit)
        {
            pen.MiterLimit = miterLimit;
        }
        penStyle = (PS_PEN_STYLE)(logPen.ᜅ & 0xF);
        joinStyle = (PS_PEN_JOIN_STYLE)(logPen.ᜅ & 0xF000);
        // Only EndCap is set, and a cap value outside the three cases keeps the Pen default.
        switch (capStyle = (PS_PEN_CAP_STYLE)(logPen.ᜅ & 0xF00))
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
        switch (joinStyle)
        {
            case PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL:
                pen.LineJoin = LineJoin.Bevel;
                break;
            case PS_PEN_JOIN_STYLE.PS_JOIN_MITER:
                pen.LineJoin = LineJoin.Miter;
                break;
            case PS_PEN_JOIN_STYLE.PS_JOIN_ROUND:
                pen.LineJoin = LineJoin.Round;
                break;
        }
        // Styles 0 to 4 line up with GDI+ DashStyle Solid, Dash, Dot, DashDot and DashDotDot.
        // Style 5 keeps the pen but makes it invisible, and higher styles leave the dash style at
        // its default.
        if ((int)penStyle < 5)
        {
            pen.DashStyle = (DashStyle)penStyle;
        }
        else if ((int)penStyle == 5)
        {
            pen.Color = Color.Transparent;
        }
        // The finished pen is stored under logPen.ᜀ so later records can refer to it by that key.
        ᜈ().ᜇ().ᜀ(pen, logPen.ᜀ);
    }

    private void ᜁ(byte[] A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("objectData");
        }
        // The first four bytes are the key. BitConverter throws if the array is shorter than that.
        int index = BitConverter.ToInt32(A_0, 0);
        object obj = ᜈ().ᜇ().ᜂ(index);
        ᜈ().ᜀ(obj);
        if (obj is azv)
        {
            // jso is updated only when the fetched object is an azv, and otherwise keeps its
            // previous value.
            jso = (obj as azv).ᜁ();
        }
    }

    private void ᜀ(byte[] A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("objectData");
        }
        int index = BitConverter.ToInt32(A_0, 0);
        object obj = ᜈ().ᜇ().ᜃ(index);
        ᜈ().ᜁ(obj);
    }

    private void jss(IntPtr A_0)
    {
        Type structType = typeof(cfk);
        cfk logBrush = (cfk)ᜀ(A_0, structType);
        Brush brush = null;
        Color color = ColorTranslator.FromWin32(logBrush.ᜁ.ᜁ);
        // Brush styles other than these three return early, so nothing is stored under logBrush.ᜀ
        // for them.
        switch (logBrush.ᜁ.ᜀ)
        {
            default:
                return;
            case LanvoDex.Native.BS_BRUSH_STYLE.BS_NULL:
                // Color.Empty has alpha 0, so a null brush paints nothing but still occupies its
                // key.
                brush = new SolidBrush(Color.Empty);
                break;
            case LanvoDex.Native.BS_BRUSH_STYLE.BS_SOLID:
                brush = new SolidBrush(color);
                break;
            case LanvoDex.Native.BS_BRUSH_STYLE.BS_HATCHED:
            {
                HatchStyle hatchstyle = (HatchStyle)logBrush.ᜁ.ᜂ;
                // The hatch background is read from the current background color at the moment the
                // brush is created, not when it is used.
                int bkColor = spr᷋.GetBkColor(ᜈ().ᜏ());
                Color backColor = ColorTranslator.FromWin32(bkColor);
                brush = new HatchBrush(hatchstyle, color, backColor);
                break;
            }
        }
        ᜈ().ᜇ().ᜀ(brush, logBrush.ᜀ);
    }

    private void jst(IntPtr A_0)
    {
        Type structType = typeof(cfl);
        cfl record = (cfl)ᜀ(A_0, structType);
        // The record value is one-based. 1 becomes FillMode.Alternate (0) and 2 becomes
        // FillMode.Winding (1).
        FillMode fillMode = (FillMode)(record.ᜀ - 1);
        ᜈ().ᜀ(fillMode);
    }

    private void ᜂ(byte[] A_0, bool A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("objectData");
        }
        int offset = 0;
        int intSize = spr⃡.jse;
        ᜀ(A_0, ref offset);
        int polygonCount = BitConverter.ToInt32(A_0, offset);
        offset += intSize;
        int pointCount = BitConverter.ToInt32(A_0, offset);
        offset += intSize;
        // available counts the whole int-sized slots left after the header. With intSize 4 and 24
        // bytes remaining it is 6, so 2 polygons with 4 points pass, while 2 with 5 are rejected.
        int available = (A_0.Length - offset) / intSize;
        // Writing available - polygonCount avoids overflowing a sum of two large counts.
        if (polygonCount < 0 || pointCount < 0 || polygonCount > available || pointCount > available - polygonCount)
        {
            return;
        }
        int[] polygonSizes = ᜀ(A_0, polygonCount, ref offset);
        Point[] points = ᜀ(A_0, pointCount, ref offset, A_1);
        int firstPoint = 0;
        using GraphicsPath graphicsPath = new GraphicsPath(ᜈ().ᜄ());
        for (int i = 0; i < polygonCount; i++)
        {
            int polygonSize = polygonSizes[i];
            // A size that is negative or runs past the remaining points stops all further
            // polygons, but the ones already added are still drawn.
            if (polygonSize < 0 || polygonSize > points.Length - firstPoint)
            {
                break;
            }
            PointF[] polygon = new PointF[polygonSize];
            int count = 0;
            bool hasDistinctPoints = false;
            int pointIndex = firstPoint;
            int end = firstPoint + polygonSize;
            while (pointIndex < end)
            {
                PointF item = points[pointIndex];
                polygon[count] = item;
                // A polygon whose points are all identical, or that has only one point, is
                // skipped. firstPoint still advances past it.
                if (count > 0 && polygon[count - 1] != item)
                {
                    hasDistinctPoints = true;
                }
                count++;
                pointIndex++;
            }
            firstPoint += count;
            if (hasDistinctPoints)
            {
                graphicsPath.AddPolygon(polygon);
                graphicsPath.CloseFigure();
            }
        }
        if (ᜈ().ᜑ())
        {
            ᜈ().ᜎ().AddPath(graphicsPath, false);
            return;
        }
        // Winding fills the path directly. Alternate fills a Region built from it.
        if (ᜈ().ᜅ() != null && ᜈ().ᜄ() == FillMode.Winding)
        {
            ᜏ().ᜀ(ᜈ().ᜅ(), graphicsPath);
        }
        else if (ᜈ().ᜅ() != null && ᜈ().ᜄ() == FillMode.Alternate)
        {
            ᜏ().ᜀ(ᜈ().ᜅ(), new Region(graphicsPath));
        }
        if (ᜈ().ᜂ() != null)
        {
            ᜏ().ᜀ(new Pen(ᜈ().ᜅ()), graphicsPath);
        }
    }

    private void jsu(IntPtr A_0)
    {
        Type structType = typeof(cfl);
        cfl record = (cfl)ᜀ(A_0, structType);
        // Only the native mapping mode changes here, and no GDI+ state is touched.
        spr᷋.SetMapMode(ᜈ().ᜏ(), record.ᜀ);
    }

    private void jsv(IntPtr A_0)
    {
        Type structType = typeof(cfq);
        cfq record = (cfq)ᜀ(A_0, structType);
        cfn size = record.ᜀ;
        sprᦌ lpPoint = default(sprᦌ);
        // lpPoint receives the previous origin, which is discarded. The three handlers below
        // follow the same pattern.
        spr᷋.SetWindowOrgEx(ᜈ().ᜏ(), size.vda, size.ᜁ, ref lpPoint);
    }

    private void jsw(IntPtr A_0)
    {
        Type structType = typeof(cfq);
        cfq record = (cfq)ᜀ(A_0, structType);
        cfn size = record.ᜀ;
        cfn lpSize = default(cfn);
        spr᷋.SetWindowExtEx(ᜈ().ᜏ(), size.vda, size.ᜁ, ref lpSize);
    }

    private void jsx(IntPtr A_0)
    {
        Type structType = typeof(cfr);
        cfr record = (cfr)ᜀ(A_0, structType);
        sprᦌ origin = record.ᜀ;
        sprᦌ lpPoint = default(sprᦌ);
        spr᷋.SetViewportOrgEx(ᜈ().ᜏ(), origin.vcs, origin.vct, ref lpPoint);
    }

    private void jsy(IntPtr A_0)
    {
        Type structType = typeof(cfq);
        cfq record = (cfq)ᜀ(A_0, structType);
        cfn size = record.ᜀ;
        cfn lpSize = default(cfn);
        spr᷋.SetViewportExtEx(ᜈ().ᜏ(), size.vda, size.ᜁ, ref lpSize);
    }

    private bool ᜀ(cfn A_0)
    {
        // Returns true only when both components are at most 1. (1, 1) gives true and (2, 0) gives
        // false.
        if (A_0.vda <= 1)
        {
            return A_0.ᜁ <= 1;
        }
        return false;
    }

    private void jsz(IntPtr A_0)
    {
        Type structType = typeof(cfs);
        cfs record = (cfs)ᜀ(A_0, structType);
        cfn pszNewSize = default(cfn);
        bool succeeded = spr᷋.ScaleViewportExtEx(ᜈ().ᜏ(), record.ᜀ, record.ᜁ, record.ᜂ, record.ᜃ, ref pszNewSize);
        // The success flag of the native call is handed to ᜀ, as in the other native wrappers.
        ᜀ(succeeded);
    }

    private void jta(IntPtr A_0)
    {
        Type structType = typeof(cfs);
        cfs record = (cfs)ᜀ(A_0, structType);
        cfn pszNewSize = default(cfn);
        bool succeeded = spr᷋.ScaleWindowExtEx(ᜈ().ᜏ(), record.ᜀ, record.ᜁ, record.ᜂ, record.ᜃ, ref pszNewSize);
        ᜀ(succeeded);
    }

    private void ᜱ(IntPtr A_0)
    {
        bool succeeded = spr᷋.BeginPath(ᜈ().ᜏ());
        ᜀ(succeeded);
        FillMode fillModel = ᜈ().ᜄ();
        // The new path takes the current fill mode, and any previously collected path is replaced.
        ᜈ().ᜀ(new GraphicsPath(fillModel));
        ᜈ().ᜀ(true);
    }

    private void ᜰ(IntPtr A_0)
    {
        Type structType = typeof(spr᭮);
        spr᭮ record = (spr᭮)ᜀ(A_0, structType);
        sprᦌ target = record.ᜀ;
        ᜈ().ᜀ(sprᦌ.ᜀ(target));
    }

    private void ᜯ(IntPtr A_0)
    {
        Type structType = typeof(spr᭮);
        spr᭮ record = (spr᭮)ᜀ(A_0, structType);
        sprᦌ target = record.ᜀ;
        PointF start = ᜈ().ᜃ();
        PointF end = new PointF(target.vcs, target.vct);
        start = ᜁ(start);
        // Both endpoints are shifted by half the pen width after passing through ᜁ.
        start.X += ᜈ().ᜂ().Width / 2f;
        start.Y += ᜈ().ᜂ().Width / 2f;
        end = ᜁ(end);
        end.X += ᜈ().ᜂ().Width / 2f;
        end.Y += ᜈ().ᜂ().Width / 2f;
        // dx and dy measure how far ᜁ and the half-width shift moved the start point. For example,
        // current position (10, 10), ᜁ result (20, 20) and width 2 give a start of (21, 21) and dx
        // = 11.
        float dx = start.X - ᜈ().ᜃ().X;
        float dy = start.Y - ᜈ().ᜃ().Y;
        if (ᜏ().ᜑ() != null)
        {
            // Subtracting the offset returns start to the untransformed current position, and end
            // moves by the same amount, so the line keeps its transformed length and direction.
            start = new PointF(start.X - dx, start.Y - dy);
            end = new PointF(end.X - dx, end.Y - dy);
        }
        bool succeeded = spr᷋.LineTo(ᜈ().ᜏ(), target.vcs, target.vct);
        ᜀ(succeeded);
        if (ᜈ().ᜑ())
        {
            ᜈ().ᜎ().AddLine(start, end);
            return;
        }
        if (ᜈ().ᜂ() != null)
        {
            PointF[] linePoints = new PointF[2] { start, end };
            ᜏ().ᜀ(ᜈ().ᜂ(), linePoints);
        }
    }

    private void ᜮ(IntPtr A_0)
    {
        bool succeeded = spr᷋.EndPath(ᜈ().ᜏ());
        ᜀ(succeeded);
        // The collected path stays in ᜈ().ᜎ(), so a later ᜬ can still use it as a clip.
        ᜈ().ᜀ(false);
    }

    private void ᜭ(IntPtr A_0)
    {
        bool succeeded = spr᷋.AbortPath(ᜈ().ᜏ());
        ᜀ(succeeded);
        GraphicsPath graphicsPath = ᜈ().ᜎ();
        if (graphicsPath != null)
        {
            ᜈ().ᜀ((GraphicsPath)null);
        }
        ᜈ().ᜀ(false);
    }

    private void ᜬ(IntPtr A_0)
    {
        Type structType = typeof(cfl);
        cfl record = (cfl)ᜀ(A_0, structType);
        bool succeeded = spr᷋.SelectClipPath(ᜈ().ᜏ(), record.ᜀ);
        ᜀ(succeeded);
        GraphicsPath graphicsPath = ᜈ().ᜎ();
        if (graphicsPath != null)
        {
            COMBINE_RGN combineRegion = (COMBINE_RGN)record.ᜀ;
            // The GDI region modes AND, OR, XOR and DIFF (1 to 4) match CombineMode Intersect,
            // Union, Xor and Exclude by value. COPY (5) would map to Complement, so it is
            // translated to Replace explicitly.
            CombineMode combineMode = combineRegion == COMBINE_RGN.RGN_COPY ? CombineMode.Replace : (CombineMode)(int)combineRegion;
            ᜏ().ᜀ(graphicsPath, combineMode);
        }
    }

    private void ᜫ(IntPtr A_0)
    {
        sprᡏ polygonRecord = (sprᡏ)ᜀ(A_0, (ValueType)default(sprᡏ));
        PointF[] points = ᜁ(polygonRecord.ᜂ);
        try
        {
            if (ᜈ().ᜑ())
            {
                ᜈ().ᜎ().AddPolygon(points);
                return;
            }
            using GraphicsPath graphicsPath = new GraphicsPath(ᜈ().ᜄ());
            graphicsPath.AddPolygon(points);
            // The fill is skipped for a solid brush with alpha 0, such as the one a null brush
            // produces.
            if (ᜈ().ᜅ() != null && (!(ᜈ().ᜅ() is SolidBrush) || (ᜈ().ᜅ() as SolidBrush).Color.A != 0))
            {
                ᜏ().ᜀ(ᜈ().ᜅ(), graphicsPath);
                // The vertical extent of the filled polygon is reported only after a fill actually
                // happens.
                ᜁ(points);
            }
            if (ᜈ().ᜂ() != null && ᜈ().ᜂ().Color.A != 0)
            {
                ᜏ().ᜀ(ᜈ().ᜂ(), graphicsPath);
            }
        }
        catch
        {
        }
    }

    private void ᜁ(PointF[] A_0)
    {
        if (A_0 == null)
        {
            return;
        }
        if (A_0.Length < 2)
        {
            return;
        }
        float minY = A_0[0].Y;
        float maxY = A_0[0].Y;
        int index = 1;
        while (index < A_0.Length)
        {
            if (A_0[index].Y < minY)
            {
                minY = A_0[index].Y;
            }
            if (A_0[index].Y > maxY)
            {
                maxY = A_0[index].Y;
            }
            index++;
        }
        // The height counts both end rows inclusively. Y values 5, 12 and 8 give avq(5, 8).
        avq verticalRange = new avq(minY, maxY - minY + 1f);
        ᜆ().ᜂ(verticalRange);
    }

    private void ᜪ(IntPtr A_0)
    {
        Type structType = typeof(cfl);
        cfl record = (cfl)ᜀ(A_0, structType);
        spr᷋.SetICMMode(ᜈ().ᜏ(), record.ᜀ);
    }
}
