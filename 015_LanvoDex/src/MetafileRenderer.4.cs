/*
 * Replays individual metafile records. Most handlers read their record structure from the native
 * buffer with ReadStructure and convert coordinates with ToDeviceRectangle, ToDevicePoint or
 * ToLogicalWidth. When Surface().aauy() is true, the handler appends the shape to the GraphicsPath
 * from Surface().aauu(). Otherwise it hands the shape to oha().uwf or uwj with Surface().aaus()
 * and Surface().aaut(), skipping whichever is null. Many handlers also call the matching GdiNative
 * function on the handle from Surface().aauo(), so the native context's current position,
 * transform and path keep pace with the managed state. The three path-consuming handlers finish by
 * clearing the stored path through Surface().aauq(null).
 */
using LanvoDex.Native;
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Drawing2D;

partial class MetafileRenderer : EmfRenderBase
{
    /// <summary>
    /// Builds a Region from the rectangles that follow the Placement header in the record bytes,
    /// then passes it to oha().uwf with the mode taken from region.Y.
    /// </summary>
    private void ReadRecord(byte[] record, IntPtr buffer)
    {
        if (record == null)
            throw new ArgumentNullException("record");

        Placement region = (Placement)ReadStructure(buffer, typeof(Placement));
        int size = Marshal.SizeOf(typeof(Placement));
        // A non-positive amje means there is nothing to combine, so no region is built and nothing
        // is passed on.
        if (region.amje <= 0)
            return;
        int rectCount = region.Anchor.amiv.amiy;
        int offset = size;
        // The loop counts bytes, so the cap is the smaller of the claimed rectangle bytes and the
        // bytes actually left after the header. For example, a 100-byte record with a 40-byte
        // header allows at most 60 bytes, even if rectCount claims more.
        int limit = Math.Min(rectCount * EmfRenderBase.ogp * 4, record.Length - offset);
        int rSize = Marshal.SizeOf(typeof(RectangleConverter));
        Region metaRegion = new Region(Rectangle.Empty);
        int i = 0;
        while (i < limit)
        {
            // ReadNativeRect advances offset itself, while i separately counts consumed bytes in
            // steps of rSize.
            RectangleF rectRegion = RectangleConverter.amgd(ReadNativeRect(record, ref offset));
            switch ((COMBINE_RGN)region.Y)
            {
                case COMBINE_RGN.RGN_AND:   // Creates the intersection of the two combined regions.
                    metaRegion.Intersect(rectRegion);
                    break;
                case COMBINE_RGN.RGN_OR:    // Creates the union of two combined regions.
                    metaRegion.Union(rectRegion);
                    break;
                case COMBINE_RGN.RGN_XOR:   // Creates the union of two combined regions except for any overlapping areas.
                    metaRegion.Xor(rectRegion);
                    break;
                case COMBINE_RGN.RGN_DIFF:  // Combines the parts of metaRegion that are not part of new region.
                    metaRegion.Exclude(rectRegion);
                    break;
                case COMBINE_RGN.RGN_COPY:
                    metaRegion = new Region(Rectangle.Empty);
                    break;
            }
            i += rSize;
        }
        COMBINE_RGN mode = (COMBINE_RGN)region.Y;
        // GDI's RGN_AND to RGN_DIFF (1 to 4) line up numerically with CombineMode Intersect,
        // Union, Xor and Exclude, so a plain cast works. RGN_COPY (5) would land on Complement, so
        // it is mapped to Replace explicitly.
        CombineMode combineMode = mode == COMBINE_RGN.RGN_COPY ? CombineMode.Replace : (CombineMode)(int)mode;
        oha().uwf(metaRegion, combineMode);
        // The region is disposed right after the call, so uwf must not keep a reference to it.
        metaRegion.Dispose();
    }

    private void ApplyBkMode(IntPtr buffer)
    {
        LayoutModeRecord setBkMode = (LayoutModeRecord)ReadStructure(buffer, typeof(LayoutModeRecord));
        GdiNative.SetBkMode(Surface().aauo(), setBkMode.amfx);
    }

    private void ApplyTextAlign(IntPtr buffer)
    {
        LayoutModeRecord setTextAlign = (LayoutModeRecord)ReadStructure(buffer, typeof(LayoutModeRecord));
        // The raw alignment flags are passed through unchanged, via the TA_TEXT_ALIGN overload of
        // aauq.
        TA_TEXT_ALIGN uiMode = (TA_TEXT_ALIGN)setTextAlign.amfx;
        Surface().aauq(uiMode);
    }

