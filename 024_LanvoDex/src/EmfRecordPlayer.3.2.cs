/*
 * Replays single enhanced-metafile records onto two targets in step: a managed GDI+ renderer from
 * Renderer() and a native device context from Surface().Hdc(). Most handlers copy a fixed-layout
 * record out of unmanaged memory with ReadStructure and convert its logical coordinates with
 * ToDeviceRect, ToDevicePoint or ScaleWidth/ScaleHeight. Shape handlers then either append
 * geometry to the surface's current path while a path bracket is open, or draw at once with the
 * surface's current brush and pen. Several handlers also forward the record to the matching GDI
 * call so the native context's current position, path and transform stay in step with the managed
 * drawing. The fill and stroke path handlers clear the stored path when they finish.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

internal partial class EmfRecordPlayer : EmfRecordBase
{
    /// <summary>
    /// Builds a clip region from the rectangle list that follows the record header in data and
    /// applies it to the renderer. Rectangles are read starting at the end of the header, and
    /// offset advances with each read.
    /// </summary>
    private void PlayRecord(byte[] data, nint recordPtr)
    {
        // A null buffer is rejected before anything is read from it.
        if (data == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("䘃䄅䈇䐉䌋不䰏䴑䄓䜕䀗营䬛䀝䔟䨡䈣䀥丧䤩", 12));
        System.Type recordType = typeof(ClipRegionRecord);
        ClipRegionRecord record = (ClipRegionRecord)ReadStructure(recordPtr, recordType);
        int headerSize = Marshal.SizeOf(recordType);
        // A record with no region bytes returns without touching the current clip.
        if (record.RegionDataSize <= 0)
            return;

        int rectCount = record.RegionData.Header.Count;
        int offset = headerSize;
        // Caps the bytes to walk at what remains in data after the header. If the header claims
        // more rectangles than the buffer holds, the smaller figure wins and reading stops at the
        // buffer's end.
        int length = Math.Min(rectCount * EmfRecordBase.RectComponentCount * 4, data.Length - offset);
        int rectSize = Marshal.SizeOf(typeof(ObjectRef));
        // The region starts empty and every rectangle is combined into it with the record's single
        // mode. RGN_COPY resets it to a fresh empty region rather than combining.
        System.Drawing.Region region = new System.Drawing.Region(Rectangle.Empty);
        for (int position = 0; position < length; position += rectSize)
        {
            System.Drawing.RectangleF rect = ObjectRef.ToRectangleF(ReadRect(data, ref offset));
            LanvoDex.Native.COMBINE_RGN rectMode = (LanvoDex.Native.COMBINE_RGN)record.Mode;
            switch (rectMode)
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
                    region = new System.Drawing.Region(Rectangle.Empty);
                    break;
            }
        }

        // GDI's RGN_COPY has no numeric counterpart, so it is mapped to Replace. Every other mode
        // is cast numerically onto CombineMode.
        LanvoDex.Native.COMBINE_RGN mode = (LanvoDex.Native.COMBINE_RGN)record.Mode;
        System.Drawing.Drawing2D.CombineMode combineMode = mode == LanvoDex.Native.COMBINE_RGN.RGN_COPY
            ? System.Drawing.Drawing2D.CombineMode.Replace
            : (System.Drawing.Drawing2D.CombineMode)(int)mode;
        Renderer().SetClip(region, combineMode);
        // The region is disposed as soon as SetClip returns, so it lives only for this call.
        region.Dispose();
    }

    /// <summary>
    /// Only the native context receives the background mode. The value goes to SetBkMode unchanged.
    /// </summary>
    private void SetBackgroundMode(nint recordPtr)
    {
        System.Type recordType = typeof(IntValueRecord);
        IntValueRecord record = (IntValueRecord)ReadStructure(recordPtr, recordType);
        GdiNative.SetBkMode(Surface().Hdc(), record.Value);
    }

    private void SetTextAlign(nint recordPtr)
    {
        System.Type recordType = typeof(IntValueRecord);
        IntValueRecord record = (IntValueRecord)ReadStructure(recordPtr, recordType);
        // The raw integer is reinterpreted as alignment flags and kept on the surface for later
        // text output.
        LanvoDex.Native.TA_TEXT_ALIGN align = (LanvoDex.Native.TA_TEXT_ALIGN)record.Value;
        Surface().SetTextAlign(align);
    }

    private void SetBrushColor(nint recordPtr)
    {
        System.Type recordType = typeof(ColorRecord);
        ColorRecord record = (ColorRecord)ReadStructure(recordPtr, recordType);
        // The record holds a Win32 COLORREF, laid out as 0x00BBGGRR. FromWin32 unpacks it, so
        // 0x000000FF becomes red.
        System.Drawing.Color color = System.Drawing.ColorTranslator.FromWin32(record.Color);
        Surface().SetBrushColor(color);
    }

    private void SetTextColor(nint recordPtr)
    {
        System.Type recordType = typeof(ColorRecord);
        ColorRecord record = (ColorRecord)ReadStructure(recordPtr, recordType);
        System.Drawing.Color color = System.Drawing.ColorTranslator.FromWin32(record.Color);
        Surface().SetTextColor(color);
    }

    private void SetWorldTransform(nint recordPtr)
    {
        bool result;
        System.Type recordType = typeof(WorldTransformRecord);
        WorldTransformRecord record = (WorldTransformRecord)ReadStructure(recordPtr, recordType);
        // PrepareTransform runs before the native world transform is replaced. CheckResult then
        // inspects the BOOL that SetWorldTransform returns.
        PrepareTransform();
        result = GdiNative.SetWorldTransform(Surface().Hdc(), ref record.Transform);
        EmfRecordBase.CheckResult(result);
    }

    /// <summary>
    /// Turns a logical pen record into a managed Pen and stores it in the surface's object table
    /// under the record's index, where later selection records can refer to it.
    /// </summary>
    private void SelectPen(nint recordPtr)
    {
        System.Type recordType = typeof(PenRecord2);
        PenRecord2 record = (PenRecord2)ReadStructure(recordPtr, recordType);
        int colorValue = record.Pen.Color;
        System.Drawing.Color color = System.Drawing.ColorTranslator.FromWin32(colorValue);
        System.Drawing.Pen pen = new System.Drawing.Pen(color);
        System.Drawing.Point width = ChildEntry.ToPoint(record.Pen.Width);
        // Only the X component of the width point is scaled. A zero width point gives a one-unit
        // pen.
        if (!width.IsEmpty)
            pen.Width = ScaleWidth(width.X);
        else
            pen.Width = 1f;
        LanvoDex.Native.PS_PEN_STYLE style = (LanvoDex.Native.PS_PEN_STYLE)(int)record.Pen.Style;
        // PS_NULL pens are still created and stored, but drawn transparent. PS_INSIDEFRAME keeps
        // the default solid dash. Any other style value is cast numerically onto DashStyle.
        if (style == LanvoDex.Native.PS_PEN_STYLE.PS_NULL)
            pen.Color = System.Drawing.Color.Transparent;
        else if (style != LanvoDex.Native.PS_PEN_STYLE.PS_INSIDEFRAME)
            pen.DashStyle = (System.Drawing.Drawing2D.DashStyle)(int)record.Pen.Style;
        Surface().ObjectTable().SetObject((object)pen, record.Index);
    }

    /// <summary>
    /// Handles an angle arc, which GDI draws as a line from the current position to the arc's start
    /// and then the arc. Bounds are the circle's square, so center (50,40) with radius 10 gives
    /// (40,30,20,20).
    /// </summary>
    private void DrawArcSegment(nint recordPtr)
    {
        System.Type recordType = typeof(ArcRecord);
        ArcRecord record = (ArcRecord)ReadStructure(recordPtr, recordType);
        int radius = record.Radius;
        System.Drawing.RectangleF bounds = System.Drawing.RectangleF.Empty;
        bounds.X = record.Center.X - radius;
        bounds.Y = record.Center.Y - radius;
        bounds.Width = 2 * radius;
        bounds.Height = 2 * radius;
        System.Drawing.PointF startPoint = Surface().GetCurrentPosition();
        // A zero-sweep AngleArc on the native context moves its current position to the arc's
        // start point. That position is read back as arcStart before the real arc is drawn.
        bool result = GdiNative.AngleArc(Surface().Hdc(), record.Center.X, record.Center.Y, record.Radius, record.StartAngle, 0f);
        EmfRecordBase.CheckResult(result);
        System.Drawing.PointF arcStart = Surface().GetCurrentPosition();
        // GDI measures these angles counterclockwise, while GDI+ measures them clockwise on a
        // y-down surface. Negating converts between the two, so 30° becomes -30°.
        float startAngle = -record.StartAngle;
        float sweepAngle = -record.SweepAngle;
        bounds = ToDeviceRect(bounds);
        startPoint = ToDevicePoint(startPoint);
        arcStart = ToDevicePoint(arcStart);
        if (Surface().IsInPath())
        {
            Surface().Path().AddLine(startPoint, arcStart);
            Surface().Path().AddArc(bounds, startAngle, sweepAngle);
        }
        else if (Surface().Pen() != null)
        {
            System.Drawing.PointF[] points = new System.Drawing.PointF[] { startPoint, arcStart };
            Renderer().DrawLines(Surface().Pen(), points);
            Renderer().DrawArc(Surface().Pen(), bounds, startAngle, sweepAngle);
        }
        // Repeats the call with the full sweep so the native current position ends where GDI would
        // leave it after the arc.
        GdiNative.AngleArc(Surface().Hdc(), record.Center.X, record.Center.Y, radius, record.StartAngle, record.SweepAngle);
    }

    private void DrawEllipse(nint recordPtr)
    {
        System.Type recordType = typeof(RectRecord);
        RectRecord record = (RectRecord)ReadStructure(recordPtr, recordType);
        System.Drawing.RectangleF bounds = ToDeviceRect(ObjectRef.ToRectangleF(record.Bounds));
        // Inside a path bracket the shape is only recorded and nothing is drawn yet.
        if (Surface().IsInPath())
        {
            Surface().Path().AddEllipse(bounds);
            return;
        }
        // The fill is painted before the outline so the pen stroke lies on top of it.
        if (Surface().Brush() != null)
            Renderer().FillEllipse(Surface().Brush(), bounds);
        if (Surface().Pen() != null)
            Renderer().DrawEllipse(Surface().Pen(), bounds);
    }

    private void DrawRectangle(nint recordPtr)
    {
        System.Type recordType = typeof(RectRecord);
        RectRecord record = (RectRecord)ReadStructure(recordPtr, recordType);
        System.Drawing.RectangleF bounds = ToDeviceRect(ObjectRef.ToRectangleF(record.Bounds));
        // A one-element array is used because FillRectangles and DrawRectangles take rectangle
        // arrays.
        System.Drawing.RectangleF[] rects = new System.Drawing.RectangleF[] { bounds };
        if (Surface().IsInPath())
        {
            Surface().Path().AddRectangle(bounds);
            return;
        }
        if (Surface().Brush() != null)
            Renderer().FillRectangles(Surface().Brush(), rects);
        if (Surface().Pen() != null)
            Renderer().DrawRectangles(Surface().Pen(), rects);
    }

    private void DrawRoundRect(nint recordPtr)
    {
        System.Type recordType = typeof(RoundRectRecord);
        RoundRectRecord record = (RoundRectRecord)ReadStructure(recordPtr, recordType);
        // Corner holds the full width and height of the corner ellipse, so the straight edges stop
        // half that distance from each corner. A 20x10 corner gives radii 10 and 5 before scaling.
        float radiusX = record.Corner.Width / 2f;
        float radiusY = record.Corner.Height / 2f;
        System.Drawing.RectangleF bounds = ObjectRef.ToRectangleF(record.Bounds);
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        radiusX = ScaleWidth(radiusX);
        radiusY = ScaleHeight(radiusY);
        bounds = ToDeviceRect(bounds);
        float cornerWidth = ScaleWidth((float)record.Corner.Width);
        float cornerHeight = ScaleHeight((float)record.Corner.Height);
        // The outline is built clockwise from the left edge. Each straight edge is followed by a
        // quarter arc at 180°, -90°, 0° and 90° in turn, each fitted into a corner box of
        // cornerWidth by cornerHeight.
        path.AddLine(bounds.X, bounds.Bottom - radiusY, bounds.X, bounds.Y + radiusY);
        path.AddArc(bounds.X, bounds.Y, cornerWidth, cornerHeight, 180, 90);
        path.AddLine(bounds.X + radiusX, bounds.Y, bounds.Right - radiusX, bounds.Y);
        path.AddArc(bounds.Right - cornerWidth, bounds.Y, cornerWidth, cornerHeight, -90, 90);
        path.AddLine(bounds.Right, bounds.Y + radiusY, bounds.Right, bounds.Bottom - radiusY);
        path.AddArc(bounds.Right - cornerWidth, bounds.Bottom - cornerHeight, cornerWidth, cornerHeight, 0, 90);
        path.AddLine(bounds.Right - radiusX, bounds.Bottom, bounds.X + radiusX, bounds.Bottom);
        path.AddArc(bounds.X, bounds.Bottom - cornerHeight, cornerWidth, cornerHeight, 90, 90);
        if (Surface().IsInPath())
        {
            Surface().Path().AddPath(path, false);
        }
        else
        {
            if (Surface().Brush() != null)
                Renderer().FillPath(Surface().Brush(), path);
            if (Surface().Pen() != null)
                Renderer().DrawPath(Surface().Pen(), path);
        }
        // The temporary path is disposed after being drawn or appended to the surface path.
        path.Dispose();
    }

    /// <summary>
    /// Draws a chord: an elliptical arc between two radial points whose ends are joined by a
    /// straight line.
    /// </summary>
    private void DrawChord(nint recordPtr)
    {
        System.Type recordType = typeof(RadialArcRecord);
        RadialArcRecord record = (RadialArcRecord)ReadStructure(recordPtr, recordType);
        System.Drawing.RectangleF bounds = ToDeviceRect(ObjectRef.ToRectangleF(record.Bounds));
        float centerX = (bounds.Left + bounds.Right) / 2f;
        float centerY = (bounds.Top + bounds.Bottom) / 2f;
        System.Drawing.PointF start = ToDevicePoint(ChildEntry.ToPointF(record.Start));
        System.Drawing.PointF end = ToDevicePoint(ChildEntry.ToPointF(record.End));
        // GetAngle turns each radial point into an angle about the center of the bounds. The sweep
        // is end minus start, forced negative so the arc runs counterclockwise on screen as in
        // GDI. Start 30 and end 120 give 90, then -270. Equal angles give 0, then -360, which is
        // the full ellipse.
        float startAngle = GetAngle(centerX, centerY, start.X, start.Y);
        float sweepAngle = GetAngle(centerX, centerY, end.X, end.Y);
        sweepAngle -= startAngle;
        if (sweepAngle >= 0)
            sweepAngle -= 360;
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        path.AddArc(bounds, startAngle, sweepAngle);
        // Closing the figure adds the straight segment that joins the arc's two ends.
        path.CloseFigure();
        if (Surface().IsInPath())
        {
            Surface().Path().AddPath(path, false);
        }
        else
        {
            if (Surface().Brush() != null)
                Renderer().FillPath(Surface().Brush(), path);
            if (Surface().Pen() != null)
                Renderer().DrawPath(Surface().Pen(), path);
        }
        path.Dispose();
    }

    private void DrawPie(nint recordPtr)
    {
        System.Type recordType = typeof(RadialArcRecord);
        RadialArcRecord record = (RadialArcRecord)ReadStructure(recordPtr, recordType);
        // The bounds are truncated to whole device units here. The center and both angles are
        // therefore taken from the integer rectangle.
        System.Drawing.Rectangle bounds = System.Drawing.Rectangle.Truncate(ToDeviceRect(ObjectRef.ToRectangleF(record.Bounds)));
        float centerX = (bounds.Left + bounds.Right) / 2f;
        float centerY = (bounds.Top + bounds.Bottom) / 2f;
        System.Drawing.PointF start = ToDevicePoint(ChildEntry.ToPointF(record.Start));
        System.Drawing.PointF end = ToDevicePoint(ChildEntry.ToPointF(record.End));
        float startAngle = GetAngle(centerX, centerY, start.X, start.Y);
        float sweepAngle = GetAngle(centerX, centerY, end.X, end.Y);
        sweepAngle -= startAngle;
        if (sweepAngle >= 0)
            sweepAngle -= 360;
        if (Surface().IsInPath())
        {
            Surface().Path().AddPie(bounds, startAngle, sweepAngle);
            return;
        }
        if (Surface().Brush() != null)
            Renderer().FillPie(Surface().Brush(), (float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height, startAngle, sweepAngle);
        if (Surface().Pen() != null)
            Renderer().DrawPie(Surface().Pen(), (System.Drawing.RectangleF)bounds, startAngle, sweepAngle);
    }

    /// <summary>
    /// Draws an arc from the start and end radials. When arcTo is set, it first draws a line from
    /// the current position to where the start radial meets the ellipse.
    /// </summary>
    private void DrawArc(nint recordPtr, bool arcTo)
    {
        System.Type recordType = typeof(RadialArcRecord);
        RadialArcRecord record = (RadialArcRecord)ReadStructure(recordPtr, recordType);
        System.Drawing.RectangleF bounds = ToDeviceRect(ObjectRef.ToRectangleF(record.Bounds));
        float centerX = (bounds.Left + bounds.Right) / 2f;
        float centerY = (bounds.Top + bounds.Bottom) / 2f;
        System.Drawing.PointF start = ToDevicePoint(ChildEntry.ToPointF(record.Start));
        System.Drawing.PointF end = ToDevicePoint(ChildEntry.ToPointF(record.End));
        float startAngle = GetAngle(centerX, centerY, start.X, start.Y);
        float sweepAngle = GetAngle(centerX, centerY, end.X, end.Y);
        sweepAngle -= startAngle;
        if (sweepAngle >= 0)
            sweepAngle -= 360;
        System.Drawing.PointF lineStart = System.Drawing.PointF.Empty;
        System.Drawing.PointF lineEnd = System.Drawing.PointF.Empty;
        if (arcTo)
        {
            lineStart = ToDevicePoint(Surface().GetCurrentPosition());
            // The ellipse point is found in logical coordinates, from the record's bounds and
            // start point, and only then converted to device space.
            lineEnd = GetEllipsePoint(ObjectRef.ToRectangle(record.Bounds), ChildEntry.ToPoint(record.Start));
            lineEnd = ToDevicePoint(lineEnd);
        }
        if (Surface().IsInPath())
        {
            if (arcTo)
                Surface().Path().AddLine(lineStart, lineEnd);
            Surface().Path().AddArc(bounds, startAngle, sweepAngle);
        }
        else if (Surface().Pen() != null)
        {
            if (arcTo)
            {
                System.Drawing.PointF[] points = new System.Drawing.PointF[] { lineStart, lineEnd };
                Renderer().DrawLines(Surface().Pen(), points);
            }
            Renderer().DrawArc(Surface().Pen(), bounds, startAngle, sweepAngle);
        }
        // The native Arc and ArcTo calls take the record's raw logical coordinates, not the
        // converted device ones, so the device context applies its own mapping.
        System.Drawing.Point startPoint = ChildEntry.ToPoint(record.Start);
        System.Drawing.Point endPoint = ChildEntry.ToPoint(record.End);
        if (arcTo)
        {
            GdiNative.ArcTo(Surface().Hdc(), record.Bounds.Left, record.Bounds.Top, record.Bounds.Right, record.Bounds.Bottom, startPoint.X, startPoint.Y, endPoint.X, endPoint.Y);
            return;
        }
        GdiNative.Arc(Surface().Hdc(), record.Bounds.Left, record.Bounds.Top, record.Bounds.Right, record.Bounds.Bottom, startPoint.X, startPoint.Y, endPoint.X, endPoint.Y);
    }

    private void CloseFigure2(nint recordPtr)
    {
        // Only acts while a path bracket is open. It closes the current figure in both the managed
        // path and the native path.
        if (!Surface().IsInPath())
            return;
        Surface().Path().CloseFigure();
        GdiNative.CloseFigure(Surface().Hdc());
    }

    private void FillPath(nint recordPtr)
    {
        System.Type recordType = typeof(PathRecord);
        ReadStructure(recordPtr, recordType);
        // Draws only when a path exists and its bracket has been closed. All figures are closed
        // first so every subpath is filled as a closed shape.
        if (Surface().Path() != null && !Surface().IsInPath())
        {
            Surface().Path().CloseAllFigures();
            if (Surface().Brush() != null)
            {
                // The fill rule comes from the surface's polygon fill mode, so alternate and
                // winding filling match GDI.
                Surface().Path().FillMode = Surface().PolyFillMode();
                Renderer().FillPath(Surface().Brush(), Surface().Path());
            }
        }
        // The native fill runs whether or not the managed path was drawn, and the stored path is
        // cleared afterwards in every case.
        GdiNative.FillPath(Surface().Hdc());
        Surface().SetPath((System.Drawing.Drawing2D.GraphicsPath)null);
    }

    private void StrokeAndFillPath(nint recordPtr)
    {
        System.Type recordType = typeof(PathRecord);
        ReadStructure(recordPtr, recordType);
        if (Surface().Path() != null && !Surface().IsInPath())
        {
            Surface().Path().CloseAllFigures();
            // The fill mode is set before filling. The outline is then drawn over the fill with
            // the same closed path.
            Surface().Path().FillMode = Surface().PolyFillMode();
            if (Surface().Brush() != null)
                Renderer().FillPath(Surface().Brush(), Surface().Path());
            if (Surface().Pen() != null)
                Renderer().DrawPath(Surface().Pen(), Surface().Path());
        }
        GdiNative.StrokeAndFillPath(Surface().Hdc());
        Surface().SetPath((System.Drawing.Drawing2D.GraphicsPath)null);
    }

    private void StrokePath(nint recordPtr)
    {
        System.Type recordType = typeof(PathRecord);
        PathRecord record = (PathRecord)ReadStructure(recordPtr, recordType);
        // Besides needing a closed bracket and a pen, this handler also requires the record's
        // bounds to have a non-negative bottom. Figures are not closed here, so open subpaths are
        // stroked open.
        if (Surface().Path() != null && !Surface().IsInPath() && Surface().Pen() != null && record.Bounds.Bottom >= 0)
        {
            Surface().Path().FillMode = Surface().PolyFillMode();
            Renderer().DrawPath(Surface().Pen(), Surface().Path());
        }
        GdiNative.StrokePath(Surface().Hdc());
        // The stored path is cleared after stroking, so a later fill or stroke record finds no
        // path to draw.
        Surface().SetPath((System.Drawing.Drawing2D.GraphicsPath)null);
    }
}
