/*
 * Replays individual GDI metafile records: regions, background and text state, world transform,
 * pens, arcs, ellipses, rectangles, rounded rectangles, pies, chords and path fills. Each Play
 * method reads its record struct from recordPtr through MarshalRecord and maps logical coordinates
 * with the ToDevice helpers. While GetDeviceContext().adoe() is true, shapes are added to the
 * GraphicsPath from adoa(); otherwise they are passed to pgn() with adny() and/or adnz(). Several
 * methods also call the matching GdiNative function on the raw record values, so that the native
 * context's current position, transform and path stay in step. FillPath and StrokeAndFillPath
 * finish the collected path and then clear it with adnw(null).
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Native;

internal partial class MetafileRecordPlayer : MetafileRendererBase
{
    private void PlayExtCreateRegion(byte[] data, IntPtr recordPtr)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }
        Type recordType = typeof(RegionRecord);
        RegionRecord record = (RegionRecord)MarshalRecord(recordPtr, recordType);
        int headerSize = Marshal.SizeOf(recordType);
        // A record whose aqte is zero or negative adds no region and leaves the clip untouched.
        if (record.aqte <= 0)
            return;

        int rectCount = record.aqtg.aqsv.aqsy;
        int offset = headerSize;
        // The byte count to walk is capped by what remains in data after the header, so a
        // rectangle count larger than the buffer cannot push the loop past its end. For example,
        // with a cap of 48 bytes and a rectSize of 16, index takes the values 0, 16 and 32, giving
        // three rectangle reads.
        int length = Math.Min(rectCount * MetafileRendererBase.pgc * 4, data.Length - offset);
        int rectSize = Marshal.SizeOf(typeof(NativeRect));
        // The region starts empty, and each rectangle is folded into it with the record's single
        // combine mode.
        Region region = new Region(Rectangle.Empty);
        // ReadRectData receives offset by ref, so the read position is held in offset, while index
        // only counts bytes against length.
        for (int index = 0; index < length; index += rectSize)
        {
            RectangleF rectangleF = NativeRect.aqqd(ReadRectData(data, ref offset));
            COMBINE_RGN combine = (COMBINE_RGN)record.aqtf;
            switch (combine)
            {
                case COMBINE_RGN.RGN_AND:
                    region.Intersect(rectangleF);
                    break;
                case COMBINE_RGN.RGN_OR:
                    region.Union(rectangleF);
                    break;
                case COMBINE_RGN.RGN_XOR:
                    region.Xor(rectangleF);
                    break;
                case COMBINE_RGN.RGN_DIFF:
                    region.Exclude(rectangleF);
                    break;
                // With RGN_COPY the accumulated region is reset on every rectangle, so this loop
                // builds nothing for that mode.
                case COMBINE_RGN.RGN_COPY:
                    region = new Region(Rectangle.Empty);
                    break;
            }
        }

        COMBINE_RGN regionMode = (COMBINE_RGN)record.aqtf;
        // RGN_COPY is turned into Replace explicitly. The cast for the other modes relies on the
        // numeric values of the COMBINE_RGN members matching CombineMode's Intersect, Union, Xor
        // and Exclude.
        CombineMode combineMode = regionMode == COMBINE_RGN.RGN_COPY
            ? CombineMode.Replace
            : (CombineMode)(int)regionMode;
        pgn().wvt(region, combineMode);
        // The region is disposed right after pgn().wvt receives it, so wvt must not keep a
        // reference to it.
        region.Dispose();
    }

    private void PlaySetBkMode(IntPtr recordPtr)
    {
        ModeRecord record = (ModeRecord)MarshalRecord(recordPtr, typeof(ModeRecord));
        // Unlike the text alignment and colours below, the background mode goes straight to the
        // native call along with adnu() and is not stored on the device context object.
        GdiNative.SetBkMode(GetDeviceContext().adnu(), record.aqpx);
    }

    private void PlaySetTextAlign(IntPtr recordPtr)
    {
        ModeRecord record = (ModeRecord)MarshalRecord(recordPtr, typeof(ModeRecord));
        TA_TEXT_ALIGN align = (TA_TEXT_ALIGN)record.aqpx;
        GetDeviceContext().adnw(align);
    }

    private void PlaySetBkColor(IntPtr recordPtr)
    {
        ColorRecord record = (ColorRecord)MarshalRecord(recordPtr, typeof(ColorRecord));
        // FromWin32 reads the value as a COLORREF with red in the low byte. For example,
        // 0x000000FF gives pure red and 0x00FF0000 gives pure blue.
        Color color = ColorTranslator.FromWin32(record.aqth);
        GetDeviceContext().adoi(color);
    }

    private void PlaySetTextColor(IntPtr recordPtr)
    {
        ColorRecord record = (ColorRecord)MarshalRecord(recordPtr, typeof(ColorRecord));
        Color color = ColorTranslator.FromWin32(record.aqth);
        GetDeviceContext().adnw(color);
    }

    private void PlaySetWorldTransform(IntPtr recordPtr)
    {
        Holder record = (Holder)MarshalRecord(recordPtr, typeof(Holder));
        // GDI's SetWorldTransform only succeeds in advanced graphics mode, so this runs first.
        EnableAdvancedGraphics();
        // The record's transform is passed by ref, and the boolean result goes to
        // __n4a44dc15364204a80fe80e90.
        bool flag = GdiNative.SetWorldTransform(GetDeviceContext().adnu(), ref record.Target);
        MetafileRendererBase.__n4a44dc15364204a80fe80e90(flag);
    }

    private void PlayExtCreatePen(IntPtr recordPtr)
    {
        ValueEntry record = (ValueEntry)MarshalRecord(recordPtr, typeof(ValueEntry));
        Color color = ColorTranslator.FromWin32(record.Payload.aqtn);
        Pen pen1 = new Pen(color);
        Point point = NativePoint.aqpm(record.Payload.aqtm);
        // Point.IsEmpty is true only when both coordinates are zero. In that case the width falls
        // back to one device unit rather than being scaled.
        if (!point.IsEmpty)
            pen1.Width = ToDeviceWidth((float)point.X);
        else
            pen1.Width = 1.0f;

        PS_PEN_STYLE penStyle = (PS_PEN_STYLE)(int)record.Payload.aqtl;
        if (penStyle == PS_PEN_STYLE.PS_NULL)
        {
            pen1.Color = Color.Transparent;
        }
        else if (penStyle != PS_PEN_STYLE.PS_INSIDEFRAME)
        {
            // Any style other than PS_NULL and PS_INSIDEFRAME is cast straight to DashStyle, which
            // relies on the two enums sharing numbers for solid, dash, dot, dash-dot and
            // dash-dot-dot. PS_INSIDEFRAME keeps the pen's default solid style.
            DashStyle dashStyle = (DashStyle)(int)record.Payload.aqtl;
            pen1.DashStyle = dashStyle;
        }
        // The finished pen is stored under record.Rank through adnt().allm.
        GetDeviceContext().adnt().allm((object)pen1, record.Rank);
    }

    private void PlayArcWithLines(IntPtr recordPtr)
    {
        ArcRecord record = (ArcRecord)MarshalRecord(recordPtr, typeof(ArcRecord));
        int radius = record.aqtp;
        RectangleF rectangleF1 = RectangleF.Empty;
        // The bounding square is centred on the record's point. For example, a centre of (100, 50)
        // and a radius of 20 give X 80, Y 30 and a side of 40.
        rectangleF1.X = (float)(record.aqto.aqpk - radius);
        rectangleF1.Y = (float)(record.aqto.aqpl - radius);
        rectangleF1.Width = (float)(2 * radius);
        rectangleF1.Height = (float)(2 * radius);
        PointF pointF1 = GetDeviceContext().adod();
        // A zero sweep moves GDI's current position to the arc's start point without sweeping any
        // arc, so the adod() read below yields that start point. The earlier read gave the
        // position the connecting line begins at.
        bool b = GdiNative.AngleArc(GetDeviceContext().adnu(), record.aqto.aqpk, record.aqto.aqpl, record.aqtp, record.aqtq, 0f);
        MetafileRendererBase.__n4a44dc15364204a80fe80e90(b);
        PointF pointF2 = GetDeviceContext().adod();
        // GDI's AngleArc measures angles counterclockwise, while positive GDI+ angles turn
        // clockwise on a y-down surface. Negating both angles keeps the arc on the same side.
        float startAngle = -record.aqtq;
        float sweepAngle = -record.aqtr;
        rectangleF1 = ToDeviceRectangle(rectangleF1);
        pointF1 = ToDevicePoint(pointF1);
        pointF2 = ToDevicePoint(pointF2);
        if (GetDeviceContext().adoe())
        {
            GetDeviceContext().adoa().AddLine(pointF1, pointF2);
            GetDeviceContext().adoa().AddArc(rectangleF1, startAngle, sweepAngle);
        }
        else if (GetDeviceContext().adnz() != null)
        {
            PointF[] points = new PointF[2]
            {
                pointF1,
                pointF2
            };
            pgn().wvt(GetDeviceContext().adnz(), points);
            pgn().wvx(GetDeviceContext().adnz(), rectangleF1, startAngle, sweepAngle);
        }
        // The full-sweep call leaves the native current position at the arc's end, so later native
        // calls start from the same point as the managed drawing.
        GdiNative.AngleArc(GetDeviceContext().adnu(), record.aqto.aqpk, record.aqto.aqpl, radius, record.aqtq, record.aqtr);
    }

    private void PlayEllipse(IntPtr recordPtr)
    {
        RectRecord record = (RectRecord)MarshalRecord(recordPtr, typeof(RectRecord));
        RectangleF rectangleF = ToDeviceRectangle(NativeRect.aqqd(record.aqts));
        if (GetDeviceContext().adoe())
        {
            GetDeviceContext().adoa().AddEllipse(rectangleF);
            // When the shape goes into the path, nothing is drawn now; the later path fill or
            // stroke records draw it.
            return;
        }
        if (GetDeviceContext().adny() != null)
            pgn().wvt(GetDeviceContext().adny(), rectangleF);
        if (GetDeviceContext().adnz() != null)
            pgn().wvt(GetDeviceContext().adnz(), rectangleF);
    }

    private void PlayRectangle2(IntPtr recordPtr)
    {
        RectRecord record = (RectRecord)MarshalRecord(recordPtr, typeof(RectRecord));
        RectangleF rectangleF1 = ToDeviceRectangle(NativeRect.aqqd(record.aqts));
        RectangleF[] rectangleFArray = new RectangleF[1]
        {
            rectangleF1
        };
        if (GetDeviceContext().adoe())
        {
            GetDeviceContext().adoa().AddRectangle(rectangleF1);
            return;
        }
        if (GetDeviceContext().adny() != null)
            pgn().wvt(GetDeviceContext().adny(), rectangleFArray);
        if (GetDeviceContext().adnz() != null)
            pgn().wvt(GetDeviceContext().adnz(), rectangleFArray);
    }

    private void PlayRoundRect(IntPtr recordPtr)
    {
        RoundRectRecord record = (RoundRectRecord)MarshalRecord(recordPtr, typeof(RoundRectRecord));
        // The record holds the full width and height of the corner ellipse, so the corner radii
        // are half of those values.
        float radiusX = record.aqtu.aqqg / 2f;
        float radiusY = record.aqtu.aqqh / 2f;
        RectangleF rect = NativeRect.aqqd(record.aqtt);
        GraphicsPath path = new GraphicsPath();
        radiusX = ToDeviceWidth(radiusX);
        radiusY = ToDeviceHeight(radiusY);
        RectangleF rectangleF2 = ToDeviceRectangle(rect);

        // The outline is built clockwise: left edge upwards, top-left corner, top edge, top-right
        // corner, right edge, bottom-right corner, bottom edge, then bottom-left corner. With
        // identity scaling, a rect of (0, 0, 100, 60) and a corner of 20 by 10 give radii 10 and
        // 5, a left edge from (0, 55) to (0, 5) and a first corner box of (0, 0, 20, 10).
        path.AddLine(rectangleF2.X, rectangleF2.Bottom - radiusY, rectangleF2.X, rectangleF2.Y + radiusY);
        RectangleF rectangleF1 = RectangleF.Empty;
        rectangleF1.Location = rectangleF2.Location;
        // Each corner box is the size of the whole corner ellipse. The quarter arc drawn in it
        // spans one radius in each direction.
        rectangleF1.Width = ToDeviceWidth((float)record.aqtu.aqqg);
        rectangleF1.Height = ToDeviceHeight((float)record.aqtu.aqqh);
        path.AddArc(rectangleF1, 180f, 90f);

        path.AddLine(rectangleF2.X + radiusX, rectangleF2.Y, rectangleF2.Right - radiusX, rectangleF2.Y);
        rectangleF1.X = rectangleF2.Right - rectangleF1.Width;
        rectangleF1.Y = rectangleF2.Y;
        path.AddArc(rectangleF1, -90f, 90f);

        path.AddLine(rectangleF2.Right, rectangleF2.Y + radiusY, rectangleF2.Right, rectangleF2.Bottom - radiusY);
        rectangleF1.X = rectangleF2.Right - rectangleF1.Width;
        rectangleF1.Y = rectangleF2.Bottom - rectangleF1.Height;
        path.AddArc(rectangleF1, 0.0f, 90f);

        path.AddLine(rectangleF2.Right - radiusX, rectangleF2.Bottom, rectangleF2.X + radiusX, rectangleF2.Bottom);
        rectangleF1.X = rectangleF2.X;
        rectangleF1.Y = rectangleF2.Bottom - rectangleF1.Height;
        path.AddArc(rectangleF1, 90f, 90f);

        if (GetDeviceContext().adoe())
        {
            GetDeviceContext().adoa().AddPath(path, false);
        }
        else
        {
            if (GetDeviceContext().adny() != null)
                pgn().wvt(GetDeviceContext().adny(), path);
            if (GetDeviceContext().adnz() != null)
                pgn().wvt(GetDeviceContext().adnz(), path);
        }
        // The path is disposed here, so pgn().wvt and AddPath must have finished with it by this
        // point.
        path.Dispose();
    }

    private void PlayArcFigure(IntPtr recordPtr)
    {
        PieRecord record = (PieRecord)MarshalRecord(recordPtr, typeof(PieRecord));
        RectangleF rectangleF1 = ToDeviceRectangle(NativeRect.aqqd(record.aqtv));
        float num3 = (rectangleF1.Left + rectangleF1.Right) / 2f;
        float num4 = (rectangleF1.Top + rectangleF1.Bottom) / 2f;
        PointF b1 = ToDevicePoint(NativePoint.aqpn(record.aqtw));
        PointF b2 = ToDevicePoint(NativePoint.aqpn(record.aqtx));
        // Both angles are measured from the rectangle's centre towards the record's two radial
        // points.
        float num5 = ComputeAngleDegrees(num3, num4, b1.X, b1.Y);
        float num2 = ComputeAngleDegrees(num3, num4, b2.X, b2.Y) - num5;
        // The sweep is forced into the range from -360 up to, but not including, 0, so the arc
        // always runs with negative GDI+ angles. This matches GDI's default counterclockwise arc
        // direction. For example, a start of 30 and an end of 120 give 90, which becomes -270;
        // equal points give a full -360 ellipse.
        if (num2 >= 0f)
            num2 -= 360f;

        GraphicsPath path = new GraphicsPath();
        path.AddArc(rectangleF1, num5, num2);
        // Closing the figure joins the arc's two ends with a straight line, giving a chord shape.
        path.CloseFigure();
        if (GetDeviceContext().adoe())
        {
            GetDeviceContext().adoa().AddPath(path, false);
        }
        else
        {
            if (GetDeviceContext().adny() != null)
                pgn().wvt(GetDeviceContext().adny(), path);
            if (GetDeviceContext().adnz() != null)
                pgn().wvt(GetDeviceContext().adnz(), path);
        }
        path.Dispose();
    }

    private void PlayPie(IntPtr recordPtr)
    {
        PieRecord record = (PieRecord)MarshalRecord(recordPtr, typeof(PieRecord));
        // The rectangle is truncated to whole units before the centre is taken, so angles are
        // measured from the truncated centre. For example, an X of 10.7 becomes 10.
        Rectangle rectangle = Rectangle.Truncate(ToDeviceRectangle(NativeRect.aqqd(record.aqtv)));
        float num2 = (rectangle.Left + rectangle.Right) / 2f;
        float num3 = (rectangle.Top + rectangle.Bottom) / 2f;
        PointF b1 = ToDevicePoint(NativePoint.aqpn(record.aqtw));
        PointF b2 = ToDevicePoint(NativePoint.aqpn(record.aqtx));
        float num4 = ComputeAngleDegrees(num2, num3, b1.X, b1.Y);
        float num5 = ComputeAngleDegrees(num2, num3, b2.X, b2.Y) - num4;
        if (num5 >= 0f)
            num5 -= 360f;

        if (GetDeviceContext().adoe())
        {
            GetDeviceContext().adoa().AddPie(rectangle, num4, num5);
            return;
        }
        if (GetDeviceContext().adny() != null)
            pgn().wvt(GetDeviceContext().adny(), (float)rectangle.X, (float)rectangle.Y, (float)rectangle.Width, (float)rectangle.Height, num4, num5);
        if (GetDeviceContext().adnz() != null)
            pgn().wvt(GetDeviceContext().adnz(), (RectangleF)rectangle, num4, num5);
    }

    private void PlayArcTo(IntPtr recordPtr, bool arcTo)
    {
        PieRecord record = (PieRecord)MarshalRecord(recordPtr, typeof(PieRecord));
        RectangleF rectangleF1 = ToDeviceRectangle(NativeRect.aqqd(record.aqtv));
        float num3 = (rectangleF1.Left + rectangleF1.Right) / 2f;
        float num4 = (rectangleF1.Top + rectangleF1.Bottom) / 2f;
        PointF b1 = ToDevicePoint(NativePoint.aqpn(record.aqtw));
        PointF b2 = ToDevicePoint(NativePoint.aqpn(record.aqtx));
        float num5 = ComputeAngleDegrees(num3, num4, b1.X, b1.Y);
        float num2 = ComputeAngleDegrees(num3, num4, b2.X, b2.Y) - num5;
        if (num2 >= 0f)
            num2 -= 360f;

        // Both points stay empty unless arcTo is set; they are only used in that case.
        PointF cp = PointF.Empty;
        PointF p2 = PointF.Empty;
        if (arcTo)
        {
            cp = ToDevicePoint(GetDeviceContext().adod());
            // The connecting line ends at the point ArcAndGetCurrentPoint returns for the record's
            // untransformed rectangle and start point, mapped to device space. It begins at the
            // native current position read just before.
            PointF point1 = ArcAndGetCurrentPoint(NativeRect.__n4a44dc15364204a80fe80e90(record.aqtv), NativePoint.aqpm(record.aqtw));
            p2 = ToDevicePoint(point1);
        }

        if (GetDeviceContext().adoe())
        {
            if (arcTo)
                GetDeviceContext().adoa().AddLine(cp, p2);
            GetDeviceContext().adoa().AddArc(rectangleF1, num5, num2);
        }
        else if (GetDeviceContext().adnz() != null)
        {
            if (arcTo)
            {
                PointF[] points = new PointF[2]
                {
                    cp,
                    p2
                };
                pgn().wvt(GetDeviceContext().adnz(), points);
            }
            pgn().wvx(GetDeviceContext().adnz(), rectangleF1, num5, num2);
        }

        Point zero1 = NativePoint.aqpm(record.aqtw);
        Point zero2 = NativePoint.aqpm(record.aqtx);
        // The native call uses the record's raw logical coordinates, not the device values. ArcTo
        // also moves GDI's current position to the arc's end, whereas Arc neither uses nor changes
        // it.
        if (arcTo)
            GdiNative.ArcTo(GetDeviceContext().adnu(), record.aqtv.aqpy, record.aqtv.aqpz, record.aqtv.aqqa, record.aqtv.aqqb, zero1.X, zero1.Y, zero2.X, zero2.Y);
        else
            GdiNative.Arc(GetDeviceContext().adnu(), record.aqtv.aqpy, record.aqtv.aqpz, record.aqtv.aqqa, record.aqtv.aqqb, zero1.X, zero1.Y, zero2.X, zero2.Y);
    }

    private void PlayCloseFigure(IntPtr recordPtr)
    {
        // Outside adoe() this record does nothing. Inside it, the managed and native paths are
        // both closed so that they stay alike.
        if (GetDeviceContext().adoe())
        {
            GetDeviceContext().adoa().CloseFigure();
            GdiNative.CloseFigure(GetDeviceContext().adnu());
        }
    }

    private void PlayFillPath(IntPtr recordPtr)
    {
        MarshalRecord(recordPtr, typeof(PathRecord2));
        // The managed fill runs only for a path that exists and is no longer being collected.
        if (GetDeviceContext().adoa() != null && !GetDeviceContext().adoe())
        {
            // Filling treats every open figure as closed, so all figures are closed before the
            // brush from adny() is applied.
            GetDeviceContext().adoa().CloseAllFigures();
            if (GetDeviceContext().adny() != null)
            {
                // The fill mode from adok() is applied to the path just before filling, so the
                // latest polygon fill mode takes effect.
                GetDeviceContext().adoa().FillMode = GetDeviceContext().adok();
                pgn().wvt(GetDeviceContext().adny(), GetDeviceContext().adoa());
            }
        }
        GdiNative.FillPath(GetDeviceContext().adnu());
        // The path is cleared after every fill, so later shapes are drawn directly until a new
        // path is started. The cast selects the GraphicsPath overload of adnw, which in this file
        // also takes an alignment and a colour.
        GetDeviceContext().adnw((GraphicsPath)null);
    }

    private void PlayStrokeAndFillPath(IntPtr recordPtr)
    {
        MarshalRecord(recordPtr, typeof(PathRecord2));
        if (GetDeviceContext().adoa() != null && !GetDeviceContext().adoe())
        {
            GetDeviceContext().adoa().CloseAllFigures();
            // Here the fill mode is set even when no fill is drawn, before the path is filled
            // through adny() and stroked through adnz(), each only when present.
            GetDeviceContext().adoa().FillMode = GetDeviceContext().adok();
            if (GetDeviceContext().adny() != null)
                pgn().wvt(GetDeviceContext().adny(), GetDeviceContext().adoa());
            if (GetDeviceContext().adnz() != null)
                pgn().wvt(GetDeviceContext().adnz(), GetDeviceContext().adoa());
        }
        // The native stroke and fill runs whatever the managed branch did, and the managed path is
        // then dropped in the same way as after FillPath.
        GdiNative.StrokeAndFillPath(GetDeviceContext().adnu());
        GetDeviceContext().adnw((GraphicsPath)null);
    }
}
