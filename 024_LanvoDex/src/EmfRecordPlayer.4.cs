/*
 * Replays individual EMF records against two targets at once: a managed rendering side reached
 * through pfy() and a native GDI device context whose handle comes from GetDeviceContext().adnd().
 * Each Play method marshals its record struct from the record pointer and converts logical
 * coordinates to device space with the LogicalTo helpers. While GetDeviceContext().adnn() is true,
 * shapes are appended to the GraphicsPath from adnj() instead of drawn. Otherwise they are filled
 * with adnh() and then outlined with adni(). Path-ending records later consume that accumulated
 * path, and most records are also forwarded to the native GDI call so the native context's current
 * position and path stay in step.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

internal partial class EmfRecordPlayer : EmfPlayerBase
{
    /// <summary>
    /// Builds a Region from the rectangle list after the record header and hands it to pfy().wuz
    /// together with a CombineMode derived from the record's aqsx mode. A record whose aqsw is zero
    /// or negative is ignored. The loop is bounded by dataLength, capped at the bytes left after
    /// the header, so a rectangle count larger than the buffer cannot run the loop past data's end.
    /// ReadNativeRect advances offset while position advances by one EmfGeometry size per
    /// rectangle. The region is disposed right after wuz returns, so wuz must not keep it.
    /// </summary>
    private void ApplyRegionRecord(byte[] data, IntPtr recordPointer)
    {
        if (data == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 10));
        Type recordType = typeof(RegionRecord);
        RegionRecord record = (RegionRecord)__n4a44dc15364204a80fe80e90(recordPointer, recordType);
        int headerSize = Marshal.SizeOf(recordType);
        if (record.aqsw <= 0)
            return;
        int rectCount = record.aqsy.aqsn.aqsq;
        int offset = headerSize;
        int dataLength = (int)Math.Min(rectCount * EmfPlayerBase.pfn * 4, data.Length - offset);
        int rectSize = ((int)Marshal.SizeOf(typeof(EmfGeometry)));
        Region region = new Region(Rectangle.Empty);
        int position = 0;
        while (position < dataLength)
        {
            RectangleF rect = EmfGeometry.aqpv(ReadNativeRect(data, ref offset));
            LanvoDex.Native.COMBINE_RGN mode = (LanvoDex.Native.COMBINE_RGN)(record.aqsx);
            switch (mode)
            {
                case LanvoDex.Native.COMBINE_RGN.RGN_AND:
                    region.Intersect(rect);
                    break;
                case LanvoDex.Native.COMBINE_RGN.RGN_OR:
                    region.Union(rect);
                    break;
                case LanvoDex.Native.COMBINE_RGN.RGN_XOR:
                    region.Xor(rect);
                    break;
                case LanvoDex.Native.COMBINE_RGN.RGN_DIFF:
                    region.Exclude(rect);
                    break;
                case LanvoDex.Native.COMBINE_RGN.RGN_COPY:
                    region = new Region(Rectangle.Empty);
                    break;
            }

            position = (position + rectSize);
        }

        // RGN_AND, RGN_OR, RGN_XOR and RGN_DIFF are 1 to 4 in Win32, which equal CombineMode
        // Intersect, Union, Xor and Exclude, so a plain cast works for them. RGN_COPY is 5, which
        // has no CombineMode counterpart, so it is mapped to Replace explicitly.
        LanvoDex.Native.COMBINE_RGN regionMode = (LanvoDex.Native.COMBINE_RGN)(record.aqsx);
        CombineMode combineMode;
        if (regionMode == LanvoDex.Native.COMBINE_RGN.RGN_COPY)
        {
            combineMode = CombineMode.Replace;
        }
        else
        {
            combineMode = (CombineMode)(int)regionMode;
        }

        pfy().wuz(region, combineMode);
        region.Dispose();
    }

    /// <summary>
    /// Passes the background mode straight to native SetBkMode; no managed state is kept for it.
    /// </summary>
    private void PlaySetBkMode(IntPtr recordPointer)
    {
        ModeRecord record = (ModeRecord)__n4a44dc15364204a80fe80e90(recordPointer, typeof(ModeRecord));
        GdiNative.SetBkMode(GetDeviceContext().adnd(), record.aqpp);
    }

    /// <summary>
    /// Only records the alignment through the adnf overload on the device context; no native call
    /// is made here.
    /// </summary>
    private void PlaySetTextAlign(IntPtr recordPointer)
    {
        ModeRecord record = (ModeRecord)__n4a44dc15364204a80fe80e90(recordPointer, typeof(ModeRecord));
        LanvoDex.Native.TA_TEXT_ALIGN align = (LanvoDex.Native.TA_TEXT_ALIGN)(record.aqpp);
        GetDeviceContext().adnf(align);
    }

    private void PlaySetBkColor(IntPtr recordPointer)
    {
        ColorRecord record = (ColorRecord)__n4a44dc15364204a80fe80e90(recordPointer, typeof(ColorRecord));
        // FromWin32 reads the value as a COLORREF (0x00BBGGRR), so 0x000000FF yields red.
        Color color = ColorTranslator.FromWin32(record.aqsz);
        GetDeviceContext().adnr(color);
    }

    private void PlaySetTextColor(IntPtr recordPointer)
    {
        ColorRecord record = (ColorRecord)__n4a44dc15364204a80fe80e90(recordPointer, typeof(ColorRecord));
        Color color = ColorTranslator.FromWin32(record.aqsz);
        GetDeviceContext().adnf(color);
    }

    /// <summary>
    /// Native SetWorldTransform fails unless the DC is in advanced graphics mode, so
    /// EnsureAdvancedGraphicsMode must run before it.
    /// </summary>
    private void PlaySetWorldTransform(IntPtr recordPointer)
    {
        TransformRecord record = (TransformRecord)__n4a44dc15364204a80fe80e90(recordPointer, typeof(TransformRecord));
        EnsureAdvancedGraphicsMode();
        EmfPlayerBase.__n4a44dc15364204a80fe80e90(GdiNative.SetWorldTransform(GetDeviceContext().adnd(), ref record.aqta));
    }

    /// <summary>
    /// Creates a managed Pen from the record's logical pen and stores it in the device context's
    /// object table under index aqtb, via adnc().alla, for later selection.
    /// </summary>
    private void PlayCreatePen2(IntPtr recordPointer)
    {
        PenRecord record = (PenRecord)__n4a44dc15364204a80fe80e90(recordPointer, typeof(PenRecord));
        int colorRef = record.aqtc.aqtf;
        Color color = ColorTranslator.FromWin32(colorRef);
        Pen pen = new Pen(color);
        Point width = NativePoint.aqpe(record.aqtc.aqte);
        // A zero width means a one-pixel pen in GDI, so an empty point becomes width 1. Only the X
        // component is used as the width.
        if (width.IsEmpty)
        {
            pen.Width = 1;
        }
        else
        {
            pen.Width = LogicalToDeviceWidth(width.X);
        }

        LanvoDex.Native.PS_PEN_STYLE penStyle = (LanvoDex.Native.PS_PEN_STYLE)(int)(record.aqtc.aqtd);
        // PS_NULL draws nothing, so the pen is made transparent rather than dropped.
        // PS_INSIDEFRAME keeps the solid default. Any other style is cast directly, relying on
        // PS_SOLID through PS_DASHDOTDOT (0 to 4) lining up with DashStyle Solid through
        // DashDotDot.
        if (penStyle == LanvoDex.Native.PS_PEN_STYLE.PS_NULL)
        {
            pen.Color = Color.Transparent;
        }
        else if (penStyle != LanvoDex.Native.PS_PEN_STYLE.PS_INSIDEFRAME)
        {
            DashStyle dashStyle = (DashStyle)(int)(record.aqtc.aqtd);
            pen.DashStyle = dashStyle;
        }

        int objectIndex = record.aqtb;
        GetDeviceContext().adnc().alla((object)pen, objectIndex);
    }

    /// <summary>
    /// Builds the square bounding box of the circle centred on aqtg with the given radius. For
    /// example, centre (50,40) with radius 10 gives X 40, Y 30, width and height 20.
    /// </summary>
    private void PlayAngleArc(IntPtr recordPointer)
    {
        AngleArcRecord record = (AngleArcRecord)__n4a44dc15364204a80fe80e90(recordPointer, typeof(AngleArcRecord));
        int radius = record.aqth;
        RectangleF bounds = RectangleF.Empty;
        bounds.X = record.aqtg.aqpc - radius;
        bounds.Y = record.aqtg.aqpd - radius;
        bounds.Width = 2 * radius;
        bounds.Height = 2 * radius;
        // GDI AngleArc draws a line from the current position to the arc's start and leaves the
        // position at the arc's end. Calling it with a zero sweep and reading adnm() before and
        // after therefore captures the connecting line's start and end.
        PointF startPoint = GetDeviceContext().adnm();
        EmfPlayerBase.__n4a44dc15364204a80fe80e90(GdiNative.AngleArc(GetDeviceContext().adnd(), record.aqtg.aqpc, record.aqtg.aqpd, record.aqth, record.aqti, 0f));
        PointF endPoint = GetDeviceContext().adnm();
        // Angles are negated because GDI measures them counterclockwise, while GraphicsPath and
        // the managed drawing calls measure them clockwise in a y-down space.
        float startAngle = -record.aqti;
        float sweepAngle = -record.aqtj;
        bounds = LogicalToDeviceRect(bounds);
        startPoint = LogicalToDevicePoint(startPoint);
        endPoint = LogicalToDevicePoint(endPoint);
        if (GetDeviceContext().adnn())
        {
            GetDeviceContext().adnj().AddLine(startPoint, endPoint);
            GetDeviceContext().adnj().AddArc(bounds, startAngle, sweepAngle);
        }
        else
        {
            if (GetDeviceContext().adni() != null)
            {
                PointF[] linePoints = new PointF[] { startPoint, endPoint };
                pfy().wuz(GetDeviceContext().adni(), linePoints);
                pfy().wvd(GetDeviceContext().adni(), bounds, startAngle, sweepAngle);
            }
        }

        // The full-sweep native call leaves the native current position at the true arc end, ready
        // for following LineTo-style records.
        GdiNative.AngleArc(GetDeviceContext().adnd(), record.aqtg.aqpc, record.aqtg.aqpd, radius, record.aqti, record.aqtj);
    }

    private void PlayEllipse(IntPtr recordPointer)
    {
        RectRecord record = (RectRecord)__n4a44dc15364204a80fe80e90(recordPointer, typeof(RectRecord));
        RectangleF bounds = LogicalToDeviceRect(EmfGeometry.aqpv(record.aqtk));
        // The fill goes before the outline, so the pen stroke is not covered by the brush. The
        // same order is used by the other closed-shape records.
        if (GetDeviceContext().adnn())
        {
            GetDeviceContext().adnj().AddEllipse(bounds);
        }
        else
        {
            if (GetDeviceContext().adnh() != null)
            {
                pfy().wuz(GetDeviceContext().adnh(), bounds);
            }

            if (GetDeviceContext().adni() != null)
            {
                pfy().wuz(GetDeviceContext().adni(), bounds);
            }
        }
    }

    private void PlayRectangle(IntPtr recordPointer)
    {
        RectRecord record = (RectRecord)__n4a44dc15364204a80fe80e90(recordPointer, typeof(RectRecord));
        RectangleF bounds = LogicalToDeviceRect(EmfGeometry.aqpv(record.aqtk));
        // The single bounds is wrapped in an array only to match the wuz overload that takes
        // rectangles.
        RectangleF[] rects = new RectangleF[] { bounds };
        if (GetDeviceContext().adnn())
        {
            GetDeviceContext().adnj().AddRectangle(bounds);
        }
        else
        {
            if (GetDeviceContext().adnh() != null)
            {
                pfy().wuz(GetDeviceContext().adnh(), rects);
            }

            if (GetDeviceContext().adni() != null)
            {
                pfy().wuz(GetDeviceContext().adni(), rects);
            }
        }
    }

    /// <summary>
    /// Builds a rounded rectangle by hand from four edges and four corner arcs. aqtm holds the full
    /// corner-ellipse width and height, so the straight edges stop half of each short of the
    /// corners. For example, bounds (0,0,100,50) with corner 20x10 gives radii 10 and 5, and the
    /// left edge runs from (0,45) up to (0,5).
    /// </summary>
    private void PlayRoundRect(IntPtr recordPointer)
    {
        RoundRectRecord record = (RoundRectRecord)__n4a44dc15364204a80fe80e90(recordPointer, typeof(RoundRectRecord));
        float radiusX = record.aqtm.aqpy / 2f;
        float radiusY = record.aqtm.aqpz / 2f;
        RectangleF bounds = EmfGeometry.aqpv(record.aqtl);
        GraphicsPath path = new GraphicsPath();
        radiusX = LogicalToDeviceWidth(radiusX);
        radiusY = LogicalToDeviceHeight(radiusY);
        bounds = LogicalToDeviceRect(bounds);
        // The segments are added clockwise starting up the left edge: top-left arc from 180
        // degrees, top edge, top-right arc from -90, right edge, bottom-right arc from 0, bottom
        // edge, then bottom-left arc from 90. Each arc's box is the full corner size, placed flush
        // against its corner of bounds.
        path.AddLine(bounds.X, bounds.Bottom - radiusY, bounds.X, bounds.Y + radiusY);
        path.AddArc(bounds.X, bounds.Y, LogicalToDeviceWidth(record.aqtm.aqpy), LogicalToDeviceHeight(record.aqtm.aqpz), 180, 90);
        path.AddLine(bounds.X + radiusX, bounds.Y, bounds.Right - radiusX, bounds.Y);
        path.AddArc(bounds.Right - (LogicalToDeviceWidth(record.aqtm.aqpy)), bounds.Y, LogicalToDeviceWidth(record.aqtm.aqpy), LogicalToDeviceHeight(record.aqtm.aqpz), -90, 90);
        path.AddLine(bounds.Right, bounds.Y + radiusY, bounds.Right, bounds.Bottom - radiusY);
        path.AddArc(bounds.Right - (LogicalToDeviceWidth(record.aqtm.aqpy)), bounds.Bottom - (LogicalToDeviceHeight(record.aqtm.aqpz)), LogicalToDeviceWidth(record.aqtm.aqpy), LogicalToDeviceHeight(record.aqtm.aqpz), 0, 90);
        path.AddLine(bounds.Right - radiusX, bounds.Bottom, bounds.X + radiusX, bounds.Bottom);
        path.AddArc(bounds.X, bounds.Bottom - (LogicalToDeviceHeight(record.aqtm.aqpz)), LogicalToDeviceWidth(record.aqtm.aqpy), LogicalToDeviceHeight(record.aqtm.aqpz), 90, 90);
        if (GetDeviceContext().adnn())
        {
            GetDeviceContext().adnj().AddPath(path, false);
        }
        else
        {
            if (GetDeviceContext().adnh() != null)
            {
                pfy().wuz(GetDeviceContext().adnh(), path);
            }

            if (GetDeviceContext().adni() != null)
            {
                pfy().wuz(GetDeviceContext().adni(), path);
            }
        }

        path.Dispose();
    }

    private void PlayChord(IntPtr recordPointer)
    {
        ArcRecord record = (ArcRecord)__n4a44dc15364204a80fe80e90(recordPointer, typeof(ArcRecord));
        GraphicsPath path;
        RectangleF bounds = LogicalToDeviceRect(EmfGeometry.aqpv(record.aqtn));
        float centerX = (bounds.Left + bounds.Right) / 2f;
        float centerY = (bounds.Top + bounds.Bottom) / 2f;
        PointF startPoint = LogicalToDevicePoint(NativePoint.aqpf(record.aqto));
        PointF endPoint = LogicalToDevicePoint(NativePoint.aqpf(record.aqtp));
        // Start and sweep angles come from the radial points measured around the box centre. A
        // non-negative difference has 360 subtracted so the arc always runs the other way round.
        // For example, start 30 and end 90 give 60, which becomes -300, and equal radials give
        // -360, a full ellipse.
        float startAngle = ComputeArcAngle(centerX, centerY, startPoint.X, startPoint.Y);
        float sweepAngle = ComputeArcAngle(centerX, centerY, endPoint.X, endPoint.Y);
        sweepAngle -= startAngle;

        if (!(sweepAngle < 0))
        {
            sweepAngle = sweepAngle - 360;
        }

        path = new GraphicsPath();
        path.AddArc(bounds, startAngle, sweepAngle);
        // CloseFigure adds the straight chord from the arc's end back to its start, which is what
        // distinguishes a chord from an arc.
        path.CloseFigure();

        if (GetDeviceContext().adnn())
        {
            GetDeviceContext().adnj().AddPath(path, false);
        }
        else
        {
            if (GetDeviceContext().adnh() != null)
            {
                pfy().wuz(GetDeviceContext().adnh(), path);
            }

            if (GetDeviceContext().adni() != null)
            {
                pfy().wuz(GetDeviceContext().adni(), path);
            }
        }

        path.Dispose();
    }

    private void PlayPie(IntPtr recordPointer)
    {
        ArcRecord record = (ArcRecord)__n4a44dc15364204a80fe80e90(recordPointer, typeof(ArcRecord));
        // The bounds are truncated to whole device units before use, so fractional coordinates are
        // dropped for pies.
        Rectangle bounds = Rectangle.Truncate(LogicalToDeviceRect(EmfGeometry.aqpv(record.aqtn)));
        float centerX = (bounds.Left + bounds.Right) / 2f;
        float centerY = (bounds.Top + bounds.Bottom) / 2f;
        PointF startPoint = LogicalToDevicePoint(NativePoint.aqpf(record.aqto));
        PointF endPoint = LogicalToDevicePoint(NativePoint.aqpf(record.aqtp));
        float startAngle = ComputeArcAngle(centerX, centerY, startPoint.X, startPoint.Y);
        float sweepAngle = ComputeArcAngle(centerX, centerY, endPoint.X, endPoint.Y);
        sweepAngle -= startAngle;

        if (!(sweepAngle < 0))
        {
            sweepAngle = sweepAngle - 360;
        }

        if (GetDeviceContext().adnn())
        {
            GetDeviceContext().adnj().AddPie(bounds, startAngle, sweepAngle);
        }
        else
        {
            if (GetDeviceContext().adnh() != null)
            {
                pfy().wuz(GetDeviceContext().adnh(), (float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height, startAngle, sweepAngle);
            }

            if (GetDeviceContext().adni() != null)
            {
                pfy().wuz(GetDeviceContext().adni(), (RectangleF)bounds, startAngle, sweepAngle);
            }
        }
    }

    /// <summary>
    /// Plays both Arc and ArcTo records; lineTo selects ArcTo, which first adds a straight line
    /// from the current position to the arc's start. Arcs are open shapes, so only the outline pen
    /// adni() is used and nothing is filled.
    /// </summary>
    private void PlayArcRecord(IntPtr recordPointer, bool lineTo)
    {
        ArcRecord record = (ArcRecord)__n4a44dc15364204a80fe80e90(recordPointer, typeof(ArcRecord));
        RectangleF bounds = LogicalToDeviceRect(EmfGeometry.aqpv(record.aqtn));
        float centerX = (bounds.Left + bounds.Right) / 2f;
        float centerY = (bounds.Top + bounds.Bottom) / 2f;
        PointF startPoint = LogicalToDevicePoint(NativePoint.aqpf(record.aqto));
        PointF endPoint = LogicalToDevicePoint(NativePoint.aqpf(record.aqtp));
        float startAngle = ComputeArcAngle(centerX, centerY, startPoint.X, startPoint.Y);
        float sweepAngle = ComputeArcAngle(centerX, centerY, endPoint.X, endPoint.Y);
        sweepAngle -= startAngle;

        if (!(sweepAngle < 0))
        {
            sweepAngle = sweepAngle - 360;
        }

        PointF currentPoint = PointF.Empty;
        PointF arcStart = PointF.Empty;
        if (lineTo)
        {
            // The current position is read in logical units and converted, while the arc start is
            // computed by GetArcEndPoint from the logical rectangle and the start radial, then
            // converted the same way.
            currentPoint = LogicalToDevicePoint(GetDeviceContext().adnm());
            arcStart = GetArcEndPoint(EmfGeometry.__n4a44dc15364204a80fe80e90(record.aqtn), NativePoint.aqpe(record.aqto));
            arcStart = LogicalToDevicePoint(arcStart);
        }

        if (GetDeviceContext().adnn())
        {
            if (lineTo)
            {
                GetDeviceContext().adnj().AddLine(currentPoint, arcStart);
            }

            GetDeviceContext().adnj().AddArc(bounds, startAngle, sweepAngle);
        }
        else
        {
            if (GetDeviceContext().adni() != null)
            {
                if (lineTo)
                {
                    PointF[] linePoints = new PointF[] { currentPoint, arcStart };
                    pfy().wuz(GetDeviceContext().adni(), linePoints);
                }

                pfy().wvd(GetDeviceContext().adni(), bounds, startAngle, sweepAngle);
            }
        }

        Point startRadial = NativePoint.aqpe(record.aqto);
        Point endRadial = NativePoint.aqpe(record.aqtp);
        // The native call receives the original logical coordinates. ArcTo moves the native
        // current position to the arc's end, which later records read back through adnm().
        if (lineTo)
        {
            GdiNative.ArcTo(GetDeviceContext().adnd(), record.aqtn.aqpq, record.aqtn.aqpr, record.aqtn.aqps, record.aqtn.aqpt, startRadial.X, startRadial.Y, endRadial.X, endRadial.Y);
        }
        else
        {
            GdiNative.Arc(GetDeviceContext().adnd(), record.aqtn.aqpq, record.aqtn.aqpr, record.aqtn.aqps, record.aqtn.aqpt, startRadial.X, startRadial.Y, endRadial.X, endRadial.Y);
        }
    }

    /// <summary>
    /// Acts only while adnn() is true, closing the current figure in both the managed path and the
    /// native path so the two stay matched.
    /// </summary>
    private void PlayCloseFigure(IntPtr recordPointer)
    {
        if (GetDeviceContext().adnn())
        {
            GetDeviceContext().adnj().CloseFigure();
            GdiNative.CloseFigure(GetDeviceContext().adnd());
        }
    }

    private void PlayFillPath(IntPtr recordPointer)
    {
        // The record is marshalled only for its side effect; it carries no data this method uses.
        __n4a44dc15364204a80fe80e90(recordPointer, typeof(PathRecord));
        // The managed path is filled only once path recording has ended. CloseAllFigures is needed
        // because any open figure would otherwise be filled as if implicitly closed, and FillMode
        // is taken from adnt() so alternate or winding fill matches the DC.
        if (GetDeviceContext().adnj() != null && !GetDeviceContext().adnn())
        {
            GetDeviceContext().adnj().CloseAllFigures();

            if (GetDeviceContext().adnh() != null)
            {
                GetDeviceContext().adnj().FillMode = GetDeviceContext().adnt();
                pfy().wuz(GetDeviceContext().adnh(), GetDeviceContext().adnj());
            }
        }

        // Native FillPath consumes the native path, so the managed path is cleared through
        // adnf(null) to match. A later fill without a new path does nothing on the managed side.
        GdiNative.FillPath(GetDeviceContext().adnd());
        GetDeviceContext().adnf((GraphicsPath)null);
    }

    /// <summary>
    /// Follows the same sequence as PlayFillPath but also strokes the path with adni() after the
    /// fill, so the outline lies on top. Both the native and managed paths are discarded
    /// afterwards.
    /// </summary>
    private void PlayStrokeAndFillPath(IntPtr recordPointer)
    {
        __n4a44dc15364204a80fe80e90(recordPointer, typeof(PathRecord));

        if (GetDeviceContext().adnj() != null && !GetDeviceContext().adnn())
        {
            GetDeviceContext().adnj().CloseAllFigures();
            GetDeviceContext().adnj().FillMode = GetDeviceContext().adnt();

            if (GetDeviceContext().adnh() != null)
            {
                pfy().wuz(GetDeviceContext().adnh(), GetDeviceContext().adnj());
            }

            if (GetDeviceContext().adni() != null)
            {
                pfy().wuz(GetDeviceContext().adni(), GetDeviceContext().adnj());
            }
        }

        GdiNative.StrokeAndFillPath(GetDeviceContext().adnd());
        GetDeviceContext().adnf((GraphicsPath)null);
    }
}
