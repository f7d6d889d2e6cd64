/*
 * Plays back individual metafile records onto the renderer. Each handler marshals the raw record
 * pointer into a typed structure and moves its coordinates into device space. It then either
 * appends the geometry to the device context's open path or draws it on Context with the current
 * brush and pen. Several handlers also replay the record on the native device context handle,
 * keeping GDI's own current position, path, transform and modes in step. Shapes collect while a
 * path is open; the fill and stroke handlers use the path only once it is no longer open, and they
 * always clear it afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.Native;

internal partial class EmfRecordPlayer : GraphicsRendererBase
{
    /// <summary>
    /// Builds a managed Region from the rectangle list that follows the record header in data, then
    /// applies it as the clip. data must not be null; the record pointer supplies only the header
    /// fields.
    /// </summary>
    private void PlayClipRegionRecord(byte[] data, IntPtr record)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }
        Type typeFromHandle = typeof(ClipRegionRecord);
        object recordStructureObject = MarshalStructure(record, typeFromHandle);
        ClipRegionRecord clipRecord = (ClipRegionRecord)recordStructureObject;
        // The header's marshalled size is the byte offset in data where the rectangle list starts.
        int headerSize = Marshal.SizeOf(typeFromHandle);
        // A record with no region data returns early and leaves the current clip untouched.
        if (clipRecord.RegionDataSize <= 0)
        {
            return;
        }
        int rectCount = clipRecord.RegionData.Header.Count;
        int offset = headerSize;
        // Bytes to read are rectCount rectangles of four ints each, capped by what data holds
        // after the header. With IntSize of 4 and a count of 3 that is 48 bytes; if only 32 bytes
        // remain, the loop reads two rectangles.
        int length = Math.Min(rectCount * IntSize * 4, data.Length - offset);
        int rectSize = Marshal.SizeOf(typeof(BoundsHelper));
        Region region = new Region(Rectangle.Empty);
        // position only counts bytes in steps of rectSize, while ReadRect moves offset forward
        // itself through the ref argument.
        for (int position = 0; position < length; position += rectSize)
        {
            RectangleF rect = BoundsHelper.ToRectangleF(ReadRect(data, ref offset));
            // Each rectangle is merged into the growing region using the record's own mode; a mode
            // not listed leaves the region unchanged for that rectangle.
            switch ((COMBINE_RGN)clipRecord.Mode)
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
                    region.Union(rect);
                    break;
            }
        }
        COMBINE_RGN mode = (COMBINE_RGN)clipRecord.Mode;
        // RGN_COPY maps to Replace, and any other mode is cast by number to CombineMode for the
        // final merge with the existing clip.
        CombineMode combineMode = mode == COMBINE_RGN.RGN_COPY ? CombineMode.Replace : (CombineMode)(int)mode;
        Context.SetClip(region, combineMode);
        region.Dispose();
    }

    /// <summary>
    /// Passes the background mode straight to the native device context; no managed copy of it is
    /// kept here.
    /// </summary>
    private void PlaySetBkMode(IntPtr record)
    {
        Type typeFromHandle = typeof(ModeRecord);
        object recordStructureObject = MarshalStructure(record, typeFromHandle);
        ModeRecord modeRecord = (ModeRecord)recordStructureObject;
        GdiNative.SetBkMode(DeviceContext().GetHdc(), modeRecord.Mode);
    }

    /// <summary>
    /// The record's mode value is kept on the device context as text alignment flags.
    /// </summary>
    private void PlaySetTextAlign(IntPtr record)
    {
        Type typeFromHandle = typeof(ModeRecord);
        object recordStructureObject = MarshalStructure(record, typeFromHandle);
        ModeRecord modeRecord = (ModeRecord)recordStructureObject;
        TA_TEXT_ALIGN align = (TA_TEXT_ALIGN)modeRecord.Mode;
        DeviceContext().SetTextAlign(align);
    }

    private void PlaySetTextColor(IntPtr record)
    {
        Type typeFromHandle = typeof(ColorRecord);
        object recordStructureObject = MarshalStructure(record, typeFromHandle);
        ColorRecord colorRecord = (ColorRecord)recordStructureObject;
        // FromWin32 reads a COLORREF with red in the low byte, then green, then blue, so 0x0000FF
        // gives pure red.
        Color textColor = ColorTranslator.FromWin32(colorRecord.ColorRef);
        DeviceContext().SetTextColor(textColor);
    }

    private void PlaySetBkColor(IntPtr record)
    {
        Type typeFromHandle = typeof(ColorRecord);
        object recordStructureObject = MarshalStructure(record, typeFromHandle);
        ColorRecord colorRecord = (ColorRecord)recordStructureObject;
        Color backgroundColor = ColorTranslator.FromWin32(colorRecord.ColorRef);
        DeviceContext().SetBackgroundColor(backgroundColor);
    }

    /// <summary>
    /// Applies the record's transform to the native device context and reports failure through
    /// CheckLastError.
    /// </summary>
    private void PlaySetWorldTransform(IntPtr record)
    {
        Type typeFromHandle = typeof(WorldTransformRecord);
        object recordStructureObject = MarshalStructure(record, typeFromHandle);
        WorldTransformRecord transformRecord = (WorldTransformRecord)recordStructureObject;
        PrepareWorldTransform();
        bool flag = GdiNative.SetWorldTransform(DeviceContext().GetHdc(), ref transformRecord.Transform);
        CheckLastError(flag);
    }

    /// <summary>
    /// Builds a managed Pen from the record and stores it in the object table at the record's
    /// index, where later records can select it.
    /// </summary>
    private void PlayCreatePen(IntPtr record)
    {
        Type typeFromHandle = typeof(PenRecord2);
        object recordStructureObject = MarshalStructure(record, typeFromHandle);
        PenRecord2 penRecord = (PenRecord2)recordStructureObject;
        int colorRef = penRecord.Pen.ColorRef;
        Color color = ColorTranslator.FromWin32(colorRef);
        Pen pen = new Pen(color);
        Point width = PointConverter.ToPoint(penRecord.Pen.Width);
        // A zero width gives a one-unit pen. Otherwise the X width is scaled, so a logical width
        // of 3 becomes ScaleWidth(3).
        if (!width.IsEmpty)
        {
            pen.Width = ScaleWidth((float)width.X);
        }
        else
        {
            pen.Width = 1f;
        }
        PS_PEN_STYLE style = (PS_PEN_STYLE)(int)penRecord.Pen.Style;
        // PS_NULL draws nothing through a transparent colour, and PS_INSIDEFRAME keeps the solid
        // default. Other styles cast by number, since GDI's solid, dash, dot, dash-dot and
        // dash-dot-dot values 0 to 4 match DashStyle's order.
        if (style == PS_PEN_STYLE.PS_NULL)
        {
            pen.Color = Color.Transparent;
        }
        else if (style != PS_PEN_STYLE.PS_INSIDEFRAME)
        {
            DashStyle dashStyle = (DashStyle)(int)penRecord.Pen.Style;
            pen.DashStyle = dashStyle;
        }
        int index = penRecord.ObjectIndex;
        DeviceContext().ObjectTable().SetObject(pen, index);
    }

    /// <summary>
    /// Draws a line from the current position to the start of a circular arc, then the arc. The
    /// square bounds are centred on the origin: origin (10,20) with radius 5 gives (5,15,10,10).
    /// </summary>
    private void PlayAngleArc(IntPtr record)
    {
        object recordStructureObject = MarshalStructure(record, typeof(SizedPoint));
        SizedPoint arcRecord = (SizedPoint)recordStructureObject;
        int radius = arcRecord.Radius;
        RectangleF bounds = RectangleF.Empty;
        bounds.X = (float)(arcRecord.Origin.X - radius);
        bounds.Y = (float)(arcRecord.Origin.Y - radius);
        bounds.Width = (float)(2 * radius);
        bounds.Height = (float)(2 * radius);
        PointF startPoint = DeviceContext().GetCurrentPosition();
        // A native call with zero sweep moves the native current position to the arc's start
        // point. Reading the position before and after gives the ends of the connecting line.
        bool flag = GdiNative.AngleArc(DeviceContext().GetHdc(), arcRecord.Origin.X, arcRecord.Origin.Y, arcRecord.Radius, arcRecord.StartAngle, 0f);
        CheckLastError(flag);
        PointF endPoint = DeviceContext().GetCurrentPosition();
        // Angles are negated because GDI measures them counter-clockwise while GDI+ measures them
        // clockwise with y pointing down.
        float startAngle = -arcRecord.StartAngle;
        float sweepAngle = -arcRecord.Offset;
        bounds = TransformRectToDevice(bounds);
        startPoint = TransformPointToDevice(startPoint);
        endPoint = TransformPointToDevice(endPoint);
        if (DeviceContext().IsPathOpen())
        {
            DeviceContext().GetPath().AddLine(startPoint, endPoint);
            DeviceContext().GetPath().AddArc(bounds, startAngle, sweepAngle);
        }
        else if (DeviceContext().GetPen() != null)
        {
            PointF[] points = new PointF[] { startPoint, endPoint };
            Context.DrawLines(DeviceContext().GetPen(), points);
            Context.DrawArc(DeviceContext().GetPen(), bounds, startAngle, sweepAngle);
        }
        // Replays the full sweep natively so the native current position ends at the arc's end
        // point for later records.
        GdiNative.AngleArc(DeviceContext().GetHdc(), arcRecord.Origin.X, arcRecord.Origin.Y, radius, arcRecord.StartAngle, arcRecord.Offset);
    }

    /// <summary>
    /// While a path is open the ellipse is only added to it. Otherwise it is filled and then
    /// outlined, and each step is skipped when no brush or pen is selected.
    /// </summary>
    private void PlayEllipse(IntPtr record)
    {
        object recordStructureObject = MarshalStructure(record, typeof(RectRecord));
        RectRecord rectRecord = (RectRecord)recordStructureObject;
        RectangleF rectangle = TransformRectToDevice(BoundsHelper.ToRectangleF(rectRecord.Bounds));
        if (DeviceContext().IsPathOpen())
        {
            DeviceContext().GetPath().AddEllipse(rectangle);
            return;
        }
        if (DeviceContext().GetBrush() != null)
        {
            Context.FillEllipse(DeviceContext().GetBrush(), rectangle);
        }
        if (DeviceContext().GetPen() != null)
        {
            Context.DrawEllipse(DeviceContext().GetPen(), rectangle);
        }
    }

    /// <summary>
    /// Works like the ellipse handler; the one-element array suits the rectangle overloads of
    /// FillRectangles and DrawRectangles.
    /// </summary>
    private void PlayRectangle(IntPtr record)
    {
        object recordStructureObject = MarshalStructure(record, typeof(RectRecord));
        RectRecord rectRecord = (RectRecord)recordStructureObject;
        RectangleF rectangle = TransformRectToDevice(BoundsHelper.ToRectangleF(rectRecord.Bounds));
        RectangleF[] coords = new RectangleF[] { rectangle };
        if (DeviceContext().IsPathOpen())
        {
            DeviceContext().GetPath().AddRectangle(rectangle);
            return;
        }
        if (DeviceContext().GetBrush() != null)
        {
            Context.FillRectangles(DeviceContext().GetBrush(), coords);
        }
        if (DeviceContext().GetPen() != null)
        {
            Context.DrawRectangles(DeviceContext().GetPen(), coords);
        }
    }

    /// <summary>
    /// Builds a rounded rectangle path by hand: left edge, top-left corner, top edge, top-right
    /// corner, right edge, bottom-right corner, bottom edge, bottom-left corner. Value gives the
    /// corner ellipse's full width and height, so the radii are half of it.
    /// </summary>
    private void PlayRoundRect(IntPtr record)
    {
        object recordStructureObject = MarshalStructure(record, typeof(FieldPair));
        FieldPair roundRecord = (FieldPair)recordStructureObject;
        float radiusX = roundRecord.Value.Width / 2f;
        float radiusY = roundRecord.Value.Height / 2f;
        RectangleF bounds = BoundsHelper.ToRectangleF(roundRecord.Key);
        GraphicsPath graphicsPath = new GraphicsPath();
        radiusX = ScaleWidth(radiusX);
        radiusY = ScaleHeight(radiusY);
        bounds = TransformRectToDevice(bounds);
        float x = bounds.X;
        float y = bounds.Bottom - radiusY;
        float x2 = x;
        float y2 = bounds.Y + radiusY;
        graphicsPath.AddLine(x, y, x2, y2);
        float startAngle = 180f;
        float sweepAngle = 90f;
        RectangleF rect = RectangleF.Empty;
        rect.Location = bounds.Location;
        // Each corner arc uses a box the size of the whole corner ellipse. For bounds (0,0,100,50)
        // and a 20 by 10 corner, before scaling, the radii are 10 and 5 and the top-left arc sits
        // in (0,0,20,10).
        rect.Width = ScaleWidth((float)roundRecord.Value.Width);
        rect.Height = ScaleHeight((float)roundRecord.Value.Height);
        graphicsPath.AddArc(rect, startAngle, sweepAngle);
        float x3 = bounds.X + radiusX;
        float y3 = bounds.Y;
        float x4 = bounds.Right - radiusX;
        float y4 = y3;
        graphicsPath.AddLine(x3, y3, x4, y4);
        float startAngle2 = -90f;
        float sweepAngle2 = 90f;
        // The box is moved to each corner in turn before its 90-degree arc is added.
        rect.X = bounds.Right - rect.Width;
        rect.Y = bounds.Y;
        graphicsPath.AddArc(rect, startAngle2, sweepAngle2);
        float x5 = bounds.Right;
        float y5 = bounds.Y + radiusY;
        float x6 = x5;
        float y6 = bounds.Bottom - radiusY;
        graphicsPath.AddLine(x5, y5, x6, y6);
        float startAngle3 = 0f;
        float sweepAngle3 = 90f;
        rect.X = bounds.Right - rect.Width;
        rect.Y = bounds.Bottom - rect.Height;
        graphicsPath.AddArc(rect, startAngle3, sweepAngle3);
        float x7 = bounds.Right - radiusX;
        float y7 = bounds.Bottom;
        float x8 = bounds.X + radiusX;
        float y8 = y7;
        graphicsPath.AddLine(x7, y7, x8, y8);
        float startAngle4 = 90f;
        float sweepAngle4 = 90f;
        rect.X = bounds.X;
        rect.Y = bounds.Bottom - rect.Height;
        graphicsPath.AddArc(rect, startAngle4, sweepAngle4);
        // An open path receives the shape as a separate figure; otherwise it is filled, then
        // stroked.
        if (DeviceContext().IsPathOpen())
        {
            DeviceContext().GetPath().AddPath(graphicsPath, connect: false);
        }
        else
        {
            if (DeviceContext().GetBrush() != null)
            {
                Context.FillPath(DeviceContext().GetBrush(), graphicsPath);
            }
            if (DeviceContext().GetPen() != null)
            {
                Context.DrawPath(DeviceContext().GetPen(), graphicsPath);
            }
        }
        graphicsPath.Dispose();
    }

    /// <summary>
    /// Draws the arc between the two radial points as a closed figure, so its ends are joined by a
    /// straight chord. ComputeAngle gives the angle of a point seen from the centre.
    /// </summary>
    private void PlayArc(IntPtr record)
    {
        object recordStructureObject = MarshalStructure(record, typeof(GradientStop2));
        GradientStop2 arcRecord = (GradientStop2)recordStructureObject;
        RectangleF bounds = TransformRectToDevice(BoundsHelper.ToRectangleF(arcRecord.Position));
        float centerX = (float)(bounds.Left + bounds.Right) / 2f;
        float centerY = (float)(bounds.Top + bounds.Bottom) / 2f;
        PointF startPoint = TransformPointToDevice(PointConverter.ToPointF(arcRecord.StartColor));
        PointF endPoint = TransformPointToDevice(PointConverter.ToPointF(arcRecord.EndColor));
        float startAngle = ComputeAngle(centerX, centerY, startPoint.X, startPoint.Y);
        float sweepAngle = ComputeAngle(centerX, centerY, endPoint.X, endPoint.Y);
        // The sweep is made negative by taking 360 off when it is zero or more. From 90 to 0 it is
        // -90; from 0 to 90 it is 90, which becomes -270; equal angles give -360, a full ellipse.
        sweepAngle -= startAngle;
        if (sweepAngle >= 0f)
        {
            sweepAngle -= 360f;
        }
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddArc(bounds, startAngle, sweepAngle);
        graphicsPath.CloseFigure();
        if (DeviceContext().IsPathOpen())
        {
            DeviceContext().GetPath().AddPath(graphicsPath, connect: false);
        }
        else
        {
            if (DeviceContext().GetBrush() != null)
            {
                Context.FillPath(DeviceContext().GetBrush(), graphicsPath);
            }
            if (DeviceContext().GetPen() != null)
            {
                Context.DrawPath(DeviceContext().GetPen(), graphicsPath);
            }
        }
        graphicsPath.Dispose();
    }

    /// <summary>
    /// Uses the same angle steps as the arc, but the device bounds are first truncated to whole
    /// numbers, so the centre comes from integer edges.
    /// </summary>
    private void PlayPie(IntPtr record)
    {
        object recordStructureObject = MarshalStructure(record, typeof(GradientStop2));
        GradientStop2 pieRecord = (GradientStop2)recordStructureObject;
        Rectangle bounds = Rectangle.Truncate(TransformRectToDevice(BoundsHelper.ToRectangleF(pieRecord.Position)));
        float centerX = (bounds.Left + bounds.Right) / 2f;
        float centerY = (bounds.Top + bounds.Bottom) / 2f;
        PointF startPoint = TransformPointToDevice(PointConverter.ToPointF(pieRecord.StartColor));
        PointF endPoint = TransformPointToDevice(PointConverter.ToPointF(pieRecord.EndColor));
        float startAngle = ComputeAngle(centerX, centerY, startPoint.X, startPoint.Y);
        float sweepAngle = ComputeAngle(centerX, centerY, endPoint.X, endPoint.Y);
        sweepAngle -= startAngle;
        if (sweepAngle >= 0f)
        {
            sweepAngle -= 360f;
        }
        if (DeviceContext().IsPathOpen())
        {
            DeviceContext().GetPath().AddPie(bounds, startAngle, sweepAngle);
            return;
        }
        if (DeviceContext().GetBrush() != null)
        {
            Context.FillPie(DeviceContext().GetBrush(), (float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height, startAngle, sweepAngle);
        }
        if (DeviceContext().GetPen() != null)
        {
            Context.DrawPie(DeviceContext().GetPen(), (RectangleF)bounds, startAngle, sweepAngle);
        }
    }

    /// <summary>
    /// Handles both Arc and ArcTo. For ArcTo it first adds a line from the current position to the
    /// arc's start point on the ellipse, which GetEllipsePoint finds from the logical bounds and
    /// start radial.
    /// </summary>
    private void PlayArcRecord(IntPtr record, bool isArcTo)
    {
        object recordStructureObject = MarshalStructure(record, typeof(GradientStop2));
        GradientStop2 arcRecord = (GradientStop2)recordStructureObject;
        RectangleF bounds = TransformRectToDevice(BoundsHelper.ToRectangleF(arcRecord.Position));
        float centerX = (float)(bounds.Left + bounds.Right) / 2f;
        float centerY = (float)(bounds.Top + bounds.Bottom) / 2f;
        PointF startPoint = TransformPointToDevice(PointConverter.ToPointF(arcRecord.StartColor));
        PointF endPoint = TransformPointToDevice(PointConverter.ToPointF(arcRecord.EndColor));
        float startAngle = ComputeAngle(centerX, centerY, startPoint.X, startPoint.Y);
        float sweepAngle = ComputeAngle(centerX, centerY, endPoint.X, endPoint.Y);
        sweepAngle -= startAngle;
        if (sweepAngle >= 0f)
        {
            sweepAngle -= 360f;
        }
        PointF lineStart = PointF.Empty;
        PointF lineEnd = PointF.Empty;
        if (isArcTo)
        {
            lineStart = TransformPointToDevice(DeviceContext().GetCurrentPosition());
            lineEnd = GetEllipsePoint(BoundsHelper.ToRectangle(arcRecord.Position), PointConverter.ToPoint(arcRecord.StartColor));
            lineEnd = TransformPointToDevice(lineEnd);
        }
        // Geometry goes into the open path, or else is drawn with the pen. With no pen and no open
        // path nothing is drawn, though the native call below still runs.
        if (DeviceContext().IsPathOpen())
        {
            if (isArcTo)
            {
                DeviceContext().GetPath().AddLine(lineStart, lineEnd);
            }
            DeviceContext().GetPath().AddArc(bounds, startAngle, sweepAngle);
        }
        else if (DeviceContext().GetPen() != null)
        {
            if (isArcTo)
            {
                PointF[] points = new PointF[] { lineStart, lineEnd };
                Context.DrawLines(DeviceContext().GetPen(), points);
            }
            Context.DrawArc(DeviceContext().GetPen(), bounds, startAngle, sweepAngle);
        }
        // The native replay uses the record's logical coordinates; for ArcTo this also moves the
        // native current position to the arc's end.
        Point radialStart = PointConverter.ToPoint(arcRecord.StartColor);
        Point radialEnd = PointConverter.ToPoint(arcRecord.EndColor);
        if (isArcTo)
        {
            GdiNative.ArcTo(DeviceContext().GetHdc(), arcRecord.Position.Left, arcRecord.Position.Top, arcRecord.Position.Right, arcRecord.Position.Bottom, radialStart.X, radialStart.Y, radialEnd.X, radialEnd.Y);
            return;
        }
        GdiNative.Arc(DeviceContext().GetHdc(), arcRecord.Position.Left, arcRecord.Position.Top, arcRecord.Position.Right, arcRecord.Position.Bottom, radialStart.X, radialStart.Y, radialEnd.X, radialEnd.Y);
    }

    /// <summary>
    /// Does nothing unless a path is open; otherwise it closes the current figure in both the
    /// managed and native paths.
    /// </summary>
    private void PlayCloseFigure(IntPtr record)
    {
        if (!DeviceContext().IsPathOpen())
        {
            return;
        }
        DeviceContext().GetPath().CloseFigure();
        GdiNative.CloseFigure(DeviceContext().GetHdc());
    }

    /// <summary>
    /// The marshalled record is not used. The managed path is filled only when it exists and is no
    /// longer open, using the context's fill mode. The native call and the path reset always run.
    /// </summary>
    private void PlayFillPath(IntPtr record)
    {
        Type typeFromHandle = typeof(SingleRefHolder);
        MarshalStructure(record, typeFromHandle);
        if (DeviceContext().GetPath() != null && !DeviceContext().IsPathOpen())
        {
            DeviceContext().GetPath().CloseAllFigures();
            if (DeviceContext().GetBrush() != null)
            {
                DeviceContext().GetPath().FillMode = DeviceContext().GetFillMode();
                Context.FillPath(DeviceContext().GetBrush(), DeviceContext().GetPath());
            }
        }
        GdiNative.FillPath(DeviceContext().GetHdc());
        DeviceContext().SetPath(null);
    }

    /// <summary>
    /// Once the path is complete it is filled first and stroked second, so the outline draws on top
    /// of the fill.
    /// </summary>
    private void PlayStrokeAndFillPath(IntPtr record)
    {
        Type typeFromHandle = typeof(SingleRefHolder);
        MarshalStructure(record, typeFromHandle);
        if (DeviceContext().GetPath() != null && !DeviceContext().IsPathOpen())
        {
            DeviceContext().GetPath().CloseAllFigures();
            DeviceContext().GetPath().FillMode = DeviceContext().GetFillMode();
            if (DeviceContext().GetBrush() != null)
            {
                Context.FillPath(DeviceContext().GetBrush(), DeviceContext().GetPath());
            }
            if (DeviceContext().GetPen() != null)
            {
                Context.DrawPath(DeviceContext().GetPen(), DeviceContext().GetPath());
            }
        }
        GdiNative.StrokeAndFillPath(DeviceContext().GetHdc());
        DeviceContext().SetPath(null);
    }

    /// <summary>
    /// Strokes only when a finished path and a pen exist and the record's bounds have Bottom of
    /// zero or more. The native stroke and the path reset always run.
    /// </summary>
    private void PlayStrokePath(IntPtr record)
    {
        Type typeFromHandle = typeof(SingleRefHolder);
        object recordStructureObject = MarshalStructure(record, typeFromHandle);
        SingleRefHolder strokeRecord = (SingleRefHolder)recordStructureObject;
        if (DeviceContext().GetPath() != null
            && !DeviceContext().IsPathOpen()
            && DeviceContext().GetPen() != null
            && strokeRecord.Bounds.Bottom >= 0)
        {
            DeviceContext().GetPath().FillMode = DeviceContext().GetFillMode();
            Context.DrawPath(DeviceContext().GetPen(), DeviceContext().GetPath());
        }
        GdiNative.StrokePath(DeviceContext().GetHdc());
        DeviceContext().SetPath(null);
    }
}
