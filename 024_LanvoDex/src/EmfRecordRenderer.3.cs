/*
 * Replays individual EMF records onto a GDI+ canvas and mirrors some of them (background mode,
 * world transform, arcs, figure closing, path fill and stroke) into the native GDI device context.
 * Most handlers read their fixed-layout record from the record pointer with ReadStructure, convert
 * logical coordinates to device coordinates, and then either append the geometry to the context's
 * open path or paint it with the current brush and pen. The device context holds state shared
 * across records: current position, pen, brush, fill mode, object table and the path being built.
 * Path records are bracketed: shape handlers add to the path only while IsInPath is true, and the
 * fill and stroke handlers paint the finished path once recording has ended, then clear it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using LanvoDex.ColorSpace;
using LanvoDex.Native;

internal partial class EmfRecordRenderer : DataSizes
{

    #region methods

    /// <summary>
    /// Extract select clip region method.
    /// </summary>
    /// <param name="data">record data.</param>
    /// <param name="dataPtr">record pointer.</param>
    private void ExtSelectClipRegion(byte[] data, IntPtr dataPtr)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfICCColor.b("", 11));
        }
        Type type = typeof(ExtSelectClipRgnRecord);
        // The rectangle list follows the fixed part of the record, so its byte offset is
        // Marshal.SizeOf of the record type, taken on the next line.
        ExtSelectClipRgnRecord emr = (ExtSelectClipRgnRecord)ReadStructure(dataPtr, type);
        int mSize = Marshal.SizeOf(type);
        // A record with no region data returns here and leaves the canvas clip unchanged.
        if (emr.RegionDataSize <= 0)
        {
            return;
        }
        int count = emr.RegionData.Header.Count;
        int offset = mSize;
        // Each rectangle is four Int32 values, so the byte length is the header's rectangle count
        // times four Int32 sizes, capped at the bytes left after the header. For example, with a
        // 4-byte Int32Size, three rectangles give 48 bytes, or fewer if the buffer is shorter.
        int length = Math.Min(count * DataSizes.Int32Size * 4, data.Length - offset);
        int rectSize = Marshal.SizeOf(typeof(BoundsReader));
        // The region is built from an empty start, and each rectangle is combined into it with the
        // record's mode.
        Region region = new Region(Rectangle.Empty);
        // The loop counts bytes in steps of one BoundsReader size, while ReadIntQuad moves offset
        // forward through the same data by reference.
        for (int i = 0; i < length; i += rectSize)
        {
            RectangleF rect = BoundsReader.ToRectangleF(ReadIntQuad(data, ref offset));
            switch ((COMBINE_RGN)emr.Mode)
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
                // RGN_COPY throws away the region built so far and restarts from an empty one for
                // each rectangle.
                case COMBINE_RGN.RGN_COPY:
                    region = new Region(Rectangle.Empty);
                    break;
                default:
                    break;
            }
        }
        COMBINE_RGN mode = (COMBINE_RGN)emr.Mode;
        // The GDI RGN_AND, RGN_OR, RGN_XOR and RGN_DIFF values 1 to 4 equal the GDI+ Intersect,
        // Union, Xor and Exclude values, so a plain cast maps them. RGN_COPY (5) has no GDI+
        // counterpart with that number and is mapped to Replace.
        CombineMode combineMode = mode == COMBINE_RGN.RGN_COPY ? CombineMode.Replace : (CombineMode)(int)mode;
        // The region is combined with the canvas's current clip and is disposed right after, so
        // nothing else may keep a reference to it.
        GetCanvas().SetClip(region, combineMode);
        region.Dispose();
    }

    /// <summary>
    /// set bk mode
    /// </summary>
    /// <param name="dataPtr">record pointer.</param>
    private void SetBackgroundMode(IntPtr dataPtr)
    {
        Type type = typeof(BkModeRecord);
        BkModeRecord emr = (BkModeRecord)ReadStructure(dataPtr, type);
        // The mode value goes unchanged to the native SetBkMode on the context's HDC, and the
        // return value is not checked.
        GdiNative.SetBkMode(GetDeviceContext().GetHdc(), emr.Mode);
    }

    /// <summary>
    /// Set text align mode.
    /// </summary>
    /// <param name="dataPtr">record pointer.</param>
    private void SetTextAlign(IntPtr dataPtr)
    {
        Type type = typeof(BkModeRecord);
        BkModeRecord emr = (BkModeRecord)ReadStructure(dataPtr, type);
        // The record's Mode integer is reinterpreted as text-alignment flags.
        TA_TEXT_ALIGN align = (TA_TEXT_ALIGN)emr.Mode;
        GetDeviceContext().SetTextAlign(align);
    }

    /// <summary>
    /// Set text color.
    /// </summary>
    /// <param name="dataPtr">record pointer.</param>
    private void SetTextColor(IntPtr dataPtr)
    {
        Type type = typeof(ColorRecord);
        ColorRecord emr = (ColorRecord)ReadStructure(dataPtr, type);
        // FromWin32 reads a COLORREF laid out as 0x00BBGGRR, so 0x0000FF gives red.
        Color clr = ColorTranslator.FromWin32(emr.Color);
        GetDeviceContext().SetTextColor(clr);
    }

    /// <summary>
    /// Set bk color.
    /// </summary>
    /// <param name="dataPtr">record pointer.</param>
    private void SetBkColor(IntPtr dataPtr)
    {
        Type type = typeof(ColorRecord);
        ColorRecord emr = (ColorRecord)ReadStructure(dataPtr, type);
        Color clr = ColorTranslator.FromWin32(emr.Color);
        GetDeviceContext().SetBackgroundColor(clr);
    }

    /// <summary>
    /// set world transform
    /// </summary>
    /// <param name="dataPtr">record pointer.</param>
    private void SetWorldTransform(IntPtr dataPtr)
    {
        Type type = typeof(SetWorldTransformRecord);
        SetWorldTransformRecord emr = (SetWorldTransformRecord)ReadStructure(dataPtr, type);
        // Native SetWorldTransform fails unless the HDC is in advanced graphics mode, so the mode
        // must be switched first. CheckResult then handles a false result.
        EnableAdvancedGraphicsMode();
        bool result = GdiNative.SetWorldTransform(GetDeviceContext().GetHdc(), ref emr.Transform);
        DataSizes.CheckResult(result);
    }

    /// <summary>
    /// create pen and put it into the object table.
    /// </summary>
    /// <param name="dataPtr">record pointer.</param>
    private void CreateAndSelectPen(IntPtr dataPtr)
    {
        Type type = typeof(ExtCreatePenRecord);
        ExtCreatePenRecord emr = (ExtCreatePenRecord)ReadStructure(dataPtr, type);
        int dwColor = emr.LogPen.Color;
        Color clr = ColorTranslator.FromWin32(dwColor);
        Pen pen = new Pen(clr);
        // The logical pen width sits in the X part of the record's width point. An empty point
        // falls back to a 1-unit pen.
        Point size = NativePoint.ToPoint(emr.LogPen.Width);
        if (!size.IsEmpty)
        {
            pen.Width = LogicalToDeviceWidth((float)size.X);
        }
        else
        {
            pen.Width = 1f;
        }
        // PS_NULL gives an invisible pen. PS_INSIDEFRAME keeps the default solid dash. Any other
        // style is cast directly, because PS_SOLID through PS_DASHDOTDOT (0 to 4) share their
        // numbers with DashStyle Solid through DashDotDot.
        PS_PEN_STYLE mark = (PS_PEN_STYLE)(int)emr.LogPen.Style;
        if (mark == PS_PEN_STYLE.PS_NULL)
        {
            pen.Color = Color.Transparent;
        }
        else if (mark != PS_PEN_STYLE.PS_INSIDEFRAME)
        {
            pen.DashStyle = (DashStyle)(int)emr.LogPen.Style;
        }
        // The pen is stored at the record's index in the object table; nothing in this method
        // makes it the current pen.
        int handle = emr.PenIndex;
        GetDeviceContext().GetObjectTable().SetObject(pen, handle);
    }

    /// <summary>
    /// draw angle arc.
    /// </summary>
    /// <param name="dataPtr">record pointer.</param>
    private void DrawAngleArc(IntPtr dataPtr)
    {
        Type type = typeof(AngleArcRecord);
        AngleArcRecord emr = (AngleArcRecord)ReadStructure(dataPtr, type);
        int radius = emr.Radius;
        // The arc's bounding square comes from the center and radius. For example, center (10,20)
        // and radius 5 give the rectangle (5,15,10,10).
        RectangleF rect = RectangleF.Empty;
        rect.X = (float)(emr.Center.X - radius);
        rect.Y = (float)(emr.Center.Y - radius);
        rect.Width = (float)(2 * radius);
        rect.Height = (float)(2 * radius);
        PointF startPoint = GetDeviceContext().GetCurrentPosition();
        // A native AngleArc with zero sweep moves the HDC's current position to the arc's start
        // point, so reading the position again yields the end of the connecting line from the old
        // position.
        bool result = GdiNative.AngleArc(GetDeviceContext().GetHdc(), emr.Center.X, emr.Center.Y, emr.Radius, emr.StartAngle, 0f);
        DataSizes.CheckResult(result);
        PointF endPoint = GetDeviceContext().GetCurrentPosition();
        // GDI measures angles counterclockwise and GDI+ measures them clockwise with y pointing
        // down, so both angles are negated.
        float startAngle = -emr.StartAngle;
        float sweepAngle = -emr.SweepAngle;
        rect = LogicalToDeviceRectangle(rect);
        startPoint = TransformPoint(startPoint);
        endPoint = TransformPoint(endPoint);
        if (GetDeviceContext().IsInPath())
        {
            GetDeviceContext().GetPath().AddLine(startPoint, endPoint);
            GetDeviceContext().GetPath().AddArc(rect, startAngle, sweepAngle);
        }
        else if (GetDeviceContext().GetPen() != null)
        {
            PointF[] points = new PointF[] { startPoint, endPoint };
            GetCanvas().DrawLines(GetDeviceContext().GetPen(), points);
            GetCanvas().DrawArc(GetDeviceContext().GetPen(), rect, startAngle, sweepAngle);
        }
        // The second native call, with the full sweep, leaves the HDC's current position at the
        // arc's end for later records.
        GdiNative.AngleArc(GetDeviceContext().GetHdc(), emr.Center.X, emr.Center.Y, radius, emr.StartAngle, emr.SweepAngle);
    }

    /// <summary>
    /// draw ellipse.
    /// </summary>
    /// <param name="dataPtr">record pointer.</param>
    private void DrawEllipse(IntPtr dataPtr)
    {
        Type type = typeof(EllipseRecord);
        EllipseRecord emr = (EllipseRecord)ReadStructure(dataPtr, type);
        RectangleF rect = LogicalToDeviceRectangle(BoundsReader.ToRectangleF(emr.Bounds));
        // While a path is being recorded, the ellipse only joins the path and nothing is painted.
        if (GetDeviceContext().IsInPath())
        {
            GetDeviceContext().GetPath().AddEllipse(rect);
            return;
        }
        // The fill is painted before the outline, so the pen draws on top of the brush.
        if (GetDeviceContext().GetBrush() != null)
        {
            GetCanvas().FillEllipse(GetDeviceContext().GetBrush(), rect);
        }
        if (GetDeviceContext().GetPen() != null)
        {
            GetCanvas().DrawEllipse(GetDeviceContext().GetPen(), rect);
        }
    }

    /// <summary>
    /// draw rectangle.
    /// </summary>
    /// <param name="dataPtr">record pointer.</param>
    private void DrawRectangle(IntPtr dataPtr)
    {
        Type type = typeof(EllipseRecord);
        EllipseRecord emr = (EllipseRecord)ReadStructure(dataPtr, type);
        RectangleF rect = LogicalToDeviceRectangle(BoundsReader.ToRectangleF(emr.Bounds));
        // FillRectangles and DrawRectangles take arrays, so the single rectangle is wrapped in
        // one. The bounds are read through the EllipseRecord layout.
        RectangleF[] rects = new RectangleF[] { rect };
        if (GetDeviceContext().IsInPath())
        {
            GetDeviceContext().GetPath().AddRectangle(rect);
            return;
        }
        if (GetDeviceContext().GetBrush() != null)
        {
            GetCanvas().FillRectangles(GetDeviceContext().GetBrush(), rects);
        }
        if (GetDeviceContext().GetPen() != null)
        {
            GetCanvas().DrawRectangles(GetDeviceContext().GetPen(), rects);
        }
    }

    /// <summary>
    /// draw round rectangle.
    /// </summary>
    /// <param name="dataPtr">record pointer.</param>
    private void DrawRoundRect(IntPtr dataPtr)
    {
        Type type = typeof(RoundRectRecord);
        RoundRectRecord emr = (RoundRectRecord)ReadStructure(dataPtr, type);
        // The straight edges are inset by half the corner ellipse size, while the corner arcs use
        // the full size. For example, a 100x50 box with a 20x10 corner gives edges inset 10
        // horizontally and 5 vertically, with arcs in 20x10 boxes.
        float cornerWidth = emr.Corner.Width / 2f;
        float cornerHeight = emr.Corner.Height / 2f;
        RectangleF rect = BoundsReader.ToRectangleF(emr.Bounds);
        GraphicsPath path = new GraphicsPath();
        cornerWidth = LogicalToDeviceWidth(cornerWidth);
        cornerHeight = LogicalToDeviceHeight(cornerHeight);
        rect = LogicalToDeviceRectangle(rect);
        // The outline runs clockwise on screen: up the left edge, the top-left arc from 180
        // degrees, the top edge, the top-right arc from -90, down the right edge, the bottom-right
        // arc from 0, the bottom edge, and then the bottom-left arc from 90.
        path.AddLine(rect.X, rect.Bottom - cornerHeight, rect.X, rect.Y + cornerHeight);
        RectangleF arcRect = RectangleF.Empty;
        arcRect.Location = rect.Location;
        arcRect.Width = LogicalToDeviceWidth((float)emr.Corner.Width);
        arcRect.Height = LogicalToDeviceHeight((float)emr.Corner.Height);
        path.AddArc(arcRect, 180f, 90f);
        path.AddLine(rect.X + cornerWidth, rect.Y, rect.Right - cornerWidth, rect.Y);
        arcRect.X = rect.Right - arcRect.Width;
        arcRect.Y = rect.Y;
        path.AddArc(arcRect, -90f, 90f);
        path.AddLine(rect.Right, rect.Y + cornerHeight, rect.Right, rect.Bottom - cornerHeight);
        arcRect.X = rect.Right - arcRect.Width;
        arcRect.Y = rect.Bottom - arcRect.Height;
        path.AddArc(arcRect, 0f, 90f);
        path.AddLine(rect.Right - cornerWidth, rect.Bottom, rect.X + cornerWidth, rect.Bottom);
        arcRect.X = rect.X;
        arcRect.Y = rect.Bottom - arcRect.Height;
        path.AddArc(arcRect, 90f, 90f);
        if (GetDeviceContext().IsInPath())
        {
            // AddPath copies the figures into the recorded path, with connect set to false so they
            // stay a separate figure. The local path can therefore be disposed at the end.
            GetDeviceContext().GetPath().AddPath(path, false);
        }
        else
        {
            if (GetDeviceContext().GetBrush() != null)
            {
                GetCanvas().FillPath(GetDeviceContext().GetBrush(), path);
            }
            if (GetDeviceContext().GetPen() != null)
            {
                GetCanvas().DrawPath(GetDeviceContext().GetPen(), path);
            }
        }
        path.Dispose();
    }

    /// <summary>
    /// draw closed arc path (chord).
    /// </summary>
    /// <param name="dataPtr">record pointer.</param>
    private void DrawArcPath(IntPtr dataPtr)
    {
        Type type = typeof(PieRecord);
        PieRecord emr = (PieRecord)ReadStructure(dataPtr, type);
        RectangleF rect = LogicalToDeviceRectangle(BoundsReader.ToRectangleF(emr.Box));
        // The center comes from the device-space box, and the start and end radial points are
        // transformed into the same space before their angles are measured.
        float centerX = (float)(rect.Left + rect.Right) / 2f;
        float centerY = (float)(rect.Top + rect.Bottom) / 2f;
        PointF start = TransformPoint(NativePoint.ToPointF(emr.Start));
        PointF end = TransformPoint(NativePoint.ToPointF(emr.End));
        float startAngle = ComputeAngle(centerX, centerY, start.X, start.Y);
        float sweepAngle = ComputeAngle(centerX, centerY, end.X, end.Y);
        // The sweep is forced negative so the arc runs the same way as GDI's default
        // counterclockwise direction. For example, start 30 and end 90 give 60, which becomes
        // -300. Start 90 and end 30 give -60, which is kept. Equal angles give -360, a full
        // ellipse.
        sweepAngle -= startAngle;
        sweepAngle = sweepAngle < 0f ? sweepAngle : sweepAngle - 360f;
        GraphicsPath path = new GraphicsPath();
        path.AddArc(rect, startAngle, sweepAngle);
        // CloseFigure joins the arc's ends with a straight line, which makes the chord.
        path.CloseFigure();
        if (GetDeviceContext().IsInPath())
        {
            GetDeviceContext().GetPath().AddPath(path, false);
        }
        else
        {
            if (GetDeviceContext().GetBrush() != null)
            {
                GetCanvas().FillPath(GetDeviceContext().GetBrush(), path);
            }
            if (GetDeviceContext().GetPen() != null)
            {
                GetCanvas().DrawPath(GetDeviceContext().GetPen(), path);
            }
        }
        path.Dispose();
    }

    /// <summary>
    /// draw pie.
    /// </summary>
    /// <param name="dataPtr">record pointer.</param>
    private void DrawPie(IntPtr dataPtr)
    {
        Type type = typeof(PieRecord);
        PieRecord emr = (PieRecord)ReadStructure(dataPtr, type);
        // The box is truncated to integer device coordinates, and the center and the pie calls all
        // use the truncated rectangle.
        Rectangle rect = Rectangle.Truncate(LogicalToDeviceRectangle(BoundsReader.ToRectangleF(emr.Box)));
        float centerX = (rect.Left + rect.Right) / 2f;
        float centerY = (rect.Top + rect.Bottom) / 2f;
        PointF start = TransformPoint(NativePoint.ToPointF(emr.Start));
        PointF end = TransformPoint(NativePoint.ToPointF(emr.End));
        float startAngle = ComputeAngle(centerX, centerY, start.X, start.Y);
        float sweepAngle = ComputeAngle(centerX, centerY, end.X, end.Y);
        sweepAngle -= startAngle;
        sweepAngle = sweepAngle < 0f ? sweepAngle : sweepAngle - 360f;
        if (GetDeviceContext().IsInPath())
        {
            GetDeviceContext().GetPath().AddPie(rect, startAngle, sweepAngle);
            return;
        }
        if (GetDeviceContext().GetBrush() != null)
        {
            GetCanvas().FillPie(GetDeviceContext().GetBrush(), (float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height, startAngle, sweepAngle);
        }
        if (GetDeviceContext().GetPen() != null)
        {
            GetCanvas().DrawPie(GetDeviceContext().GetPen(), (RectangleF)rect, startAngle, sweepAngle);
        }
    }

    /// <summary>
    /// draw arc or arc to.
    /// </summary>
    /// <param name="dataPtr">record pointer.</param>
    /// <param name="isArcTo">whether the arc starts with a line from the current position.</param>
    private void DrawArcSegment(IntPtr dataPtr, bool isArcTo)
    {
        Type type = typeof(PieRecord);
        PieRecord emr = (PieRecord)ReadStructure(dataPtr, type);
        RectangleF rect = LogicalToDeviceRectangle(BoundsReader.ToRectangleF(emr.Box));
        float centerX = (float)(rect.Left + rect.Right) / 2f;
        float centerY = (float)(rect.Top + rect.Bottom) / 2f;
        PointF start = TransformPoint(NativePoint.ToPointF(emr.Start));
        PointF end = TransformPoint(NativePoint.ToPointF(emr.End));
        float startAngle = ComputeAngle(centerX, centerY, start.X, start.Y);
        float sweepAngle = ComputeAngle(centerX, centerY, end.X, end.Y);
        sweepAngle -= startAngle;
        sweepAngle = sweepAngle < 0f ? sweepAngle : sweepAngle - 360f;
        PointF lineStart = PointF.Empty;
        PointF lineEnd = PointF.Empty;
        if (isArcTo)
        {
            // For ArcTo, a line runs from the current position to the point that ArcToEndPoint
            // derives from the logical box and start point. That point is then transformed like
            // the arc.
            lineStart = TransformPoint(GetDeviceContext().GetCurrentPosition());
            lineEnd = ArcToEndPoint(BoundsReader.ToRectangle(emr.Box), NativePoint.ToPoint(emr.Start));
            lineEnd = TransformPoint(lineEnd);
        }
        if (GetDeviceContext().IsInPath())
        {
            if (isArcTo)
            {
                GetDeviceContext().GetPath().AddLine(lineStart, lineEnd);
            }
            GetDeviceContext().GetPath().AddArc(rect, startAngle, sweepAngle);
        }
        else if (GetDeviceContext().GetPen() != null)
        {
            if (isArcTo)
            {
                PointF[] points = new PointF[] { lineStart, lineEnd };
                GetCanvas().DrawLines(GetDeviceContext().GetPen(), points);
            }
            GetCanvas().DrawArc(GetDeviceContext().GetPen(), rect, startAngle, sweepAngle);
        }
        Point startPoint = NativePoint.ToPoint(emr.Start);
        Point endPoint = NativePoint.ToPoint(emr.End);
        // The native calls receive the raw logical coordinates. Native ArcTo also moves the HDC's
        // current position to the arc's end, which Arc does not.
        if (isArcTo)
        {
            GdiNative.ArcTo(GetDeviceContext().GetHdc(), emr.Box.Left, emr.Box.Top, emr.Box.Right, emr.Box.Bottom,
                startPoint.X, startPoint.Y, endPoint.X, endPoint.Y);
            return;
        }
        GdiNative.Arc(GetDeviceContext().GetHdc(), emr.Box.Left, emr.Box.Top, emr.Box.Right, emr.Box.Bottom,
            startPoint.X, startPoint.Y, endPoint.X, endPoint.Y);
    }

    /// <summary>
    /// close figure.
    /// </summary>
    /// <param name="dataPtr">record pointer.</param>
    private void CloseFigure2(IntPtr dataPtr)
    {
        // Outside path recording this record does nothing; inside it, the figure is closed in both
        // the managed path and the native path.
        if (GetDeviceContext().IsInPath())
        {
            GetDeviceContext().GetPath().CloseFigure();
            GdiNative.CloseFigure(GetDeviceContext().GetHdc());
        }
    }

    /// <summary>
    /// fill path.
    /// </summary>
    /// <param name="dataPtr">record pointer.</param>
    private void FillPath(IntPtr dataPtr)
    {
        Type type = typeof(PathRecord);
        // The record is read but its fields are not used.
        ReadStructure(dataPtr, type);
        // Painting happens only once recording has ended. Every open figure is closed first, so
        // filling treats each figure as a closed shape.
        if (GetDeviceContext().GetPath() != null && !GetDeviceContext().IsInPath())
        {
            GetDeviceContext().GetPath().CloseAllFigures();
            if (GetDeviceContext().GetBrush() != null)
            {
                GetDeviceContext().GetPath().FillMode = GetDeviceContext().GetFillMode();
                GetCanvas().FillPath(GetDeviceContext().GetBrush(), GetDeviceContext().GetPath());
            }
        }
        // The native fill and clearing the path run in every case, so a path can be filled only
        // once; a later fill or stroke record finds no path.
        GdiNative.FillPath(GetDeviceContext().GetHdc());
        GetDeviceContext().SetPath((GraphicsPath)null);
    }

    /// <summary>
    /// stroke and fill path.
    /// </summary>
    /// <param name="dataPtr">record pointer.</param>
    private void StrokeAndFillPath(IntPtr dataPtr)
    {
        Type type = typeof(PathRecord);
        ReadStructure(dataPtr, type);
        if (GetDeviceContext().GetPath() != null && !GetDeviceContext().IsInPath())
        {
            // The fill mode is applied to the path before the brush check, and the fill is painted
            // before the outline so the pen draws on top.
            GetDeviceContext().GetPath().CloseAllFigures();
            GetDeviceContext().GetPath().FillMode = GetDeviceContext().GetFillMode();
            if (GetDeviceContext().GetBrush() != null)
            {
                GetCanvas().FillPath(GetDeviceContext().GetBrush(), GetDeviceContext().GetPath());
            }
            if (GetDeviceContext().GetPen() != null)
            {
                GetCanvas().DrawPath(GetDeviceContext().GetPen(), GetDeviceContext().GetPath());
            }
        }
        GdiNative.StrokeAndFillPath(GetDeviceContext().GetHdc());
        GetDeviceContext().SetPath((GraphicsPath)null);
    }

    /// <summary>
    /// stroke path.
    /// </summary>
    /// <param name="dataPtr">record pointer.</param>
    private void StrokePath(IntPtr dataPtr)
    {
        Type type = typeof(PathRecord);
        PathRecord emr = (PathRecord)ReadStructure(dataPtr, type);
        // Stroking also needs a pen and a record whose bounds bottom is not negative. Figures are
        // not closed here, so open figures stay open lines.
        if (GetDeviceContext().GetPath() != null && !GetDeviceContext().IsInPath()
            && GetDeviceContext().GetPen() != null && emr.Bounds.Bottom >= 0)
        {
            GetDeviceContext().GetPath().FillMode = GetDeviceContext().GetFillMode();
            GetCanvas().DrawPath(GetDeviceContext().GetPen(), GetDeviceContext().GetPath());
        }
        // As with the fill handlers, the native path is stroked and the managed path is cleared
        // even when nothing was drawn.
        GdiNative.StrokePath(GetDeviceContext().GetHdc());
        GetDeviceContext().SetPath((GraphicsPath)null);
    }

    #endregion
}