    private void ApplyBkColor(IntPtr buffer)
    {
        Counter2 color = (Counter2)ReadStructure(buffer, typeof(Counter2));
        // FromWin32 reads the value as a COLORREF in 0x00BBGGRR order, so 0x000000FF becomes pure
        // red.
        Color clr = ColorTranslator.FromWin32(color.Value);
        Surface().aavc(clr);
    }

    private void ApplyTextColor(IntPtr buffer)
    {
        Counter2 color = (Counter2)ReadStructure(buffer, typeof(Counter2));
        Color clr = ColorTranslator.FromWin32(color.Value);
        Surface().aauq(clr);
    }

    private void ApplyWorldTransform(IntPtr buffer)
    {
        WorldTransformRecord transform = (WorldTransformRecord)ReadStructure(buffer, typeof(WorldTransformRecord));
        // SetWorldTransform fails on a device context that is not in advanced graphics mode, so
        // the mode switch must come first.
        UseAdvancedGraphicsMode();
        bool flag = GdiNative.SetWorldTransform(Surface().aauo(), ref transform.amji);
        EmfRenderBase.__n4a44dc15364204a80fe80e90(flag);
    }

    private void SelectPen(IntPtr buffer)
    {
        TaggedRef pen = (TaggedRef)ReadStructure(buffer, typeof(TaggedRef));
        Color color = ColorTranslator.FromWin32(pen.Target.amjn);
        Pen gdiPen = new Pen(color);
        // Point.IsEmpty is true only when both X and Y are zero, and only X is used as the width.
        // A zero width falls back to one unit.
        Point penWidth = DevicePoint.amfm(pen.Target.amjm);
        if (!penWidth.IsEmpty)
            gdiPen.Width = ToLogicalWidth((float)penWidth.X);
        else
            gdiPen.Width = 1f;

        // PS_NULL becomes a transparent pen, and PS_INSIDEFRAME keeps the default solid style.
        // Other styles are cast directly, since PS_SOLID to PS_DASHDOTDOT (0 to 4) match DashStyle
        // Solid to DashDotDot.
        PS_PEN_STYLE style = (PS_PEN_STYLE)(int)pen.Target.amjl;
        if (style == PS_PEN_STYLE.PS_NULL)
            gdiPen.Color = Color.Transparent;
        else if (style != PS_PEN_STYLE.PS_INSIDEFRAME)
            gdiPen.DashStyle = (DashStyle)(int)pen.Target.amjl;

        // The pen is stored under the record's object tag, so later selection records can find it.
        Surface().aaun().ahsr(gdiPen, pen.Tag);
    }

    private void DrawArc(IntPtr buffer)
    {
        ShapeStyle2 arcto = (ShapeStyle2)ReadStructure(buffer, typeof(ShapeStyle2));
        int radius = arcto.Weight;
        RectangleF rect = RectangleF.Empty;
        // The bounding square is centred on (amfk, amfl) with side 2 * radius. A centre of (50,
        // 40) and radius 10 gives the rectangle (40, 30, 20, 20).
        rect.X = arcto.Brush.amfk - radius;
        rect.Y = arcto.Brush.amfl - radius;
        rect.Width = 2 * radius;
        rect.Height = 2 * radius;

        PointF startPoint = Surface().aaux();

        // AngleArc with a zero sweep draws from the old current position to the arc's start and
        // leaves the current position there. This is how endPoint below becomes the arc's start
        // point.
        bool flag = GdiNative.AngleArc(Surface().aauo(), arcto.Brush.amfk, arcto.Brush.amfl, arcto.Weight, arcto.Opacity, 0f);
        EmfRenderBase.__n4a44dc15364204a80fe80e90(flag);

        PointF endPoint = Surface().aaux();

        // Opacity and Spacing are the start and sweep angles passed to AngleArc. They are negated
        // because GDI measures counterclockwise while GDI+ angles run clockwise.
        float startAngle = (float)(-arcto.Opacity);
        float sweepAngle = (float)(-arcto.Spacing);

        rect = ToDeviceRectangle(rect);
        startPoint = ToDevicePoint(startPoint);
        endPoint = ToDevicePoint(endPoint);

        if (Surface().aauy())
        {
            GraphicsPath path = Surface().aauu();

            path.AddLine(startPoint, endPoint);
            path.AddArc(rect, startAngle, sweepAngle);
        }
        else if (Surface().aaut() != null)
        {
            PointF[] points = new PointF[2] { startPoint, endPoint };
            oha().uwf(Surface().aaut(), points);
            oha().uwj(Surface().aaut(), rect, startAngle, sweepAngle);
        }
        // The full AngleArc is replayed natively so the context's current position ends at the
        // arc's far end for the next record.
        GdiNative.AngleArc(Surface().aauo(), arcto.Brush.amfk, arcto.Brush.amfl, radius, arcto.Opacity, arcto.Spacing);
    }

