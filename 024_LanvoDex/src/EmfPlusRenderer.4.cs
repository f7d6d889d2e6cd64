/*
 * Translates EMF drawing records into GDI+ drawing. Each handler reads its record structure from
 * the record pointer and maps logical coordinates to device space. It then either appends the
 * geometry to the device context's open path or draws it on the canvas with the current brush and
 * pen. Many handlers also replay the record through native GDI calls on the context's HDC, so
 * GDI's own path and current position stay in step with the managed state. The fill and stroke
 * path handlers consume the accumulated path and reset it to null. The raster handlers locate the
 * bitmap header by offset from the record and pass the pixels on for drawing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Native;

internal partial class EmfPlusRenderer : EmfRecordBase
{
    /// <summary>
    /// Builds a GDI+ pen from the record's logical pen and stores it in the object table at the
    /// record's slot, where later selection looks it up.
    /// </summary>
    private void ApplyPenSettings(IntPtr record)
    {
        PenCommand command = (PenCommand)ReadStructure(record, typeof(PenCommand));
        Color color = ColorTranslator.FromWin32(command.LogPen.Color);
        Pen pen = new Pen(color);
        // Point.IsEmpty is true only when both X and Y are 0. A zero width therefore becomes a
        // 1-unit pen. A width of X=0 with a non-zero Y still goes through the conversion with 0.
        Point width = IntPoint.ToPoint(command.LogPen.Width);
        if (!width.IsEmpty)
        {
            pen.Width = LogicalToDeviceWidth(width.X);
        }
        else
        {
            pen.Width = 1f;
        }
        PS_PEN_STYLE style = (PS_PEN_STYLE)command.LogPen.Style;
        // For PS_INSIDEFRAME the pen keeps its default solid dash style. Any other style is cast
        // straight to DashStyle. This relies on GDI styles 0–4 lining up with Solid through
        // DashDotDot.
        if (style != PS_PEN_STYLE.PS_INSIDEFRAME)
        {
            DashStyle dashStyle = (DashStyle)command.LogPen.Style;
            // GDI style 5 (the null pen) lands on DashStyle.Custom. It is represented as a
            // transparent pen rather than a custom dash, so nothing visible is stroked.
            if (dashStyle == DashStyle.Custom)
            {
                pen.Color = Color.Transparent;
            }
            else
            {
                pen.DashStyle = dashStyle;
            }
        }
        int objectIndex = command.ObjectIndex;
        GetDeviceContext().GetObjectTable().Store(pen, objectIndex);
    }

    private void DrawAngleArc(IntPtr record)
    {
        ArcCommand command = (ArcCommand)ReadStructure(record, typeof(ArcCommand));
        int radius = command.Radius;
        // Builds the square enclosing the arc's circle. For example, center (100,100) with radius
        // 50 gives (50,50,100,100).
        RectangleF bounds = RectangleF.Empty;
        bounds.X = command.Center.X - radius;
        bounds.Y = command.Center.Y - radius;
        bounds.Width = 2 * radius;
        bounds.Height = 2 * radius;
        PointF lineStart = GetDeviceContext().GetCurrentPosition();
        // A zero sweep makes GDI draw only the connecting line and move the current position to
        // the arc's start point. Reading the position before and after this call yields the line's
        // two ends.
        bool drawn = GdiNative.AngleArc(GetDeviceContext().GetHdc(), command.Center.X, command.Center.Y, command.Radius, command.StartAngle, 0f);
        EmfRecordBase.CheckResult(drawn);
        PointF lineEnd = GetDeviceContext().GetCurrentPosition();
        // GDI measures these angles counterclockwise, while GDI+ arcs run clockwise in y-down
        // device space. Negating them converts between the two.
        float startAngle = -command.StartAngle;
        float sweepAngle = -command.SweepAngle;
        bounds = LogicalToDeviceRectangle(bounds);
        lineStart = LogicalToDevicePoint(lineStart);
        lineEnd = LogicalToDevicePoint(lineEnd);
        // In path mode the line and arc become part of the path. Otherwise they are stroked only
        // when a pen is selected, because an angle arc has no fill.
        if (GetDeviceContext().IsPathOpen())
        {
            GetDeviceContext().GetPath().AddLine(lineStart, lineEnd);
            GetDeviceContext().GetPath().AddArc(bounds, startAngle, sweepAngle);
        }
        else if (GetDeviceContext().GetPen() != null)
        {
            PointF[] points = new PointF[] { lineStart, lineEnd };
            GetCanvas().Render(GetDeviceContext().GetPen(), points);
            GetCanvas().RenderArc(GetDeviceContext().GetPen(), bounds, startAngle, sweepAngle);
        }
        // Replays the full arc natively so that the HDC's current position ends at the arc's end
        // point for the next record.
        GdiNative.AngleArc(GetDeviceContext().GetHdc(), command.Center.X, command.Center.Y, radius, command.StartAngle, command.SweepAngle);
    }

    private void DrawEllipseShape(IntPtr record)
    {
        BoxCommand command = (BoxCommand)ReadStructure(record, typeof(BoxCommand));
        RectangleF bounds = LogicalToDeviceRectangle(MetafileBounds.ToRectangleF(command.Box));
        // While a path is being recorded the ellipse is only added to it and nothing is drawn.
        if (GetDeviceContext().IsPathOpen())
        {
            GetDeviceContext().GetPath().AddEllipse(bounds);
            return;
        }
        // The fill goes first so that the outline drawn next lands on top of it.
        if (GetDeviceContext().GetBrush() != null)
        {
            GetCanvas().Render(GetDeviceContext().GetBrush(), bounds);
        }
        if (GetDeviceContext().GetPen() != null)
        {
            GetCanvas().Render(GetDeviceContext().GetPen(), bounds);
        }
    }

    private void DrawRectangleShape(IntPtr record)
    {
        BoxCommand command = (BoxCommand)ReadStructure(record, typeof(BoxCommand));
        RectangleF bounds = LogicalToDeviceRectangle(MetafileBounds.ToRectangleF(command.Box));
        // Wrapped in an array for the canvas overloads that take rectangle lists.
        RectangleF[] rectangles = new RectangleF[] { bounds };
        if (GetDeviceContext().IsPathOpen())
        {
            GetDeviceContext().GetPath().AddRectangle(bounds);
            return;
        }
        if (GetDeviceContext().GetBrush() != null)
        {
            GetCanvas().Render(GetDeviceContext().GetBrush(), rectangles);
        }
        if (GetDeviceContext().GetPen() != null)
        {
            GetCanvas().Render(GetDeviceContext().GetPen(), rectangles);
        }
    }

    private void DrawRoundedRectangle(IntPtr record)
    {
        RoundedRectCommand command = (RoundedRectCommand)ReadStructure(record, typeof(RoundedRectCommand));
        // Corner holds the full width and height of the corner ellipse, so halving them gives the
        // radii that the straight edges are inset by.
        float radiusX = command.Corner.Width / 2f;
        float radiusY = command.Corner.Height / 2f;
        RectangleF bounds = MetafileBounds.ToRectangleF(command.Box);
        GraphicsPath path = new GraphicsPath();
        radiusX = LogicalToDeviceWidth(radiusX);
        radiusY = LogicalToDeviceHeight(radiusY);
        bounds = LogicalToDeviceRectangle(bounds);
        // The outline is built clockwise on screen, starting with the left edge going upward. For
        // example, with bounds (0,0,100,60) and a 20×10 corner, it runs from (0,55) to (0,5).
        float x1 = bounds.X;
        float y1 = bounds.Bottom - radiusY;
        float x2 = x1;
        float y2 = bounds.Y + radiusY;
        path.AddLine(x1, y1, x2, y2);
        // Each corner arc turns 90° inside a rectangle the size of the corner ellipse. The
        // top-left corner runs from 180° to 270°.
        float startAngle = 180f;
        float sweepAngle = 90f;
        RectangleF corner = RectangleF.Empty;
        corner.Location = bounds.Location;
        // The corner size is converted from the record directly instead of doubling the converted
        // radii. Both give the same box when the mapping is linear.
        corner.Width = LogicalToDeviceWidth(command.Corner.Width);
        corner.Height = LogicalToDeviceHeight(command.Corner.Height);
        path.AddArc(corner, startAngle, sweepAngle);
        x1 = bounds.X + radiusX;
        y1 = bounds.Y;
        x2 = bounds.Right - radiusX;
        y2 = y1;
        path.AddLine(x1, y1, x2, y2);
        startAngle = -90f;
        sweepAngle = 90f;
        // The corner box moves to the top-right, and the arc runs from -90° to 0°. Continuing the
        // example, that box is (80,0,20,10).
        corner.X = bounds.Right - corner.Width;
        corner.Y = bounds.Y;
        path.AddArc(corner, startAngle, sweepAngle);
        x1 = bounds.Right;
        y1 = bounds.Y + radiusY;
        x2 = x1;
        y2 = bounds.Bottom - radiusY;
        path.AddLine(x1, y1, x2, y2);
        startAngle = 0f;
        sweepAngle = 90f;
        // For the bottom-right corner the box is anchored at the right and bottom edges, and the
        // arc runs from 0° to 90°.
        corner.X = bounds.Right - corner.Width;
        corner.Y = bounds.Bottom - corner.Height;
        path.AddArc(corner, startAngle, sweepAngle);
        x1 = bounds.Right - radiusX;
        y1 = bounds.Bottom;
        x2 = bounds.X + radiusX;
        y2 = y1;
        path.AddLine(x1, y1, x2, y2);
        startAngle = 90f;
        sweepAngle = 90f;
        corner.X = bounds.X;
        corner.Y = bounds.Bottom - corner.Height;
        path.AddArc(corner, startAngle, sweepAngle);
        if (GetDeviceContext().IsPathOpen())
        {
            // AddPath with connect set to false appends the outline as a separate figure and
            // copies its points. This is why the local path can be disposed below in either
            // branch.
            GetDeviceContext().GetPath().AddPath(path, false);
        }
        else
        {
            if (GetDeviceContext().GetBrush() != null)
            {
                GetCanvas().Render(GetDeviceContext().GetBrush(), path);
            }
            if (GetDeviceContext().GetPen() != null)
            {
                GetCanvas().Render(GetDeviceContext().GetPen(), path);
            }
        }
        path.Dispose();
    }

    private void DrawArcSector(IntPtr record)
    {
        PieCommand command = (PieCommand)ReadStructure(record, typeof(PieCommand));
        RectangleF bounds = LogicalToDeviceRectangle(MetafileBounds.ToRectangleF(command.Box));
        // The center of the device-space box serves as the origin for the angles of the two radial
        // points.
        float centerX = (bounds.Left + bounds.Right) / 2f;
        float centerY = (bounds.Top + bounds.Bottom) / 2f;
        PointF start = LogicalToDevicePoint(IntPoint.ToPointF(command.Start));
        PointF end = LogicalToDevicePoint(IntPoint.ToPointF(command.End));
        float startAngle = ComputeArcAngle(centerX, centerY, start.X, start.Y);
        float sweepAngle = ComputeArcAngle(centerX, centerY, end.X, end.Y);
        // The sweep is forced negative, counterclockwise on screen, to follow GDI's default arc
        // direction. For example, start 30° and end 120° give 90°, which becomes -270°. Equal
        // angles give -360°, a full ellipse.
        sweepAngle -= startAngle;
        if (sweepAngle >= 0f)
        {
            sweepAngle -= 360f;
        }
        GraphicsPath path = new GraphicsPath();
        path.AddArc(bounds, startAngle, sweepAngle);
        // Closing the figure joins the arc's two ends with a straight line. The shape is therefore
        // a chord: the segment between arc and line, not a wedge to the center.
        path.CloseFigure();
        if (GetDeviceContext().IsPathOpen())
        {
            GetDeviceContext().GetPath().AddPath(path, false);
        }
        else
        {
            if (GetDeviceContext().GetBrush() != null)
            {
                GetCanvas().Render(GetDeviceContext().GetBrush(), path);
            }
            if (GetDeviceContext().GetPen() != null)
            {
                GetCanvas().Render(GetDeviceContext().GetPen(), path);
            }
        }
        path.Dispose();
    }

    private void DrawPieShape(IntPtr record)
    {
        PieCommand command = (PieCommand)ReadStructure(record, typeof(PieCommand));
        // The box is truncated to whole device units before the center is taken. As a result the
        // angles are measured from the truncated box's center.
        Rectangle bounds = Rectangle.Truncate(LogicalToDeviceRectangle(MetafileBounds.ToRectangleF(command.Box)));
        float centerX = (bounds.Left + bounds.Right) / 2f;
        float centerY = (bounds.Top + bounds.Bottom) / 2f;
        PointF start = LogicalToDevicePoint(IntPoint.ToPointF(command.Start));
        PointF end = LogicalToDevicePoint(IntPoint.ToPointF(command.End));
        float startAngle = ComputeArcAngle(centerX, centerY, start.X, start.Y);
        float sweepAngle = ComputeArcAngle(centerX, centerY, end.X, end.Y);
        // Same sweep normalization as for the chord: a non-negative difference is shifted by -360°
        // so that the pie always turns counterclockwise.
        sweepAngle -= startAngle;
        if (sweepAngle >= 0f)
        {
            sweepAngle -= 360f;
        }
        if (GetDeviceContext().IsPathOpen())
        {
            GetDeviceContext().GetPath().AddPie(bounds, startAngle, sweepAngle);
            return;
        }
        if (GetDeviceContext().GetBrush() != null)
        {
            // The brush pass comes before the pen pass so the outline ends up over the fill.
            GetCanvas().Render(GetDeviceContext().GetBrush(), (float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height, startAngle, sweepAngle);
        }
        if (GetDeviceContext().GetPen() != null)
        {
            GetCanvas().Render(GetDeviceContext().GetPen(), (RectangleF)bounds, startAngle, sweepAngle);
        }
    }

    /// <summary>
    /// When moveTo is set, the record behaves like GDI ArcTo. A line is added from the current
    /// position to the arc's start, and the current position moves to the arc's end.
    /// </summary>
    private void DrawArcSegment(IntPtr record, bool moveTo)
    {
        PieCommand command = (PieCommand)ReadStructure(record, typeof(PieCommand));
        RectangleF bounds = LogicalToDeviceRectangle(MetafileBounds.ToRectangleF(command.Box));
        float centerX = (bounds.Left + bounds.Right) / 2f;
        float centerY = (bounds.Top + bounds.Bottom) / 2f;
        PointF start = LogicalToDevicePoint(IntPoint.ToPointF(command.Start));
        PointF end = LogicalToDevicePoint(IntPoint.ToPointF(command.End));
        float startAngle = ComputeArcAngle(centerX, centerY, start.X, start.Y);
        float sweepAngle = ComputeArcAngle(centerX, centerY, end.X, end.Y);
        sweepAngle -= startAngle;
        if (sweepAngle >= 0f)
        {
            sweepAngle -= 360f;
        }
        PointF lineStart = PointF.Empty;
        PointF lineEnd = PointF.Empty;
        if (moveTo)
        {
            // The current position is kept in logical units, so it is converted here. The arc's
            // start point is computed on the logical box and then converted as well.
            lineStart = LogicalToDevicePoint(GetDeviceContext().GetCurrentPosition());
            lineEnd = ArcToPoint(MetafileBounds.ToRectangle(command.Box), IntPoint.ToPoint(command.Start));
            lineEnd = LogicalToDevicePoint(lineEnd);
        }
        if (GetDeviceContext().IsPathOpen())
        {
            if (moveTo)
            {
                GetDeviceContext().GetPath().AddLine(lineStart, lineEnd);
            }
            GetDeviceContext().GetPath().AddArc(bounds, startAngle, sweepAngle);
        }
        else if (GetDeviceContext().GetPen() != null)
        {
            if (moveTo)
            {
                PointF[] points = new PointF[] { lineStart, lineEnd };
                GetCanvas().Render(GetDeviceContext().GetPen(), points);
            }
            GetCanvas().RenderArc(GetDeviceContext().GetPen(), bounds, startAngle, sweepAngle);
        }
        Point arcStart = IntPoint.ToPoint(command.Start);
        Point arcEnd = IntPoint.ToPoint(command.End);
        // Native ArcTo updates the HDC's current position, while Arc leaves it unchanged. Later
        // position-based records depend on that difference.
        if (moveTo)
        {
            GdiNative.ArcTo(GetDeviceContext().GetHdc(), command.Box.Left, command.Box.Top, command.Box.Right, command.Box.Bottom, arcStart.X, arcStart.Y, arcEnd.X, arcEnd.Y);
            return;
        }
        GdiNative.Arc(GetDeviceContext().GetHdc(), command.Box.Left, command.Box.Top, command.Box.Right, command.Box.Bottom, arcStart.X, arcStart.Y, arcEnd.X, arcEnd.Y);
    }

    private void ClosePath(IntPtr record)
    {
        // Outside path recording this record has no effect. Inside it, the managed and native
        // figures are both closed together.
        if (GetDeviceContext().IsPathOpen())
        {
            GetDeviceContext().GetPath().CloseFigure();
            GdiNative.CloseFigure(GetDeviceContext().GetHdc());
        }
    }

    private void FillPathShape(IntPtr record)
    {
        ReadStructure(record, typeof(PathFillCommand));
        // Drawing happens only once a path exists and recording has ended. Before that the path is
        // incomplete.
        if (GetDeviceContext().GetPath() != null && !GetDeviceContext().IsPathOpen())
        {
            // Filling treats every open figure as closed, as GDI FillPath does.
            GetDeviceContext().GetPath().CloseAllFigures();
            if (GetDeviceContext().GetBrush() != null)
            {
                // The path takes the context's polygon fill mode, alternate or winding, which
                // decides how overlapping figures are filled.
                GetDeviceContext().GetPath().FillMode = GetDeviceContext().GetFillMode();
                GetCanvas().Render(GetDeviceContext().GetBrush(), GetDeviceContext().GetPath());
            }
        }
        // GDI discards the path after filling. The managed path is cleared as well, even when
        // nothing was drawn, so the next BeginPath starts empty.
        GdiNative.FillPath(GetDeviceContext().GetHdc());
        GetDeviceContext().SetPath((GraphicsPath)null);
    }

    private void FillAndStrokePath(IntPtr record)
    {
        ReadStructure(record, typeof(PathFillCommand));
        if (GetDeviceContext().GetPath() != null && !GetDeviceContext().IsPathOpen())
        {
            GetDeviceContext().GetPath().CloseAllFigures();
            // The fill mode is applied before either pass and whether or not a brush is selected.
            // The outline is then stroked over the fill.
            GetDeviceContext().GetPath().FillMode = GetDeviceContext().GetFillMode();
            if (GetDeviceContext().GetBrush() != null)
            {
                GetCanvas().Render(GetDeviceContext().GetBrush(), GetDeviceContext().GetPath());
            }
            if (GetDeviceContext().GetPen() != null)
            {
                GetCanvas().Render(GetDeviceContext().GetPen(), GetDeviceContext().GetPath());
            }
        }
        GdiNative.StrokeAndFillPath(GetDeviceContext().GetHdc());
        GetDeviceContext().SetPath((GraphicsPath)null);
    }

    private void StrokePathShape(IntPtr record)
    {
        PathFillCommand command = (PathFillCommand)ReadStructure(record, typeof(PathFillCommand));
        // Figures are not closed here, because stroking leaves open figures open. Drawing is also
        // skipped when the record's bounds have a negative bottom.
        if (GetDeviceContext().GetPath() != null
            && !GetDeviceContext().IsPathOpen()
            && GetDeviceContext().GetPen() != null
            && command.Bounds.Bottom >= 0)
        {
            GetDeviceContext().GetPath().FillMode = GetDeviceContext().GetFillMode();
            GetCanvas().Render(GetDeviceContext().GetPen(), GetDeviceContext().GetPath());
        }
        // Like the fill handlers, this consumes the native path and drops the managed one
        // unconditionally.
        GdiNative.StrokePath(GetDeviceContext().GetHdc());
        GetDeviceContext().SetPath((GraphicsPath)null);
    }

    private void DrawRasterOperation(IntPtr record)
    {
        RasterCommand command = (RasterCommand)ReadStructure(record, typeof(RasterCommand));
        int offset = command.BitmapInfoOffset;
        // The record's offsets are rebased onto the record pointer by subtracting two header field
        // sizes. With a field size of 4, an offset of 76 would land 68 bytes past record.
        offset -= 2 * EmfRecordBase.HeaderFieldSize;
        IntPtr bitmapInfo = new IntPtr(record.ToInt64() + offset);
        ReadStructure(bitmapInfo, typeof(BitmapInfoRecord));
        int bitsOffset = command.BitsOffset;
        uint bitsSize = command.BitsSize;
        // Source and destination keep their own sizes, so the bitmap can be stretched. Both go
        // through the same logical-to-device conversion.
        Rectangle source = new Rectangle(command.SourceX, command.SourceY, command.SourceWidth, command.SourceHeight);
        Rectangle destination = new Rectangle(command.DestX, command.DestY, command.DestWidth, command.DestHeight);
        destination = Rectangle.Truncate(LogicalToDeviceRectangle(destination));
        source = Rectangle.Truncate(LogicalToDeviceRectangle(source));
        DrawRasterImage(bitsOffset, bitsSize, record, bitmapInfo, destination, source, (RASTER_CODE)command.RasterOperation, command.Usage);
    }

    private void DrawRasterObject(IntPtr record)
    {
        RasterObjectCommand command = (RasterObjectCommand)ReadStructure(record, typeof(RasterObjectCommand));
        int offset = command.BitmapInfoOffset;
        offset -= 2 * EmfRecordBase.HeaderFieldSize;
        IntPtr bitmapInfo = new IntPtr(record.ToInt64() + offset);
        ReadStructure(bitmapInfo, typeof(BitmapInfoRecord));
        int bitsOffset = command.BitsOffset;
        uint bitsSize = command.BitsSize;
        // This record has a single width and height for both rectangles, so the copy is never
        // scaled.
        Rectangle source = new Rectangle(command.SourceX, command.SourceY, command.Width, command.Height);
        Rectangle destination = new Rectangle(command.DestX, command.DestY, command.Width, command.Height);
        destination = Rectangle.Truncate(LogicalToDeviceRectangle(destination));
        source = Rectangle.Truncate(LogicalToDeviceRectangle(source));
        DrawRasterImage(bitsOffset, bitsSize, record, bitmapInfo, destination, source, command.RasterOperation, command.Usage);
    }

    private void DrawRasterRegion(IntPtr record)
    {
        RasterRegionCommand command = (RasterRegionCommand)ReadStructure(record, typeof(RasterRegionCommand));
        int offset = command.BitmapInfoOffset;
        offset -= 2 * EmfRecordBase.HeaderFieldSize;
        IntPtr bitmapInfo = new IntPtr(record.ToInt64() + offset);
        ReadStructure(bitmapInfo, typeof(BitmapInfoRecord));
        int bitsOffset = command.BitsOffset;
        uint bitsSize = command.BitsSize;
        // Apart from the record layout, this follows the same steps as the other raster handlers.
        // The raster operation is passed without a cast.
        Rectangle source = new Rectangle(command.SourceX, command.SourceY, command.SourceWidth, command.SourceHeight);
        Rectangle destination = new Rectangle(command.DestX, command.DestY, command.DestWidth, command.DestHeight);
        destination = Rectangle.Truncate(LogicalToDeviceRectangle(destination));
        source = Rectangle.Truncate(LogicalToDeviceRectangle(source));
        DrawRasterImage(bitsOffset, bitsSize, record, bitmapInfo, destination, source, command.RasterOperation, command.Usage);
    }

    private void DrawImageObject(IntPtr record)
    {
        ImageCommand command = (ImageCommand)ReadStructure(record, typeof(ImageCommand));
        int offset = command.BitmapInfoOffset;
        offset -= 2 * EmfRecordBase.HeaderFieldSize;
        IntPtr bitmapInfo = new IntPtr(record.ToInt64() + offset);
        int bitsOffset = command.BitsOffset;
        uint bitsSize = command.BitsSize;
        Bitmap image = null;
        // A bitmap is decoded only when the record carries both a positive pixel offset and a
        // positive size. Otherwise image stays null and nothing is drawn.
        if (bitsOffset > 0 && bitsSize > 0u)
        {
            image = CreateBitmapFromDib(bitsOffset, bitsSize, record, bitmapInfo, command.Usage);
        }
        offset = command.MaskInfoOffset;
        offset -= 2 * EmfRecordBase.HeaderFieldSize;
        // The mask has its own header and pixel offsets, which are rebased onto the record in the
        // same way as the image's.
        bitmapInfo = new IntPtr(record.ToInt64() + offset);
        ReadStructure(bitmapInfo, typeof(BitmapInfoRecord));
        bitsOffset = command.MaskBitsOffset;
        bitsSize = command.MaskBitsSize;
        Bitmap mask = null;
        if (bitsOffset > 0 && bitsSize > 0u)
        {
            mask = CreateBitmapFromDib(bitsOffset, bitsSize, record, bitmapInfo, 1);
        }
        Rectangle destination = new Rectangle(command.DestX, command.DestY, command.Width, command.Height);
        Rectangle source = new Rectangle(command.SourceX, command.SourceY, command.Width, command.Height);
        // Image, source and mask all share the record's single width and height. Only their
        // origins differ.
        Rectangle maskArea = new Rectangle(command.MaskX, command.MaskY, command.Width, command.Height);
        destination = Rectangle.Truncate(LogicalToDeviceRectangle(destination));
        source = Rectangle.Truncate(LogicalToDeviceRectangle(source));
        maskArea = Rectangle.Truncate(LogicalToDeviceRectangle(maskArea));
        // The destination's vertical extent is registered with the brush object, but only when its
        // height is positive.
        if (destination.Height > 0)
        {
            Point location = destination.Location;
            VerticalRange range = new VerticalRange(location.Y, destination.Height);
            GetBrushObject().AddRange(range);
        }
        if (image != null)
        {
            // The image is drawn together with the current brush and the record's raster operation
            // code. It is disposed right after, since the canvas call is its only use.
            GetCanvas().Render((Image)image, GetDeviceContext().GetBrush(), (RectangleF)destination, (RectangleF)source, (uint)command.RasterOperation);
            image.Dispose();
        }
        if (mask != null)
        {
            mask.Dispose();
        }
    }
}
