/*
 * Replays one group of enhanced-metafile records: clip regions, background and text state, world
 * transform, pen creation, arcs, ellipses, rectangles, rounded rectangles, pies, and path filling.
 * Each handler marshals its record from recordPointer with ReadStructure, converts logical
 * coordinates to device space and draws with GDI+ through GetGraphics. Shapes go into the device
 * context's current path instead when IsPathOpen reports an open path. Several handlers also call
 * the matching native GDI function on the context's HDC, so that native state such as the current
 * position and the path stays in step for later records.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

internal partial class EmfPlayer : RecordPlayerBase
{
    /// <summary>
    /// Builds a GDI+ region from the rectangles that follow the fixed record header in data, then
    /// applies it as the graphics clip with the record's combine mode. Nothing changes when the
    /// record carries no region data.
    /// </summary>
    private void PlayExtSelectClipRgn(byte[] data, nint recordPointer)
    {
        if (data == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("↦㄄つ㐰㌲㠴㔶㴸㈺㨼``㜾〿ㄹつまきぁはぢ", 17));

        Type recordType = typeof(ClipRegionRecord);
        ClipRegionRecord record = (ClipRegionRecord)ReadStructure(recordPointer, recordType);
        int headerSize = Marshal.SizeOf(recordType);
        if (record.RegionDataSize <= 0)
            return;

        int rectangleCount = record.RegionData.Header.RectangleCount;
        int offset = headerSize;
        // Byte count to walk: RectangleCount * IntsPerRectangle ints of 4 bytes each, clamped to
        // what data holds after the header, so a count larger than the buffer cannot read past its
        // end.
        int length = Math.Min(rectangleCount * RecordPlayerBase.IntsPerRectangle * 4, data.Length - offset);
        int rectangleSize = Marshal.SizeOf(typeof(EmfRect));
        // Starts empty, so OR and XOR build the region up one rectangle at a time.
        Region region = new Region(Rectangle.Empty);

        for (int position = 0; position < length; position += rectangleSize)
        {
            // ReadRectangle advances offset by ref, so offset and position move through the
            // rectangle array together.
            RectangleF rectangle = EmfRect.ToRectangleF(ReadRectangle(data, ref offset));
            LanvoDex.Native.COMBINE_RGN rectangleMode = (LanvoDex.Native.COMBINE_RGN)record.Mode;
            switch (rectangleMode)
            {
                case LanvoDex.Native.COMBINE_RGN.RGN_AND:
                    region.Intersect(rectangle);
                    break;
                case LanvoDex.Native.COMBINE_RGN.RGN_OR:
                    region.Union(rectangle);
                    break;
                case LanvoDex.Native.COMBINE_RGN.RGN_XOR:
                    region.Xor(rectangle);
                    break;
                case LanvoDex.Native.COMBINE_RGN.RGN_DIFF:
                    region.Exclude(rectangle);
                    break;
                case LanvoDex.Native.COMBINE_RGN.RGN_COPY:
                    region = new Region(Rectangle.Empty);
                    break;
            }
        }

        // RGN_COPY maps to Replace. The other modes are cast straight across, which relies on
        // RGN_AND, RGN_OR, RGN_XOR and RGN_DIFF sharing numeric values with Intersect, Union, Xor
        // and Exclude.
        LanvoDex.Native.COMBINE_RGN mode = (LanvoDex.Native.COMBINE_RGN)record.Mode;
        CombineMode combineMode;
        if (mode == LanvoDex.Native.COMBINE_RGN.RGN_COPY)
            combineMode = CombineMode.Replace;
        else
            combineMode = (CombineMode)(int)mode;

        GetGraphics().SetClip(region, combineMode);
        // SetClip has already applied the region to the graphics clip, so the local region can be
        // released here.
        region.Dispose();
    }

    private void PlaySetBkMode(nint recordPointer)
    {
        Type recordType = typeof(DwordValueRecord);
        DwordValueRecord record = (DwordValueRecord)ReadStructure(recordPointer, recordType);
        // The raw background-mode value goes straight to the native context, where it affects
        // later native text output.
        GdiNative.SetBkMode(GetDeviceContext().GetHdc(), record.Value);
    }

    private void PlaySetTextAlign(nint recordPointer)
    {
        Type recordType = typeof(DwordValueRecord);
        DwordValueRecord record = (DwordValueRecord)ReadStructure(recordPointer, recordType);
        LanvoDex.Native.TA_TEXT_ALIGN align = (LanvoDex.Native.TA_TEXT_ALIGN)record.Value;
        GetDeviceContext().SetTextAlign(align);
    }

    private void PlaySetBkColor(nint recordPointer)
    {
        Type recordType = typeof(ColorRecord);
        ColorRecord record = (ColorRecord)ReadStructure(recordPointer, recordType);
        // ColorRef is a Win32 COLORREF, 0x00BBGGRR, which FromWin32 turns into a managed Color.
        Color color = ColorTranslator.FromWin32(record.ColorRef);
        GetDeviceContext().SetBackgroundColor(color);
    }

    private void PlaySetTextColor(nint recordPointer)
    {
        Type recordType = typeof(ColorRecord);
        ColorRecord record = (ColorRecord)ReadStructure(recordPointer, recordType);
        Color color = ColorTranslator.FromWin32(record.ColorRef);
        GetDeviceContext().SetTextColor(color);
    }

    private void PlaySetWorldTransform(nint recordPointer)
    {
        Type recordType = typeof(WorldTransformRecord);
        WorldTransformRecord record = (WorldTransformRecord)ReadStructure(recordPointer, recordType);
        // Native SetWorldTransform fails unless the context is in advanced graphics mode, so that
        // mode is set first.
        EnsureAdvancedGraphicsMode();
        bool result = GdiNative.SetWorldTransform(GetDeviceContext().GetHdc(), ref record.Transform);
        RecordPlayerBase.CheckResult(result);
    }

    /// <summary>
    /// Turns the record's logical pen into a GDI+ Pen and stores it in the object table at
    /// ObjectIndex, where later records can select it.
    /// </summary>
    private void PlayCreatePen(nint recordPointer)
    {
        Type recordType = typeof(PenRecord2);
        PenRecord2 record = (PenRecord2)ReadStructure(recordPointer, recordType);
        int colorRef = record.LogPen.Color;
        Color color = ColorTranslator.FromWin32(colorRef);
        Pen pen = new Pen(color);
        Point width = DcOrigin.ToPoint(record.LogPen.Width);
        // A zero width means a one-pixel pen in GDI, so it becomes 1f. Any other width is scaled
        // from logical to device units using its X component.
        if (!width.IsEmpty)
            pen.Width = LogicalToDeviceWidth(width.X);
        else
            pen.Width = 1f;

        LanvoDex.Native.PS_PEN_STYLE style = (LanvoDex.Native.PS_PEN_STYLE)(int)record.LogPen.Style;
        // A null pen still becomes a Pen object, but a transparent one, so drawing with it leaves
        // no mark. Inside-frame pens keep the default solid dash style.
        if (style == LanvoDex.Native.PS_PEN_STYLE.PS_NULL)
        {
            pen.Color = Color.Transparent;
        }
        else if (style != LanvoDex.Native.PS_PEN_STYLE.PS_INSIDEFRAME)
        {
            // PS_SOLID through PS_DASHDOTDOT (0 to 4) line up numerically with DashStyle Solid
            // through DashDotDot, so a plain cast gives the matching dash style.
            DashStyle dashStyle = (DashStyle)(int)record.LogPen.Style;
            pen.DashStyle = dashStyle;
        }

        int index = record.ObjectIndex;
        GetDeviceContext().GetObjectTable().SetObject(pen, index);
    }

    /// <summary>
    /// GDI's AngleArc draws a straight line from the current position to the arc start, then the
    /// arc. This handler reproduces both parts in GDI+. Example: a center of (100,100) with radius
    /// 50 gives bounds (50,50,100,100).
    /// </summary>
    private void PlayAngleArc(nint recordPointer)
    {
        Type recordType = typeof(AngleArcRecord);
        AngleArcRecord record = (AngleArcRecord)ReadStructure(recordPointer, recordType);
        int radius = record.Radius;
        RectangleF bounds = RectangleF.Empty;
        bounds.X = record.Center.X - radius;
        bounds.Y = record.Center.Y - radius;
        bounds.Width = 2 * radius;
        bounds.Height = 2 * radius;
        PointF startPoint = GetDeviceContext().GetCurrentPosition();
        // Zero sweep only moves the native current position to the arc's start point. Reading the
        // position before and after this call gives the endpoints of the connecting line.
        bool result = GdiNative.AngleArc(GetDeviceContext().GetHdc(), record.Center.X, record.Center.Y, record.Radius, record.StartAngle, 0f);
        RecordPlayerBase.CheckResult(result);
        PointF endPoint = GetDeviceContext().GetCurrentPosition();
        // GDI measures angles counterclockwise with y pointing up. GDI+ measures them clockwise
        // with y pointing down, so both angles are negated. A start of 30 becomes -30.
        float startAngle = -record.StartAngle;
        float sweepAngle = -record.SweepAngle;
        bounds = LogicalToDeviceRectangle(bounds);
        startPoint = LogicalToDevicePoint(startPoint);
        endPoint = LogicalToDevicePoint(endPoint);

        if (GetDeviceContext().IsPathOpen())
        {
            GetDeviceContext().GetPath().AddLine(startPoint, endPoint);
            GetDeviceContext().GetPath().AddArc(bounds, startAngle, sweepAngle);
        }
        else if (GetDeviceContext().GetPen() != null)
        {
            PointF[] points = new PointF[] { startPoint, endPoint };
            GetGraphics().DrawLines(GetDeviceContext().GetPen(), points);
            GetGraphics().DrawArc(GetDeviceContext().GetPen(), bounds, startAngle, sweepAngle);
        }

        // Replays the full arc natively so the native current position ends at the arc's end,
        // ready for the next line or arc record.
        GdiNative.AngleArc(GetDeviceContext().GetHdc(), record.Center.X, record.Center.Y, radius, record.StartAngle, record.SweepAngle);
    }

    private void PlayEllipse(nint recordPointer)
    {
        Type recordType = typeof(RectangleRecord);
        RectangleRecord record = (RectangleRecord)ReadStructure(recordPointer, recordType);
        RectangleF bounds = LogicalToDeviceRectangle(EmfRect.ToRectangleF(record.Box));

        // While a path is being recorded, the shape only joins the path. Nothing is painted until
        // a fill or stroke record arrives.
        if (GetDeviceContext().IsPathOpen())
        {
            GetDeviceContext().GetPath().AddEllipse(bounds);
            return;
        }

        // Fill comes before outline so the pen draws over the brush's edge.
        if (GetDeviceContext().GetBrush() != null)
            GetGraphics().FillEllipse(GetDeviceContext().GetBrush(), bounds);
        if (GetDeviceContext().GetPen() != null)
            GetGraphics().DrawEllipse(GetDeviceContext().GetPen(), bounds);
    }

    private void PlayRectangle(nint recordPointer)
    {
        Type recordType = typeof(RectangleRecord);
        RectangleRecord record = (RectangleRecord)ReadStructure(recordPointer, recordType);
        RectangleF bounds = LogicalToDeviceRectangle(EmfRect.ToRectangleF(record.Box));
        RectangleF[] rectangles = new RectangleF[] { bounds };

        if (GetDeviceContext().IsPathOpen())
        {
            GetDeviceContext().GetPath().AddRectangle(bounds);
            return;
        }

        if (GetDeviceContext().GetBrush() != null)
            GetGraphics().FillRectangles(GetDeviceContext().GetBrush(), rectangles);
        if (GetDeviceContext().GetPen() != null)
            GetGraphics().DrawRectangles(GetDeviceContext().GetPen(), rectangles);
    }

    /// <summary>
    /// Builds the rounded rectangle as one clockwise GDI+ path: left edge, top-left arc, top edge,
    /// top-right arc, right edge, bottom-right arc, bottom edge, bottom-left arc. Corner holds the
    /// full width and height of the corner ellipse, so the radii are half of it. Example: bounds
    /// (0,0,100,60) with a 20x10 corner gives radii 10 and 5, and a left edge running from (0,55)
    /// up to (0,5).
    /// </summary>
    private void PlayRoundRect(nint recordPointer)
    {
        Type recordType = typeof(RoundRectRecord);
        RoundRectRecord record = (RoundRectRecord)ReadStructure(recordPointer, recordType);
        float radiusX = record.Corner.Width / 2f;
        float radiusY = record.Corner.Height / 2f;
        RectangleF bounds = EmfRect.ToRectangleF(record.Box);
        GraphicsPath path = new GraphicsPath();
        radiusX = LogicalToDeviceWidth(radiusX);
        radiusY = LogicalToDeviceHeight(radiusY);
        bounds = LogicalToDeviceRectangle(bounds);

        float x1 = bounds.X;
        float y1 = bounds.Bottom - radiusY;
        float x2 = x1;
        float y2 = bounds.Y + radiusY;
        path.AddLine(x1, y1, x2, y2);

        float startAngle = 180f;
        float sweepAngle = 90f;
        RectangleF corner = RectangleF.Empty;
        corner.Location = bounds.Location;
        corner.Width = LogicalToDeviceWidth(record.Corner.Width);
        corner.Height = LogicalToDeviceHeight(record.Corner.Height);
        // A 180 to 270 degree sweep on the corner ellipse at the top-left joins the left edge to
        // the top edge.
        path.AddArc(corner, startAngle, sweepAngle);

        x1 = bounds.X + radiusX;
        y1 = bounds.Y;
        x2 = bounds.Right - radiusX;
        y2 = y1;
        path.AddLine(x1, y1, x2, y2);

        startAngle = -90f;
        sweepAngle = 90f;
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
            // connect is false, so the rounded rectangle starts a new figure instead of being
            // joined to the path's last point.
            GetDeviceContext().GetPath().AddPath(path, false);
        }
        else
        {
            if (GetDeviceContext().GetBrush() != null)
                GetGraphics().FillPath(GetDeviceContext().GetBrush(), path);
            if (GetDeviceContext().GetPen() != null)
                GetGraphics().DrawPath(GetDeviceContext().GetPen(), path);
        }

        path.Dispose();
    }

    /// <summary>
    /// Adds an elliptical arc and closes the figure with a straight line between its two ends. The
    /// ends are where the Start and End radials from the box center cut the ellipse.
    /// </summary>
    private void PlayArcPath(nint recordPointer)
    {
        Type recordType = typeof(ArcRecord);
        ArcRecord record = (ArcRecord)ReadStructure(recordPointer, recordType);
        RectangleF bounds = LogicalToDeviceRectangle(EmfRect.ToRectangleF(record.Box));
        float centerX = (bounds.Left + bounds.Right) / 2f;
        float centerY = (bounds.Top + bounds.Bottom) / 2f;
        PointF start = LogicalToDevicePoint(DcOrigin.ToPointF(record.Start));
        PointF end = LogicalToDevicePoint(DcOrigin.ToPointF(record.End));
        float startAngle = CalculateArcAngle(centerX, centerY, start.X, start.Y);
        float sweepAngle = CalculateArcAngle(centerX, centerY, end.X, end.Y);
        // The sweep is forced negative, meaning counterclockwise in GDI+. Example: start 45, end
        // 90 gives 45, which becomes -315. Start 90, end 45 gives -45 unchanged. Equal angles give
        // -360, a full ellipse.
        sweepAngle -= startAngle;
        if (sweepAngle >= 0f)
            sweepAngle -= 360f;

        GraphicsPath path = new GraphicsPath();
        path.AddArc(bounds, startAngle, sweepAngle);
        path.CloseFigure();

        if (GetDeviceContext().IsPathOpen())
        {
            GetDeviceContext().GetPath().AddPath(path, false);
        }
        else
        {
            if (GetDeviceContext().GetBrush() != null)
                GetGraphics().FillPath(GetDeviceContext().GetBrush(), path);
            if (GetDeviceContext().GetPen() != null)
                GetGraphics().DrawPath(GetDeviceContext().GetPen(), path);
        }

        path.Dispose();
    }

    private void PlayPie(nint recordPointer)
    {
        Type recordType = typeof(ArcRecord);
        ArcRecord record = (ArcRecord)ReadStructure(recordPointer, recordType);
        // The pie uses integer bounds, truncated after the device conversion. The center is taken
        // from those truncated bounds as well.
        Rectangle bounds = Rectangle.Truncate(LogicalToDeviceRectangle(EmfRect.ToRectangleF(record.Box)));
        float centerX = (bounds.Left + bounds.Right) / 2f;
        float centerY = (bounds.Top + bounds.Bottom) / 2f;
        PointF start = LogicalToDevicePoint(DcOrigin.ToPointF(record.Start));
        PointF end = LogicalToDevicePoint(DcOrigin.ToPointF(record.End));
        float startAngle = CalculateArcAngle(centerX, centerY, start.X, start.Y);
        float sweepAngle = CalculateArcAngle(centerX, centerY, end.X, end.Y);
        sweepAngle -= startAngle;
        if (sweepAngle >= 0f)
            sweepAngle -= 360f;

        if (GetDeviceContext().IsPathOpen())
        {
            GetDeviceContext().GetPath().AddPie(bounds, startAngle, sweepAngle);
            return;
        }

        if (GetDeviceContext().GetBrush() != null)
            GetGraphics().FillPie(GetDeviceContext().GetBrush(), bounds.X, bounds.Y, bounds.Width, bounds.Height, startAngle, sweepAngle);
        if (GetDeviceContext().GetPen() != null)
            GetGraphics().DrawPie(GetDeviceContext().GetPen(), (RectangleF)bounds, startAngle, sweepAngle);
    }

    /// <summary>
    /// Handles both Arc and ArcTo records. With isArcTo set, a line is first drawn from the current
    /// position to the arc's start, and the native ArcTo then leaves the current position at the
    /// arc's end.
    /// </summary>
    private void PlayArcTo(nint recordPointer, bool isArcTo)
    {
        Type recordType = typeof(ArcRecord);
        ArcRecord record = (ArcRecord)ReadStructure(recordPointer, recordType);
        RectangleF bounds = LogicalToDeviceRectangle(EmfRect.ToRectangleF(record.Box));
        float centerX = (bounds.Left + bounds.Right) / 2f;
        float centerY = (bounds.Top + bounds.Bottom) / 2f;
        PointF start = LogicalToDevicePoint(DcOrigin.ToPointF(record.Start));
        PointF end = LogicalToDevicePoint(DcOrigin.ToPointF(record.End));
        float startAngle = CalculateArcAngle(centerX, centerY, start.X, start.Y);
        float sweepAngle = CalculateArcAngle(centerX, centerY, end.X, end.Y);
        sweepAngle -= startAngle;
        if (sweepAngle >= 0f)
            sweepAngle -= 360f;

        PointF lineStart = PointF.Empty;
        PointF lineEnd = PointF.Empty;
        if (isArcTo)
        {
            lineStart = LogicalToDevicePoint(GetDeviceContext().GetCurrentPosition());
            // The line's end is derived in logical space from the unconverted box and start
            // radial, then converted to device space like every other point.
            lineEnd = ArcToEndPoint(EmfRect.ToRectangle(record.Box), DcOrigin.ToPoint(record.Start));
            lineEnd = LogicalToDevicePoint(lineEnd);
        }

        if (GetDeviceContext().IsPathOpen())
        {
            if (isArcTo)
                GetDeviceContext().GetPath().AddLine(lineStart, lineEnd);
            GetDeviceContext().GetPath().AddArc(bounds, startAngle, sweepAngle);
        }
        else if (GetDeviceContext().GetPen() != null)
        {
            if (isArcTo)
            {
                PointF[] points = new PointF[] { lineStart, lineEnd };
                GetGraphics().DrawLines(GetDeviceContext().GetPen(), points);
            }
            GetGraphics().DrawArc(GetDeviceContext().GetPen(), bounds, startAngle, sweepAngle);
        }

        Point startPoint = DcOrigin.ToPoint(record.Start);
        Point endPoint = DcOrigin.ToPoint(record.End);
        if (isArcTo)
        {
            // The native calls take the record's logical coordinates unchanged, because the HDC
            // applies its own mapping.
            GdiNative.ArcTo(
                GetDeviceContext().GetHdc(),
                record.Box.Left,
                record.Box.Top,
                record.Box.Right,
                record.Box.Bottom,
                startPoint.X,
                startPoint.Y,
                endPoint.X,
                endPoint.Y);
            return;
        }

        GdiNative.Arc(
            GetDeviceContext().GetHdc(),
            record.Box.Left,
            record.Box.Top,
            record.Box.Right,
            record.Box.Bottom,
            startPoint.X,
            startPoint.Y,
            endPoint.X,
            endPoint.Y);
    }

    /// <summary>
    /// Closes the current figure in both the managed path and the native path, so the two stay
    /// matched. Outside a path bracket, the record is ignored.
    /// </summary>
    private void PlayCloseFigure(nint recordPointer)
    {
        if (!GetDeviceContext().IsPathOpen())
            return;

        GetDeviceContext().GetPath().CloseFigure();
        GdiNative.CloseFigure(GetDeviceContext().GetHdc());
    }

    private void PlayFillPath(nint recordPointer)
    {
        Type recordType = typeof(FillPathRecord);
        ReadStructure(recordPointer, recordType);

        // Fills only a path that exists and has been ended, meaning it is no longer open. Open
        // figures are closed first, as GDI does before filling.
        if (GetDeviceContext().GetPath() != null && !GetDeviceContext().IsPathOpen())
        {
            GetDeviceContext().GetPath().CloseAllFigures();
            if (GetDeviceContext().GetBrush() != null)
            {
                // The context's polygon fill mode, alternate or winding, decides how
                // self-overlapping figures are filled.
                GetDeviceContext().GetPath().FillMode = GetDeviceContext().GetFillMode();
                GetGraphics().FillPath(GetDeviceContext().GetBrush(), GetDeviceContext().GetPath());
            }
        }

        GdiNative.FillPath(GetDeviceContext().GetHdc());
        // GDI discards the path once it is filled, so the managed copy is dropped as well.
        GetDeviceContext().SetPath(null);
    }

    private void PlayStrokeAndFillPath(nint recordPointer)
    {
        Type recordType = typeof(FillPathRecord);
        ReadStructure(recordPointer, recordType);

        if (GetDeviceContext().GetPath() != null && !GetDeviceContext().IsPathOpen())
        {
            GetDeviceContext().GetPath().CloseAllFigures();
            GetDeviceContext().GetPath().FillMode = GetDeviceContext().GetFillMode();
            // The brush fills first and the pen outlines on top, matching GDI's stroke-and-fill
            // order.
            if (GetDeviceContext().GetBrush() != null)
                GetGraphics().FillPath(GetDeviceContext().GetBrush(), GetDeviceContext().GetPath());
            if (GetDeviceContext().GetPen() != null)
                GetGraphics().DrawPath(GetDeviceContext().GetPen(), GetDeviceContext().GetPath());
        }

        GdiNative.StrokeAndFillPath(GetDeviceContext().GetHdc());
        // GDI discards the path after stroking and filling it, so the managed path is cleared to
        // match.
        GetDeviceContext().SetPath(null);
    }
}