    private void DrawEllipse(IntPtr buffer)
    {
        HeaderRef el = (HeaderRef)ReadStructure(buffer, typeof(HeaderRef));

        RectangleF rcL = ToDeviceRectangle(RectangleConverter.amgd(el.Source));

        if (Surface().aauy())
        {
            Surface().aauu().AddEllipse(rcL);
            return;
        }
        if (Surface().aaus() != null)
            oha().uwf(Surface().aaus(), rcL);
        if (Surface().aaut() != null)
            oha().uwf(Surface().aaut(), rcL);
    }

    private void DrawRectangle(IntPtr buffer)
    {
        HeaderRef rect = (HeaderRef)ReadStructure(buffer, typeof(HeaderRef));

        RectangleF rcL = ToDeviceRectangle(RectangleConverter.amgd(rect.Source));
        // The single rectangle is wrapped in an array to match the uwf overload that takes
        // RectangleF[].
        RectangleF[] rects = new RectangleF[] { rcL };

        if (Surface().aauy())
        {
            Surface().aauu().AddRectangle(rcL);
            return;
        }
        if (Surface().aaus() != null)
            oha().uwf(Surface().aaus(), rects);
        if (Surface().aaut() != null)
            oha().uwf(Surface().aaut(), rects);
    }

    private void DrawRoundRect(IntPtr buffer)
    {
        RoundRectRecord rect = (RoundRectRecord)ReadStructure(buffer, typeof(RoundRectRecord));
        
        // Half the corner ellipse size is the straight-edge inset. The full size, converted below,
        // is the arc bounding box.
        float width = rect.amju.amgg / 2f;
        float height = rect.amju.amgh / 2f;
        RectangleF rcL = RectangleConverter.amgd(rect.amjt);

        GraphicsPath path = new GraphicsPath();

        width = ToLogicalWidth(width);
        height = ToLogicalHeight(height);
        rcL = ToDeviceRectangle(rcL);

        float arcX = rcL.X;
        float arcBottom = rcL.Bottom - height;
        // The outline is traced anticlockwise from the left edge: each edge runs between corner
        // insets, followed by a 90-degree arc. For a rectangle (0, 0, 100, 60) with corner size 20
        // by 10, the left edge runs from (0, 55) to (0, 5) and the first arc sits in (0, 0, 20,
        // 10).
        path.AddLine(arcX, arcBottom, arcX, rcL.Y + height);

        float sweepAngle = 90;
        float startAngle = 180;
        RectangleF arcRec = RectangleF.Empty;
        arcRec.Location = rcL.Location;
        arcRec.Width = ToLogicalWidth((float)rect.amju.amgg);
        arcRec.Height = ToLogicalHeight((float)rect.amju.amgh);
        path.AddArc(arcRec, startAngle, sweepAngle);

        arcX = rcL.X + width;
        float arcY = rcL.Y;
        arcBottom = rcL.Right - width;
        path.AddLine(arcX, arcY, arcBottom, arcY);

        startAngle = -90;
        sweepAngle = 90;
        arcRec.X = rcL.Right - arcRec.Width;
        arcRec.Y = rcL.Y;
        path.AddArc(arcRec, startAngle, sweepAngle);

        arcX = rcL.Right;
        arcY = rcL.Y + height;
        float arcY1 = rcL.Bottom - height;
        path.AddLine(arcX, arcY, arcX, arcY1);

        startAngle = 0;
        sweepAngle = 90;
        arcRec.X = rcL.Right - arcRec.Width;
        arcRec.Y = rcL.Bottom - arcRec.Height;
        path.AddArc(arcRec, startAngle, sweepAngle);

        arcX = rcL.Right - width;
        arcY = rcL.Bottom;
        // arcY1 holds an x coordinate here: the left end of the bottom edge.
        arcY1 = rcL.X + width;
        path.AddLine(arcX, arcY, arcY1, arcY);

        startAngle = 90;
        sweepAngle = 90;
        arcRec.X = rcL.X;
        arcRec.Y = rcL.Bottom - arcRec.Height;
        path.AddArc(arcRec, startAngle, sweepAngle);

        // In path mode the outline is added with connect false, so it starts its own figure. The
        // local path is disposed in both branches once handed over.
        if (Surface().aauy())
            Surface().aauu().AddPath(path, false);
        else
        {
            if (Surface().aaus() != null)
                oha().uwf(Surface().aaus(), path);
            if (Surface().aaut() != null)
                oha().uwf(Surface().aaut(), path);
        }

        path.Dispose();
    }

