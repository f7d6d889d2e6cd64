/*
 * Replays individual enhanced-metafile records onto a managed canvas while keeping a native GDI
 * device context in step. Each Play method reads its record struct from the record pointer with
 * ReadStructure, converts logical coordinates to device space, and then does one of three things.
 * It updates DeviceContext state, adds a shape to the current path while a path is open, or paints
 * with the current brush and pen through Canvas(). Most drawing and path methods also call the
 * matching GdiNative function on DeviceContext().Handle() so that native state such as the current
 * position and the native path follows the records. Path-ending records paint the accumulated
 * managed path and then clear it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.Native;

internal partial class MetafilePlayer : ByteSizes
{
    private void PlayExtSelectClipRgn(byte[] data, nint record)
    {
        // The null check on data runs before the record is read, so a missing buffer fails before
        // any clip state changes.
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 14));
        }
        Type recordType = typeof(ExtSelectClipRgnRecord);
        ExtSelectClipRgnRecord clipRecord = (ExtSelectClipRgnRecord)ReadStructure(record, recordType);
        // The rectangles follow the fixed-size record struct, so reading starts at its marshalled
        // size within data.
        int offset = Marshal.SizeOf(recordType);
        // An empty region payload leaves the current clip untouched.
        if (clipRecord.RegionDataSize <= 0)
        {
            return;
        }
        int count = clipRecord.RegionData.Header.Count;
        // The byte range covers count rectangles of four Int32 values each, capped by the bytes
        // left after offset. For example, count 3 asks for 12 Int32 sizes, but a shorter buffer
        // ends the loop early.
        int length = Math.Min(count * ByteSizes.Int32Size * 4, data.Length - offset);
        int rectSize = Marshal.SizeOf(typeof(MetafileBounds));
        Region region = new Region(Rectangle.Empty);
        // ReadBounds advances offset by reference, so each pass reads the next rectangle while
        // position tracks how many bytes the loop has consumed.
        for (int position = 0; position < length; position += rectSize)
        {
            RectangleF rect = MetafileBounds.ToRectangleF(ReadBounds(data, ref offset));
            COMBINE_RGN rectMode = (COMBINE_RGN)clipRecord.Mode;
            switch (rectMode)
            {
                case COMBINE_RGN.RGN_AND:
                    region.Intersect(rect);
                    break;
                case COMBINE_RGN.RGN_OR:
                    region.Union(rect);
                    break;
                case COMBINE_RGN.RGN_XOR:
                    region.Xor(rect);
                    break;
                case COMBINE_RGN.RGN_DIFF:
                    region.Exclude(rect);
                    break;
                case COMBINE_RGN.RGN_COPY:
                    region = new Region(Rectangle.Empty);
                    break;
            }
        }
        // RGN_AND, RGN_OR, RGN_XOR and RGN_DIFF have the values 1 to 4, which line up with
        // CombineMode Intersect, Union, Xor and Exclude, so a plain cast maps them. RGN_COPY is 5,
        // which would map to Complement, so it is mapped to Replace explicitly.
        COMBINE_RGN mode = (COMBINE_RGN)clipRecord.Mode;
        CombineMode combineMode = mode == COMBINE_RGN.RGN_COPY ? CombineMode.Replace : (CombineMode)(int)mode;
        Canvas().Paint(region, combineMode);
        // The region is disposed as soon as Paint returns, so Paint must not keep a reference to
        // it.
        region.Dispose();
    }

    private void PlaySetBkMode(nint record)
    {
        Type recordType = typeof(IntValueRecord);
        IntValueRecord valueRecord = (IntValueRecord)ReadStructure(record, recordType);
        // Background mode is passed straight to the native DC and is not stored on the managed
        // DeviceContext.
        GdiNative.SetBkMode(DeviceContext().Handle(), valueRecord.Value);
    }

    private void PlaySetTextAlign(nint record)
    {
        Type recordType = typeof(IntValueRecord);
        IntValueRecord valueRecord = (IntValueRecord)ReadStructure(record, recordType);
        TA_TEXT_ALIGN align = (TA_TEXT_ALIGN)valueRecord.Value;
        DeviceContext().Set(align);
    }

    private void PlaySetTextColor(nint record)
    {
        Type recordType = typeof(ColorRecord);
        ColorRecord colorRecord = (ColorRecord)ReadStructure(record, recordType);
        // A Win32 COLORREF stores red in the low byte, so 0x0000FF becomes pure red after
        // conversion.
        Color color = ColorTranslator.FromWin32(colorRecord.ColorRef);
        DeviceContext().SetTextColor(color);
    }

    private void PlaySetBkColor(nint record)
    {
        Type recordType = typeof(ColorRecord);
        ColorRecord colorRecord = (ColorRecord)ReadStructure(record, recordType);
        Color color = ColorTranslator.FromWin32(colorRecord.ColorRef);
        DeviceContext().Set(color);
    }

    private void PlaySetWorldTransform(nint record)
    {
        Type recordType = typeof(XFormRecord);
        XFormRecord transformRecord = (XFormRecord)ReadStructure(record, recordType);
        // GDI rejects SetWorldTransform unless the DC is in advanced graphics mode, so that mode
        // is set first.
        EnsureAdvancedGraphicsMode();
        bool succeeded = GdiNative.SetWorldTransform(DeviceContext().Handle(), ref transformRecord.Transform);
        ByteSizes.CheckSuccess(succeeded);
    }

    private void PlayCreatePen(nint record)
    {
        Type recordType = typeof(CreatePenRecord);
        CreatePenRecord penRecord = (CreatePenRecord)ReadStructure(record, recordType);
        int colorRef = penRecord.LogPen.Color;
        Color color = ColorTranslator.FromWin32(colorRef);
        Pen pen = new Pen(color);
        Point width = NativePoint.ToPoint(penRecord.LogPen.Width);
        // Point.IsEmpty is true only when both X and Y are zero, so a zero-width logical pen falls
        // back to a one-pixel device pen.
        if (!width.IsEmpty)
        {
            pen.Width = LogicalToDeviceWidth((float)width.X);
        }
        else
        {
            pen.Width = 1f;
        }
        // A null pen is kept as a transparent pen, so it can still occupy its object slot and be
        // selected later. Inside-frame pens keep the default solid dash.
        PS_PEN_STYLE penStyle = (PS_PEN_STYLE)(int)penRecord.LogPen.Style;
        if (penStyle == PS_PEN_STYLE.PS_NULL)
        {
            pen.Color = Color.Transparent;
        }
        else if (penStyle != PS_PEN_STYLE.PS_INSIDEFRAME)
        {
            // The cast relies on the numeric values of the remaining pen styles lining up with
            // DashStyle's, for example dash 1 to Dash 1 and dot 2 to Dot 2.
            DashStyle dashStyle = (DashStyle)(int)penRecord.LogPen.Style;
            pen.DashStyle = dashStyle;
        }
        int index = penRecord.ObjectIndex;
        // The pen is stored at the index named in the record, so a later select-object record can
        // look it up by that number.
        DeviceContext().ObjectTable().Put(pen, index);
    }

    private void PlayAngleArc(nint record)
    {
        Type recordType = typeof(AngleArcRecord);
        AngleArcRecord arcRecord = (AngleArcRecord)ReadStructure(record, recordType);
        int radius = arcRecord.Radius;
        // rc is the bounding square of the circle in logical units. A centre of (50,50) with
        // radius 10 gives X=40, Y=40 and a size of 20 by 20.
        RectangleF rc = RectangleF.Empty;
        rc.X = arcRecord.Center.X - radius;
        rc.Y = arcRecord.Center.Y - radius;
        rc.Width = 2 * radius;
        rc.Height = 2 * radius;
        // pt captures the current position before the arc, which is where the leading line starts.
        PointF pt = DeviceContext().CurrentPosition();
        // A zero sweep draws no arc, but the native call still moves the DC's current position to
        // the arc's start point, which the next line reads as the end of the leading line.
        bool succeeded = GdiNative.AngleArc(DeviceContext().Handle(), arcRecord.Center.X, arcRecord.Center.Y, arcRecord.Radius, arcRecord.StartAngle, 0f);
        ByteSizes.CheckSuccess(succeeded);
        PointF pointF = DeviceContext().CurrentPosition();
        // The angles are negated because GDI measures them counter-clockwise while GDI+ measures
        // them clockwise in y-down device space.
        float startAngle = 0f - arcRecord.StartAngle;
        float sweepAngle = 0f - arcRecord.SweepAngle;
        rc = LogicalToDeviceRect(rc);
        pt = LogicalToDevicePoint(pt);
        pointF = LogicalToDevicePoint(pointF);
        if (DeviceContext().IsInPath())
        {
            DeviceContext().CurrentPath().AddLine(pt, pointF);
            DeviceContext().CurrentPath().AddArc(rc, startAngle, sweepAngle);
        }
        else if (DeviceContext().CurrentPen() != null)
        {
            PointF[] pts = new PointF[2] { pt, pointF };
            Canvas().Paint(DeviceContext().CurrentPen(), pts);
            Canvas().PaintArc(DeviceContext().CurrentPen(), rc, startAngle, sweepAngle);
        }
        // The full native AngleArc leaves the DC's current position at the arc's end, ready for
        // the next record.
        GdiNative.AngleArc(DeviceContext().Handle(), arcRecord.Center.X, arcRecord.Center.Y, radius, arcRecord.StartAngle, arcRecord.SweepAngle);
    }

    private void PlayEllipse(nint record)
    {
        Type recordType = typeof(ItemRecord);
        ItemRecord itemRecord = (ItemRecord)ReadStructure(record, recordType);
        RectangleF rc = LogicalToDeviceRect(MetafileBounds.ToRectangleF(itemRecord.Bounds));
        // While a path is open the shape is only added to the path and nothing is painted.
        if (DeviceContext().IsInPath())
        {
            DeviceContext().CurrentPath().AddEllipse(rc);
            return;
        }
        // The fill is painted before the outline so that the pen draws on top of the brush.
        if (DeviceContext().CurrentBrush() != null)
        {
            Canvas().Paint(DeviceContext().CurrentBrush(), rc);
        }
        if (DeviceContext().CurrentPen() != null)
        {
            Canvas().Paint(DeviceContext().CurrentPen(), rc);
        }
    }

    private void PlayRectangle(nint record)
    {
        Type recordType = typeof(ItemRecord);
        ItemRecord itemRecord = (ItemRecord)ReadStructure(record, recordType);
        RectangleF rc = LogicalToDeviceRect(MetafileBounds.ToRectangleF(itemRecord.Bounds));
        RectangleF[] rc2 = new RectangleF[1] { rc };
        if (DeviceContext().IsInPath())
        {
            DeviceContext().CurrentPath().AddRectangle(rc);
            return;
        }
        if (DeviceContext().CurrentBrush() != null)
        {
            Canvas().Paint(DeviceContext().CurrentBrush(), rc2);
        }
        if (DeviceContext().CurrentPen() != null)
        {
            Canvas().Paint(DeviceContext().CurrentPen(), rc2);
        }
    }

    private void PlayRoundRect(nint record)
    {
        Type recordType = typeof(RoundRectRecord);
        RoundRectRecord roundRecord = (RoundRectRecord)ReadStructure(record, recordType);
        // The corner size gives the diameters of the rounding ellipse. Half of each is used to
        // shorten the straight edges so that they meet the arcs.
        float halfWidth = roundRecord.Corner.Width / 2f;
        float halfHeight = roundRecord.Corner.Height / 2f;
        RectangleF rc = MetafileBounds.ToRectangleF(roundRecord.Bounds);
        GraphicsPath graphicsPath = new GraphicsPath();
        halfWidth = LogicalToDeviceWidth(halfWidth);
        halfHeight = LogicalToDeviceHeight(halfHeight);
        rc = LogicalToDeviceRect(rc);
        float x = rc.X;
        float bottom = rc.Bottom - halfHeight;
        float x2 = x;
        float y = rc.Y + halfHeight;
        // The outline is traced clockwise, starting up the left edge, then the top-left arc from
        // 180°, the top edge, the top-right arc from -90°, the right edge, the bottom-right arc
        // from 0°, the bottom edge and the bottom-left arc from 90°. For a 100 by 50 box at the
        // origin with 20 by 10 corners, the left edge runs from (0,45) to (0,5).
        graphicsPath.AddLine(x, bottom, x2, y);
        float startAngle = 180f;
        float sweepAngle = 90f;
        RectangleF corner = RectangleF.Empty;
        corner.Location = rc.Location;
        corner.Width = LogicalToDeviceWidth((float)roundRecord.Corner.Width);
        corner.Height = LogicalToDeviceHeight((float)roundRecord.Corner.Height);
        graphicsPath.AddArc(corner, startAngle, sweepAngle);
        x = rc.X + halfWidth;
        bottom = rc.Y;
        x2 = rc.Right - halfWidth;
        y = bottom;
        graphicsPath.AddLine(x, bottom, x2, y);
        startAngle = -90f;
        sweepAngle = 90f;
        corner.X = rc.Right - corner.Width;
        corner.Y = rc.Y;
        graphicsPath.AddArc(corner, startAngle, sweepAngle);
        x = rc.Right;
        bottom = rc.Y + halfHeight;
        x2 = x;
        y = rc.Bottom - halfHeight;
        graphicsPath.AddLine(x, bottom, x2, y);
        startAngle = 0f;
        sweepAngle = 90f;
        corner.X = rc.Right - corner.Width;
        corner.Y = rc.Bottom - corner.Height;
        graphicsPath.AddArc(corner, startAngle, sweepAngle);
        x = rc.Right - halfWidth;
        bottom = rc.Bottom;
        x2 = rc.X + halfWidth;
        y = bottom;
        graphicsPath.AddLine(x, bottom, x2, y);
        startAngle = 90f;
        sweepAngle = 90f;
        corner.X = rc.X;
        corner.Y = rc.Bottom - corner.Height;
        graphicsPath.AddArc(corner, startAngle, sweepAngle);
        if (DeviceContext().IsInPath())
        {
            // The rounded rectangle is appended as its own figure, without a joining line from the
            // path's last point.
            DeviceContext().CurrentPath().AddPath(graphicsPath, connect: false);
        }
        else
        {
            if (DeviceContext().CurrentBrush() != null)
            {
                Canvas().Paint(DeviceContext().CurrentBrush(), graphicsPath);
            }
            if (DeviceContext().CurrentPen() != null)
            {
                Canvas().Paint(DeviceContext().CurrentPen(), graphicsPath);
            }
        }
        graphicsPath.Dispose();
    }

    private void PlayChord(nint record)
    {
        Type recordType = typeof(ArcRecord);
        ArcRecord arcRecord = (ArcRecord)ReadStructure(record, recordType);
        RectangleF rectangleF = LogicalToDeviceRect(MetafileBounds.ToRectangleF(arcRecord.Box));
        // The centre of the bounding box is the reference point for both radial angles.
        float x = (rectangleF.Left + rectangleF.Right) / 2f;
        float y = (rectangleF.Top + rectangleF.Bottom) / 2f;
        PointF pt = LogicalToDevicePoint(NativePoint.ToPointF(arcRecord.Start));
        PointF pt2 = LogicalToDevicePoint(NativePoint.ToPointF(arcRecord.End));
        float startAngle = ComputeArcAngle(x, y, pt.X, pt.Y);
        float sweepAngle = ComputeArcAngle(x, y, pt2.X, pt2.Y);
        // The sweep is the difference between the end and start angles, forced negative so that
        // the arc runs counter-clockwise on screen as GDI draws it. If start is 30 and end is 90,
        // the difference of 60 becomes -300, and equal angles give a full -360 ellipse.
        sweepAngle -= startAngle;
        if (sweepAngle >= 0f)
        {
            sweepAngle -= 360f;
        }
        GraphicsPath p = new GraphicsPath();
        p.AddArc(rectangleF, startAngle, sweepAngle);
        // Closing the figure joins the arc's ends with the straight chord.
        p.CloseFigure();
        if (DeviceContext().IsInPath())
        {
            DeviceContext().CurrentPath().AddPath(p, connect: false);
        }
        else
        {
            if (DeviceContext().CurrentBrush() != null)
            {
                Canvas().Paint(DeviceContext().CurrentBrush(), p);
            }
            if (DeviceContext().CurrentPen() != null)
            {
                Canvas().Paint(DeviceContext().CurrentPen(), p);
            }
        }
        p.Dispose();
    }

    private void PlayPie(nint record)
    {
        Type recordType = typeof(ArcRecord);
        ArcRecord arcRecord = (ArcRecord)ReadStructure(record, recordType);
        // The box is truncated to whole device pixels, and the centre below is taken from the
        // truncated box.
        Rectangle begin = Rectangle.Truncate(LogicalToDeviceRect(MetafileBounds.ToRectangleF(arcRecord.Box)));
        float x = (begin.Left + begin.Right) / 2f;
        float y = (begin.Top + begin.Bottom) / 2f;
        PointF pointF = LogicalToDevicePoint(NativePoint.ToPointF(arcRecord.Start));
        PointF pointF2 = LogicalToDevicePoint(NativePoint.ToPointF(arcRecord.End));
        float startAngle = ComputeArcAngle(x, y, pointF.X, pointF.Y);
        float sweepAngle = ComputeArcAngle(x, y, pointF2.X, pointF2.Y);
        sweepAngle -= startAngle;
        if (sweepAngle >= 0f)
        {
            sweepAngle -= 360f;
        }
        if (DeviceContext().IsInPath())
        {
            DeviceContext().CurrentPath().AddPie(begin, startAngle, sweepAngle);
            return;
        }
        if (DeviceContext().CurrentBrush() != null)
        {
            Canvas().Paint(DeviceContext().CurrentBrush(), (float)begin.X, (float)begin.Y, (float)begin.Width, (float)begin.Height, startAngle, sweepAngle);
        }
        if (DeviceContext().CurrentPen() != null)
        {
            Canvas().Paint(DeviceContext().CurrentPen(), (RectangleF)begin, startAngle, sweepAngle);
        }
    }

    private void PlayArc(nint record, bool arcTo)
    {
        Type recordType = typeof(ArcRecord);
        ArcRecord arcRecord = (ArcRecord)ReadStructure(record, recordType);
        RectangleF rc = LogicalToDeviceRect(MetafileBounds.ToRectangleF(arcRecord.Box));
        float x = (rc.Left + rc.Right) / 2f;
        float y = (rc.Top + rc.Bottom) / 2f;
        PointF pt = LogicalToDevicePoint(NativePoint.ToPointF(arcRecord.Start));
        PointF pt2 = LogicalToDevicePoint(NativePoint.ToPointF(arcRecord.End));
        float startAngle = ComputeArcAngle(x, y, pt.X, pt.Y);
        float sweepAngle = ComputeArcAngle(x, y, pt2.X, pt2.Y);
        sweepAngle -= startAngle;
        if (sweepAngle >= 0f)
        {
            sweepAngle -= 360f;
        }
        PointF start = PointF.Empty;
        PointF end = PointF.Empty;
        if (arcTo)
        {
            start = LogicalToDevicePoint(DeviceContext().CurrentPosition());
            end = ArcEndPoint(MetafileBounds.ToRectangle(arcRecord.Box), NativePoint.ToPoint(arcRecord.Start));
            end = LogicalToDevicePoint(end);
        }
        if (DeviceContext().IsInPath())
        {
            if (arcTo)
            {
                DeviceContext().CurrentPath().AddLine(start, end);
            }
            DeviceContext().CurrentPath().AddArc(rc, startAngle, sweepAngle);
        }
        else if (DeviceContext().CurrentPen() != null)
        {
            if (arcTo)
            {
                PointF[] pts = new PointF[2] { start, end };
                Canvas().Paint(DeviceContext().CurrentPen(), pts);
            }
            Canvas().PaintArc(DeviceContext().CurrentPen(), rc, startAngle, sweepAngle);
        }
        // The native calls use the record's logical coordinates, not the converted device ones,
        // because they draw on the native DC.
        Point radialStart = NativePoint.ToPoint(arcRecord.Start);
        Point radialEnd = NativePoint.ToPoint(arcRecord.End);
        // Native ArcTo also moves the DC's current position to the arc's end, while plain Arc
        // leaves it unchanged.
        if (arcTo)
        {
            GdiNative.ArcTo(DeviceContext().Handle(), arcRecord.Box.Left, arcRecord.Box.Top, arcRecord.Box.Right, arcRecord.Box.Bottom, radialStart.X, radialStart.Y, radialEnd.X, radialEnd.Y);
            return;
        }
        GdiNative.Arc(DeviceContext().Handle(), arcRecord.Box.Left, arcRecord.Box.Top, arcRecord.Box.Right, arcRecord.Box.Bottom, radialStart.X, radialStart.Y, radialEnd.X, radialEnd.Y);
    }

    private void PlayCloseFigure(nint record)
    {
        // Outside an open path the record is ignored. Inside one, the managed and native paths are
        // both closed so they stay in step.
        if (DeviceContext().IsInPath())
        {
            DeviceContext().CurrentPath().CloseFigure();
            GdiNative.CloseFigure(DeviceContext().Handle());
        }
    }

    private void PlayFillPath(nint record)
    {
        // The record is read only for its structure. None of its fields are used here.
        ReadStructure(record, typeof(PathRecord));
        // The managed path is painted only after the path bracket has ended. CloseAllFigures makes
        // open subpaths fill as closed shapes.
        if (DeviceContext().CurrentPath() != null && !DeviceContext().IsInPath())
        {
            DeviceContext().CurrentPath().CloseAllFigures();
            if (DeviceContext().CurrentBrush() != null)
            {
                DeviceContext().CurrentPath().FillMode = DeviceContext().PolyFillMode();
                Canvas().Paint(DeviceContext().CurrentBrush(), DeviceContext().CurrentPath());
            }
        }
        // The native fill runs even when nothing was painted, and the managed path is then cleared
        // so that a later fill or stroke finds no path.
        GdiNative.FillPath(DeviceContext().Handle());
        DeviceContext().Set((GraphicsPath)null);
    }

    private void PlayStrokeAndFillPath(nint record)
    {
        ReadStructure(record, typeof(PathRecord));
        if (DeviceContext().CurrentPath() != null && !DeviceContext().IsInPath())
        {
            DeviceContext().CurrentPath().CloseAllFigures();
            // The fill mode is applied before either paint, so both the brush and the pen use the
            // DC's polygon fill mode.
            DeviceContext().CurrentPath().FillMode = DeviceContext().PolyFillMode();
            if (DeviceContext().CurrentBrush() != null)
            {
                Canvas().Paint(DeviceContext().CurrentBrush(), DeviceContext().CurrentPath());
            }
            if (DeviceContext().CurrentPen() != null)
            {
                Canvas().Paint(DeviceContext().CurrentPen(), DeviceContext().CurrentPath());
            }
        }
        GdiNative.StrokeAndFillPath(DeviceContext().Handle());
        DeviceContext().Set((GraphicsPath)null);
    }

    private void PlayStrokePath(nint record)
    {
        Type recordType = typeof(PathRecord);
        PathRecord pathRecord = (PathRecord)ReadStructure(record, recordType);
        // The stroke requires a finished path, a current pen and a record bounds bottom of at
        // least zero. Unlike the fill methods, figures are not closed, so open subpaths stay open
        // in the outline.
        if (DeviceContext().CurrentPath() != null && !DeviceContext().IsInPath() && DeviceContext().CurrentPen() != null && pathRecord.Bounds.Bottom >= 0)
        {
            DeviceContext().CurrentPath().FillMode = DeviceContext().PolyFillMode();
            Canvas().Paint(DeviceContext().CurrentPen(), DeviceContext().CurrentPath());
        }
        GdiNative.StrokePath(DeviceContext().Handle());
        // Clearing the managed path after the native StrokePath mirrors GDI, which discards its
        // path once the path has been stroked.
        DeviceContext().Set((GraphicsPath)null);
    }
}
