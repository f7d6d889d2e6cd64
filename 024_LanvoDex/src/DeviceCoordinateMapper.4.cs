/*
 * Replays GDI metafile records for clipping, text and background state, the world transform, pens
 * and shape or path geometry. Each handler reads its record from the pointer with ReadStructure.
 * Where a handler draws on the managed side, it first converts coordinates with the
 * LogicalToDevice* helpers. Some handlers also repeat the record on the device context from
 * GetSurface().aegh() through GdiNative, so the native current position stays in step. While
 * GetSurface().aegr() is true, shape handlers append to the GraphicsPath from aegn() instead of
 * drawing. The fill and stroke handlers draw that path and then clear it with aegj(null).
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using LanvoDex.Native;

internal partial class DeviceCoordinateMapper : MetafileRenderer2
{
    /// <summary>
    /// The clip rectangles follow the Placement header inside data, so reading starts at
    /// headerSize. The record is applied only when placement.armk is positive; otherwise nothing
    /// changes.
    /// </summary>
    private void ApplyClipRegion(byte[] data, IntPtr record)
    {
        if (data == null)
            throw new ArgumentNullException();
        Placement placement = (Placement) ReadStructure(record, typeof (Placement));
        int headerSize = Marshal.SizeOf(typeof (Placement));
        if (placement.armk > 0)
        {
            // arme counts rectangles of four ints each. For example, a count of 3 asks for 12
            // ints' worth of bytes. That length is capped at what remains of data after the
            // header, so a short buffer ends the loop early rather than reading past it.
            int count = placement.armm.armb.arme;
            int offset = headerSize;
            int length = Math.Min(count * MetafileRenderer2.IntSize * 4, data.Length - offset);
            int rectSize = Marshal.SizeOf(typeof (RectangleConverter));
            Region region = new Region(Rectangle.Empty);
            // The loop advances by the converter's struct size, while ReadBounds moves offset
            // forward through its ref argument. Both must stay in step with the same rectangle
            // layout.
            for (int i = 0; i < length; i += rectSize)
            {
                RectangleF rectF = RectangleConverter.arjk(ReadBounds(data, ref offset));
                // The accumulated region starts empty and is combined with each rectangle using
                // the record's mode. RGN_COPY resets it to empty for every rectangle.
                switch ((COMBINE_RGN) placement.arml)
                {
                    case COMBINE_RGN.RGN_AND:
                        region.Intersect(rectF);
                        break;
                    case COMBINE_RGN.RGN_OR:
                        region.Union(rectF);
                        break;
                    case COMBINE_RGN.RGN_XOR:
                        region.Xor(rectF);
                        break;
                    case COMBINE_RGN.RGN_DIFF:
                        region.Exclude(rectF);
                        break;
                    case COMBINE_RGN.RGN_COPY:
                        region = new Region(Rectangle.Empty);
                        break;
                }
            }
            COMBINE_RGN mode = (COMBINE_RGN) placement.arml;
            // In GDI, RGN_AND through RGN_DIFF are 1 to 4, and CombineMode Intersect through
            // Exclude are also 1 to 4, so the numeric cast maps them directly. RGN_COPY is 5,
            // which would cast to Complement, so it is mapped to Replace explicitly.
            CombineMode comb = mode == COMBINE_RGN.RGN_COPY ? CombineMode.Replace : (CombineMode) (int) mode;
            this.Context().xol(region, comb);
            // The region is disposed as soon as xol returns, so xol must not keep a reference to
            // it.
            region.Dispose();
        }
    }

    private void PlayBackgroundMode(IntPtr record)
    {
        Marker2 marker = (Marker2) ReadStructure(record, typeof (Marker2));
        // The record's value goes to SetBkMode on the native device context unchanged.
        GdiNative.SetBkMode(this.GetSurface().aegh(), marker.arjd);
    }

    private void PlayTextAlign(IntPtr record)
    {
        Marker2 marker = (Marker2) ReadStructure(record, typeof (Marker2));
        TA_TEXT_ALIGN taTextAlign = (TA_TEXT_ALIGN) marker.arjd;
        // Text alignment is stored only on the surface; no native call is made here.
        this.GetSurface().aegj(taTextAlign);
    }

    private void PlayTextColor(IntPtr record)
    {
        ColorRecord colorRecord = (ColorRecord) ReadStructure(record, typeof (ColorRecord));
        // FromWin32 turns the record's COLORREF into a Color, so the byte order is handled there.
        Color color = ColorTranslator.FromWin32(colorRecord.armn);
        this.GetSurface().aegj(color);
    }

    private void PlayBackgroundColor(IntPtr record)
    {
        ColorRecord colorRecord = (ColorRecord) ReadStructure(record, typeof (ColorRecord));
        Color color = ColorTranslator.FromWin32(colorRecord.armn);
        this.GetSurface().aegw(color);
    }

    private void PlayWorldTransform(IntPtr record)
    {
        WorldTransformRecord transform = (WorldTransformRecord) ReadStructure(record, typeof (WorldTransformRecord));
        // SetWorldTransform fails unless the device context is in advanced graphics mode, so that
        // mode must be set first. CheckResult then reports a false return.
        this.EnsureAdvancedGraphicsMode();
        bool flag = GdiNative.SetWorldTransform(this.GetSurface().aegh(), ref transform.armo);
        MetafileRenderer2.CheckResult(flag);
    }

    private void PlayPen(IntPtr record)
    {
        PenRecord3 penRecord = (PenRecord3) ReadStructure(record, typeof (PenRecord3));
        int colorRef = penRecord.armq.armt;
        Color color = ColorTranslator.FromWin32(colorRef);
        Pen pen = new Pen(color);
        Point point = PointConverter.aris(penRecord.armq.arms);
        // An empty width point means a zero-width pen, which is drawn as 1 device unit. Any other
        // width goes through the logical-to-device width conversion.
        if (point.IsEmpty)
            pen.Width = 1f;
        else
            pen.Width = this.LogicalToDeviceWidth((float) point.X);
        // PS_SOLID through PS_DASHDOTDOT are 0 to 4, matching DashStyle Solid through DashDotDot.
        // PS_NULL becomes a transparent pen instead. PS_INSIDEFRAME keeps the default solid style,
        // because its value has no DashStyle counterpart.
        PS_PEN_STYLE penStyle = (PS_PEN_STYLE) (int) penRecord.armq.armr;
        if (penStyle == PS_PEN_STYLE.PS_NULL)
        {
            pen.Color = Color.Transparent;
        }
        else if (penStyle != PS_PEN_STYLE.PS_INSIDEFRAME)
        {
            DashStyle dashStyle = (DashStyle) (int) penRecord.armq.armr;
            pen.DashStyle = dashStyle;
        }
        int handle = penRecord.armp;
        // The pen is passed to aegg().amem together with the handle number from the record.
        this.GetSurface().aegg().amem(pen, handle);
    }

    private void PlayArc(IntPtr record)
    {
        ArcRecord arc = (ArcRecord) ReadStructure(record, typeof (ArcRecord));
        // The circle's bounding square is built from the center and radius. For example, center
        // (10,20) with radius 5 gives X 5, Y 15 and width and height 10.
        int radius = arc.armv;
        RectangleF rect = RectangleF.Empty;
        rect.X = (float) (arc.armu.ariq - radius);
        rect.Y = (float) (arc.armu.arir - radius);
        rect.Width = (float) (2 * radius);
        rect.Height = (float) (2 * radius);
        PointF start = this.GetSurface().aegq();
        // Calling AngleArc with a zero sweep draws only the line from the current position to the
        // arc's start point and moves the current position there. Reading aegq() before and after
        // this call gives the endpoints of that connecting line.
        bool flag = GdiNative.AngleArc(this.GetSurface().aegh(), arc.armu.ariq, arc.armu.arir, arc.armv, arc.armw, 0f);
        MetafileRenderer2.CheckResult(flag);
        PointF end = this.GetSurface().aegq();
        // Both angles are negated to convert between GDI's counterclockwise angles and GDI+'s
        // clockwise ones.
        float startAngle = -arc.armw;
        float sweepAngle = -arc.armx;
        rect = this.LogicalToDeviceRectangle(rect);
        start = this.LogicalToDevicePoint(start);
        end = this.LogicalToDevicePoint(end);
        // In path mode the connecting line and arc go into the path; otherwise they are drawn with
        // aegm() when it is set.
        if (this.GetSurface().aegr())
        {
            this.GetSurface().aegn().AddLine(start, end);
            this.GetSurface().aegn().AddArc(rect, startAngle, sweepAngle);
        }
        else if (this.GetSurface().aegm() != null)
        {
            this.Context().xoh(this.GetSurface().aegm(), new PointF[2]
            {
                start,
                end
            });
            this.Context().xoh(this.GetSurface().aegm(), rect, startAngle, sweepAngle);
        }
        // The full AngleArc then draws the arc natively from its start point and leaves the native
        // current position at the arc's end.
        GdiNative.AngleArc(this.GetSurface().aegh(), arc.armu.ariq, arc.armu.arir, radius, arc.armw, arc.armx);
    }

    private void PlayEllipse(IntPtr record)
    {
        HeaderHolder header = (HeaderHolder) ReadStructure(record, typeof (HeaderHolder));
        RectangleF pagerect = this.LogicalToDeviceRectangle(RectangleConverter.arjk(header.army));
        // In path mode the ellipse is only added to the path. Otherwise aegl() is drawn first and
        // aegm() second, skipping whichever is null.
        if (this.GetSurface().aegr())
        {
            this.GetSurface().aegn().AddEllipse(pagerect);
            return;
        }
        if (this.GetSurface().aegl() != null)
            this.Context().xol(this.GetSurface().aegl(), pagerect);
        if (this.GetSurface().aegm() == null)
            return;
        this.Context().xol(this.GetSurface().aegm(), pagerect);
    }

    private void PlayRectangle(IntPtr record)
    {
        HeaderHolder header = (HeaderHolder) ReadStructure(record, typeof (HeaderHolder));
        RectangleF rectangleF = this.LogicalToDeviceRectangle(RectangleConverter.arjk(header.army));
        // The single-element array is for the xol overload that takes rectangles.
        RectangleF[] rects = new RectangleF[1]{ rectangleF };
        if (this.GetSurface().aegr())
        {
            this.GetSurface().aegn().AddRectangle(rectangleF);
            return;
        }
        if (this.GetSurface().aegl() != null)
            this.Context().xol(this.GetSurface().aegl(), rects);
        if (this.GetSurface().aegm() == null)
            return;
        this.Context().xol(this.GetSurface().aegm(), rects);
    }

    private void PlayRoundRect(IntPtr record)
    {
        RoundRectRecord roundRect = (RoundRectRecord) ReadStructure(record, typeof (RoundRectRecord));
        // arna holds the corner ellipse's full width and height; half of each is how far the
        // straight edges stop short of the corners.
        float width = (float) roundRect.arna.arjm / 2f;
        float height = (float) roundRect.arna.arjn / 2f;
        RectangleF logicalRect = RectangleConverter.arjk(roundRect.armz);
        GraphicsPath graphicsPath = new GraphicsPath();
        float x1 = this.LogicalToDeviceWidth(width);
        float y1 = this.LogicalToDeviceHeight(height);
        RectangleF bounds = this.LogicalToDeviceRectangle(logicalRect);
        // The outline is built clockwise, starting with the left edge. For example, bounds
        // (0,0,100,50) with a 20×10 corner give x1 10 and y1 5, so the left edge runs from (0,45)
        // to (0,5).
        graphicsPath.AddLine(bounds.X, bounds.Bottom - y1, bounds.X, bounds.Y + y1);
        RectangleF corner = new RectangleF();
        corner.Location = bounds.Location;
        corner.Width = this.LogicalToDeviceWidth((float) roundRect.arna.arjm);
        corner.Height = this.LogicalToDeviceHeight((float) roundRect.arna.arjn);
        // Each corner arc is a quarter turn inside a corner-sized box placed at that corner:
        // top-left from 180°, top-right from -90°, bottom-right from 0° and bottom-left from 90°.
        graphicsPath.AddArc(corner, 180f, 90f);
        graphicsPath.AddLine(bounds.X + x1, bounds.Y, bounds.Right - x1, bounds.Y);
        corner.X = bounds.Right - corner.Width;
        corner.Y = bounds.Y;
        graphicsPath.AddArc(corner, -90f, 90f);
        graphicsPath.AddLine(bounds.Right, bounds.Y + y1, bounds.Right, bounds.Bottom - y1);
        corner.X = bounds.Right - corner.Width;
        corner.Y = bounds.Bottom - corner.Height;
        graphicsPath.AddArc(corner, 0.0f, 90f);
        graphicsPath.AddLine(bounds.Right - x1, bounds.Bottom, bounds.X + x1, bounds.Bottom);
        corner.X = bounds.X;
        corner.Y = bounds.Bottom - corner.Height;
        graphicsPath.AddArc(corner, 90f, 90f);
        if (this.GetSurface().aegr())
        {
            // AddPath copies the figures into the shared path, so graphicsPath can be disposed
            // afterwards in either branch.
            this.GetSurface().aegn().AddPath(graphicsPath, false);
        }
        else
        {
            if (this.GetSurface().aegl() != null)
                this.Context().xol(this.GetSurface().aegl(), graphicsPath);
            if (this.GetSurface().aegm() != null)
                this.Context().xol(this.GetSurface().aegm(), graphicsPath);
        }
        graphicsPath.Dispose();
    }

    private void PlayArcPath(IntPtr record)
    {
        PieRecord pie = (PieRecord) ReadStructure(record, typeof (PieRecord));
        RectangleF r = this.LogicalToDeviceRectangle(RectangleConverter.arjk(pie.arnb));
        float centerX = (float) (r.Left + r.Right) / 2f;
        float centerY = (float) (r.Top + r.Bottom) / 2f;
        PointF pt1 = this.LogicalToDevicePoint(PointConverter.arit(pie.arnc));
        PointF pt2 = this.LogicalToDevicePoint(PointConverter.arit(pie.arnd));
        // ComputeArcAngle gives the direction from the center to each radial point. Subtracting
        // the two angles gives the sweep.
        float startAngle = this.ComputeArcAngle(centerX, centerY, pt1.X, pt1.Y);
        float sweepAngle = this.ComputeArcAngle(centerX, centerY, pt2.X, pt2.Y);
        sweepAngle -= startAngle;
        // The sweep is forced negative so the arc always runs counterclockwise on screen. For
        // example, angles of 30 and 120 give 90, which becomes -270. Equal angles give 0, which
        // becomes -360, a full ellipse.
        if (sweepAngle >= 0f)
            sweepAngle -= 360f;
        GraphicsPath pagePath = new GraphicsPath();
        pagePath.AddArc(r, startAngle, sweepAngle);
        // Closing the figure joins the arc's ends with a straight line.
        pagePath.CloseFigure();
        if (this.GetSurface().aegr())
        {
            this.GetSurface().aegn().AddPath(pagePath, false);
        }
        else
        {
            if (this.GetSurface().aegl() != null)
                this.Context().xol(this.GetSurface().aegl(), pagePath);
            if (this.GetSurface().aegm() != null)
                this.Context().xol(this.GetSurface().aegm(), pagePath);
        }
        pagePath.Dispose();
    }

    private void PlayPie(IntPtr record)
    {
        PieRecord pie = (PieRecord) ReadStructure(record, typeof (PieRecord));
        // The bounds are truncated to integers, both for AddPie's Rectangle overload and for the
        // center calculation. Unlike the arc handlers, this one makes no native call.
        Rectangle r = Rectangle.Truncate(this.LogicalToDeviceRectangle(RectangleConverter.arjk(pie.arnb)));
        float centerX = (float) (r.Left + r.Right) / 2f;
        float centerY = (float) (r.Top + r.Bottom) / 2f;
        PointF pt1 = this.LogicalToDevicePoint(PointConverter.arit(pie.arnc));
        PointF pt2 = this.LogicalToDevicePoint(PointConverter.arit(pie.arnd));
        float startAngle = this.ComputeArcAngle(centerX, centerY, pt1.X, pt1.Y);
        float sweepAngle = this.ComputeArcAngle(centerX, centerY, pt2.X, pt2.Y);
        sweepAngle -= startAngle;
        if (sweepAngle >= 0f)
            sweepAngle -= 360f;
        if (this.GetSurface().aegr())
        {
            this.GetSurface().aegn().AddPie(r, startAngle, sweepAngle);
            return;
        }
        if (this.GetSurface().aegl() != null)
            this.Context().xol(this.GetSurface().aegl(), (float) r.X, (float) r.Y, (float) r.Width, (float) r.Height, startAngle, sweepAngle);
        if (this.GetSurface().aegm() == null)
            return;
        this.Context().xol(this.GetSurface().aegm(), (RectangleF) r, startAngle, sweepAngle);
    }

    private void PlayArcSegment(IntPtr record, bool lineTo)
    {
        PieRecord pie = (PieRecord) ReadStructure(record, typeof (PieRecord));
        RectangleF rect = this.LogicalToDeviceRectangle(RectangleConverter.arjk(pie.arnb));
        float centerX = (float) (rect.Left + rect.Right) / 2f;
        float centerY = (float) (rect.Top + rect.Bottom) / 2f;
        PointF pt1 = this.LogicalToDevicePoint(PointConverter.arit(pie.arnc));
        PointF pt2 = this.LogicalToDevicePoint(PointConverter.arit(pie.arnd));
        float startAngle = this.ComputeArcAngle(centerX, centerY, pt1.X, pt1.Y);
        float sweepAngle = this.ComputeArcAngle(centerX, centerY, pt2.X, pt2.Y);
        sweepAngle -= startAngle;
        if (sweepAngle >= 0f)
            sweepAngle -= 360f;
        // These points are used only when lineTo is true, to draw the connecting line from the
        // current position to the arc's start.
        PointF posLast = PointF.Empty;
        PointF posNow = PointF.Empty;
        if (lineTo)
        {
            posLast = this.LogicalToDevicePoint(this.GetSurface().aegq());
            // The arc's start point is found with ArcEndPoint from the logical bounds and the
            // first radial point. Only after that is it converted to device space.
            posNow = this.ArcEndPoint(RectangleConverter.arji(pie.arnb), PointConverter.aris(pie.arnc));
            posNow = this.LogicalToDevicePoint(posNow);
        }
        if (this.GetSurface().aegr())
        {
            if (lineTo)
                this.GetSurface().aegn().AddLine(posLast, posNow);
            this.GetSurface().aegn().AddArc(rect, startAngle, sweepAngle);
        }
        else if (this.GetSurface().aegm() != null)
        {
            if (lineTo)
                this.Context().xoh(this.GetSurface().aegm(), new PointF[2] { posLast, posNow });
            this.Context().xoh(this.GetSurface().aegm(), rect, startAngle, sweepAngle);
        }
        Point point1 = PointConverter.aris(pie.arnc);
        Point point2 = PointConverter.aris(pie.arnd);
        // The native call uses the record's original logical coordinates. ArcTo also moves the
        // native current position to the arc's end; Arc leaves it unchanged.
        if (lineTo)
            GdiNative.ArcTo(this.GetSurface().aegh(), pie.arnb.arje, pie.arnb.arjf, pie.arnb.arjg, pie.arnb.arjh, point1.X, point1.Y, point2.X, point2.Y);
        else
            GdiNative.Arc(this.GetSurface().aegh(), pie.arnb.arje, pie.arnb.arjf, pie.arnb.arjg, pie.arnb.arjh, point1.X, point1.Y, point2.X, point2.Y);
    }

    private void PlayCloseFigure(IntPtr record)
    {
        // Closing a figure only matters while a path is being recorded, and it is done on both the
        // managed path and the native one.
        if (this.GetSurface().aegr())
        {
            this.GetSurface().aegn().CloseFigure();
            GdiNative.CloseFigure(this.GetSurface().aegh());
        }
    }

    private void PlayFillPath(IntPtr record)
    {
        // The managed path is drawn only if one exists and recording has ended. Filling closes
        // every open figure, and the fill uses the mode from aegx().
        if (this.GetSurface().aegn() != null && !this.GetSurface().aegr())
        {
            this.GetSurface().aegn().CloseAllFigures();
            if (this.GetSurface().aegl() != null)
            {
                this.GetSurface().aegn().FillMode = this.GetSurface().aegx();
                this.Context().xol(this.GetSurface().aegl(), this.GetSurface().aegn());
            }
        }
        // Native FillPath consumes the device context's path, so the managed path is cleared to
        // match, even if it was never drawn.
        GdiNative.FillPath(this.GetSurface().aegh());
        this.GetSurface().aegj((GraphicsPath) null);
    }

    private void PlayStrokeAndFillPath(IntPtr record)
    {
        // The closed path is drawn with aegl() and then aegm(), each only if it is set.
        if (this.GetSurface().aegn() != null && !this.GetSurface().aegr())
        {
            this.GetSurface().aegn().CloseAllFigures();
            this.GetSurface().aegn().FillMode = this.GetSurface().aegx();
            if (this.GetSurface().aegl() != null)
                this.Context().xol(this.GetSurface().aegl(), this.GetSurface().aegn());
            if (this.GetSurface().aegm() != null)
                this.Context().xol(this.GetSurface().aegm(), this.GetSurface().aegn());
        }
        GdiNative.StrokeAndFillPath(this.GetSurface().aegh());
        this.GetSurface().aegj((GraphicsPath) null);
    }

    private void PlayStrokePath(IntPtr record)
    {
        PathRecord pathRecord = (PathRecord) ReadStructure(record, typeof (PathRecord));
        if (this.GetSurface().aegn() != null && !this.GetSurface().aegr())
        {
            // Only aegm() is used, and only when the record's arne.arjh is non-negative. The path
            // is then cleared to match native StrokePath.
            if (this.GetSurface().aegm() != null && pathRecord.arne.arjh >= 0)
            {
                this.GetSurface().aegn().FillMode = this.GetSurface().aegx();
                this.Context().xol(this.GetSurface().aegm(), this.GetSurface().aegn());
            }
        }
        GdiNative.StrokePath(this.GetSurface().aegh());
        this.GetSurface().aegj((GraphicsPath) null);
    }
}