    private void DrawChord(IntPtr buffer)
    {
        TriangleRecord chord = (TriangleRecord)ReadStructure(buffer, typeof(TriangleRecord));

        RectangleF rcBox = ToDeviceRectangle(RectangleConverter.amgd(chord.Bounds));

        float sx = (rcBox.Left + rcBox.Right) / 2.0f;
        float sy = (rcBox.Top + rcBox.Bottom) / 2.0f;
        PointF p1 = ToDevicePoint(DevicePoint.amfn(chord.PointA));
        PointF p2 = ToDevicePoint(DevicePoint.amfn(chord.PointB));
        float startAngle = ComputeAngle(sx, sy, p1.X, p1.Y);
        float sweepAngle = ComputeAngle(sx, sy, p2.X, p2.Y);
        // Forcing the sweep negative makes the arc run counterclockwise on screen, as GDI's does.
        // A start of 30 and end of 120 give 90, which becomes -270. A start of 120 and end of 30
        // stay at -90. Equal angles give -360, a full ellipse.
        sweepAngle -= startAngle;
        if (sweepAngle >= 0f)
            sweepAngle -= 360f;

        GraphicsPath path = new GraphicsPath();
        path.AddArc(rcBox, startAngle, sweepAngle);
        // Closing the figure adds the straight chord line between the arc's two ends.
        path.CloseFigure();
        if (Surface().aauy())
            Surface().aauu().AddPath(path, false);
        else
        {
            if (Surface().aaus() != null)
                oha().uwf(Surface().aaus(), path);
            if (Surface().aaut() != null)
                oha().uwf(Surface().aaut(), path);
        }
        path.Dispose();
    }

    private void DrawPie(IntPtr buffer)
    {
        TriangleRecord pie = (TriangleRecord)ReadStructure(buffer, typeof(TriangleRecord));

        // Truncate drops fractions, for example 10.7 becomes 10, and the centre below is computed
        // from this integer box.
        Rectangle rcBox = Rectangle.Truncate(ToDeviceRectangle(RectangleConverter.amgd(pie.Bounds)));

        float sx = (rcBox.Left + rcBox.Right) / 2.0f;
        float sy = (rcBox.Top + rcBox.Bottom) / 2.0f;
        PointF p1 = ToDevicePoint(DevicePoint.amfn(pie.PointA));
        PointF p2 = ToDevicePoint(DevicePoint.amfn(pie.PointB));
        float startAngle = ComputeAngle(sx, sy, p1.X, p1.Y);
        float sweepAngle = ComputeAngle(sx, sy, p2.X, p2.Y);
        sweepAngle -= startAngle;
        if (sweepAngle >= 0f)
            sweepAngle -= 360f;

        if (Surface().aauy())
        {
            Surface().aauu().AddPie(rcBox, startAngle, sweepAngle);
            return;
        }
        if (Surface().aaus() != null)
            oha().uwf(Surface().aaus(), (float)rcBox.X, (float)rcBox.Y, (float)rcBox.Width, (float)rcBox.Height, startAngle, sweepAngle);
        if (Surface().aaut() != null)
            oha().uwf(Surface().aaut(), (RectangleF)rcBox, startAngle, sweepAngle);
    }

    private void DrawArcSegment(IntPtr buffer, bool isArcTo)
    {
        TriangleRecord arc = (TriangleRecord)ReadStructure(buffer, typeof(TriangleRecord));
        RectangleF cL = ToDeviceRectangle(RectangleConverter.amgd(arc.Bounds));
        float sx = (float)(cL.Left + cL.Right) / 2.0f;
        float sy = (float)(cL.Top + cL.Bottom) / 2.0f;
        PointF p1 = ToDevicePoint(DevicePoint.amfn(arc.PointA));
        PointF p2 = ToDevicePoint(DevicePoint.amfn(arc.PointB));
        float startAngle = ComputeAngle(sx, sy, p1.X, p1.Y);
        float sweepAngle = ComputeAngle(sx, sy, p2.X, p2.Y);
        sweepAngle -= startAngle;
        if (sweepAngle >= 0f)
            sweepAngle -= 360f;

        PointF startPoint = PointF.Empty;
        PointF endPoint = PointF.Empty;
        if (isArcTo)
        {
            startPoint = ToDevicePoint(Surface().aaux());
            // For ArcTo the path first needs a line from the current position to the arc's start,
            // which DrawArcEndPoint derives from the bounds and PointA.
            endPoint = DrawArcEndPoint(RectangleConverter.__n4a44dc15364204a80fe80e90(arc.Bounds), DevicePoint.amfm(arc.PointA));
            endPoint = ToDevicePoint(endPoint);
        }

        if (Surface().aauy())
        {
            if (isArcTo)
                Surface().aauu().AddLine(startPoint, endPoint);
            Surface().aauu().AddArc(cL, startAngle, sweepAngle);
        }
        else if (Surface().aaut() != null)
        {
            if (isArcTo)
            {
                PointF[] points = new PointF[2] { startPoint, endPoint };
                oha().uwf(Surface().aaut(), points);
            }
            oha().uwj(Surface().aaut(), cL, startAngle, sweepAngle);
        }

        // The native calls take the record's own coordinates, not the converted ones. ArcTo also
        // moves the native current position, whereas Arc leaves it alone.
        Point ptlStart = DevicePoint.amfm(arc.PointA);
        Point ptlEnd = DevicePoint.amfm(arc.PointB);
        if (isArcTo)
            GdiNative.ArcTo(Surface().aauo(), arc.Bounds.amfy, arc.Bounds.amfz, arc.Bounds.amga, arc.Bounds.amgb, ptlStart.X, ptlStart.Y, ptlEnd.X, ptlEnd.Y);
        else
            GdiNative.Arc(Surface().aauo(), arc.Bounds.amfy, arc.Bounds.amfz, arc.Bounds.amga, arc.Bounds.amgb, ptlStart.X, ptlStart.Y, ptlEnd.X, ptlEnd.Y);
    }

    private void CloseFigure2(IntPtr buffer)
    {
        // Both the managed and the native path close their current figure, keeping the two in
        // step. Outside path mode nothing happens.
        if (Surface().aauy())
        {
            Surface().aauu().CloseFigure();
            GdiNative.CloseFigure(Surface().aauo());
        }
    }

    private void FillPath(IntPtr buffer)
    {
        ReadStructure(buffer, typeof(SizeInfo));
        GraphicsPath path = Surface().aauu();
        if (path != null && !Surface().aauy())
        {
            // Figures are closed before filling so each open outline is filled as a closed shape,
            // using the fill mode from aave.
            path.CloseAllFigures();
            if (Surface().aaus() != null)
            {
                path.FillMode = Surface().aave();
                oha().uwf(Surface().aaus(), path);
            }
        }
        GdiNative.FillPath(Surface().aauo());
        // The stored path is cleared after use, so a later fill or stroke without a new path does
        // not redraw it.
        Surface().aauq((GraphicsPath)null);
    }

    private void StrokeAndFillPath(IntPtr buffer)
    {
        ReadStructure(buffer, typeof(SizeInfo));
        GraphicsPath path = Surface().aauu();
        if (path != null && !Surface().aauy())
        {
            path.CloseAllFigures();
            path.FillMode = Surface().aave();
            if (Surface().aaus() != null)
                oha().uwf(Surface().aaus(), path);
            if (Surface().aaut() != null)
                oha().uwf(Surface().aaut(), path);
        }
        GdiNative.StrokeAndFillPath(Surface().aauo());
        Surface().aauq((GraphicsPath)null);
    }

    private void StrokePath(IntPtr buffer)
    {
        SizeInfo info = (SizeInfo)ReadStructure(buffer, typeof(SizeInfo));
        GraphicsPath path = Surface().aauu();
        // No figures are closed here, so open outlines stay open when stroked. The extra amgb
        // check skips the managed stroke when that field is negative, but the native StrokePath
        // still runs.
        if (path != null && !Surface().aauy() && Surface().aaut() != null && info.Size.amgb >= 0)
        {
            path.FillMode = Surface().aave();
            oha().uwf(Surface().aaut(), path);
        }
        GdiNative.StrokePath(Surface().aauo());
        Surface().aauq((GraphicsPath)null);
    }
}
