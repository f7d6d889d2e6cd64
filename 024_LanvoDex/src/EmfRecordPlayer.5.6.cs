/*
 * Replays EMF drawing and state records onto a GDI+ renderer and onto the graphics buffer's native
 * device context. Most methods read a fixed-layout record through ReadRecord, turn logical
 * coordinates into device space with the LogicalToDevice helpers, and then branch on IsInPath.
 * While a path bracket is open, geometry is appended to the buffer's GraphicsPath; otherwise it is
 * filled with the current brush and stroked with the current pen. Several methods also issue the
 * matching GDI call on the DC so that native state such as current position, transform and path
 * keeps pace. The path fill and stroke methods consume the collected path and clear it with
 * SetPath(null).
 */
using System;
using System.Runtime.InteropServices;

using System.Drawing;
using System.Drawing.Drawing2D;


internal partial class EmfRecordPlayer : EmfRecordBase
{

    private void PlayExtSelectClipRegion(byte[] data, IntPtr recordHandle)
    {
        RegionRecord record;
        Type type;
        int recordSize;
        int rectangleCount;
        int offset;
        int dataLength;
        int rectangleSize;
        Region region;
        int index;
        RectangleF rectangle;
        LanvoDex.Native.COMBINE_RGN combineMode;
        CombineMode clipMode;

        // The rectangle list is read from the raw record bytes in data, which continue past the
        // fixed RegionRecord structure.
        if (data == null)
        {
            throw new ArgumentNullException();
        }

        type = typeof(RegionRecord);
        record = (RegionRecord)ReadRecord(recordHandle, type);
        recordSize = Marshal.SizeOf(type);

        // With no region data there is nothing to combine, so the current clip is left unchanged.
        if (record.RegionDataSize <= 0)
        {
            return;
        }

        rectangleCount = record.RegionData.Header.RectangleCount;
        offset = recordSize;
        // The byte span covers rectangleCount rectangles of RectangleFieldCount 4-byte fields,
        // capped at the bytes left after the fixed header. For example, if 3 rectangles of 4
        // fields claim 48 bytes but only 32 remain, 32 is used, so the loop never reads past the
        // end of data.
        dataLength = Math.Min(rectangleCount * EmfRecordBase.RectangleFieldCount * 4, data.Length - offset);
        rectangleSize = Marshal.SizeOf(typeof(BoundsRecord));
        region = new Region(Rectangle.Empty);

        // Each pass reads one BoundsRecord at offset, which ReadBounds advances, and folds it into
        // region using the record's combine mode; RGN_COPY instead resets region to empty.
        for (index = 0; index < dataLength; index += rectangleSize)
        {
            rectangle = BoundsRecord.ToRectangleF(ReadBounds(data, ref offset));
            switch ((LanvoDex.Native.COMBINE_RGN)record.Mode)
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

        // RGN_COPY maps to CombineMode.Replace, and every other mode is cast by number, which
        // relies on the COMBINE_RGN values matching the CombineMode members.
        combineMode = (LanvoDex.Native.COMBINE_RGN)record.Mode;
        if (combineMode == LanvoDex.Native.COMBINE_RGN.RGN_COPY)
        {
            clipMode = CombineMode.Replace;
        }
        else
        {
            clipMode = (CombineMode)(int)combineMode;
        }

        // The region is created locally and disposed once it has been handed to SetClip.
        GetRenderer().SetClip(region, clipMode);
        region.Dispose();
    }

    private void PlaySetBkMode(IntPtr recordHandle)
    {
        // Only the native DC's background mode changes; the raw mode value is passed through
        // unchanged.
        ModeRecord record = (ModeRecord)ReadRecord(recordHandle, typeof(ModeRecord));

        GdiNative.SetBkMode(GetGraphicsBuffer().GetDC(), record.Mode);
    }

    private void PlaySetTextAlign(IntPtr recordHandle)
    {
        ModeRecord record = (ModeRecord)ReadRecord(recordHandle, typeof(ModeRecord));

        // The alignment flags are kept on the graphics buffer, where text output records can read
        // them.
        LanvoDex.Native.TA_TEXT_ALIGN flags = (LanvoDex.Native.TA_TEXT_ALIGN)record.Mode;
        GetGraphicsBuffer().SetTextAlign(flags);
    }

    private void PlaySetTextColor(IntPtr recordHandle)
    {
        ColorRecord record;
        Color color;

        record = (ColorRecord)ReadRecord(recordHandle, typeof(ColorRecord));

        // FromWin32 reads the value as a Win32 COLORREF with red in the low byte.
        color = ColorTranslator.FromWin32(record.Color);
        GetGraphicsBuffer().SetTextColor(color);
    }

    private void PlaySetBkColor(IntPtr recordHandle)
    {
        ColorRecord record;
        Color color;

        record = (ColorRecord)ReadRecord(recordHandle, typeof(ColorRecord));

        // The same COLORREF conversion as the text colour, stored as the buffer's background
        // colour.
        color = ColorTranslator.FromWin32(record.Color);
        GetGraphicsBuffer().SetBackgroundColor(color);
    }

    private void PlaySetWorldTransform(IntPtr recordHandle)
    {
        WorldTransformRecord record;

        record = (WorldTransformRecord)ReadRecord(recordHandle, typeof(WorldTransformRecord));

        // GDI accepts SetWorldTransform only on a DC in advanced graphics mode, so that mode is
        // set first; CheckReturn then handles a failed call.
        SetAdvancedGraphicsMode();
        bool success = GdiNative.SetWorldTransform(GetGraphicsBuffer().GetDC(), ref record.Transform);
        EmfRecordBase.CheckReturn(success);
    }

    private void PlayCreatePen(IntPtr recordHandle)
    {
        PenRecord record;

        record = (PenRecord)ReadRecord(recordHandle, typeof(PenRecord));

        // Read in 32-bit ARGB color
        int argbColor = record.LogPen.Color;
        // Despite the ARGB wording above, FromWin32 interprets the value as a COLORREF.
        Color color = ColorTranslator.FromWin32(argbColor);

        // Create pen
        Pen pen = new Pen(color);

        // Convert pen width
        Point size = NativePoint.ToPoint(record.LogPen.Width);

        // Only the X component of the width is used. A width of (0,0) makes Point.IsEmpty true and
        // falls back to a 1-unit pen.
        if (!size.IsEmpty)
        {
            // The logical width is scaled into device units so lines keep their thickness under
            // the mapping.
            pen.Width = LogicalToDeviceWidth((float)size.X);
        }
        else
        {
            pen.Width = 1.0f;
        }

        // Pen style
        LanvoDex.Native.PS_PEN_STYLE penStyle = (LanvoDex.Native.PS_PEN_STYLE)(int)record.LogPen.Style;

        // A null pen becomes a transparent pen rather than no pen, so the object table still holds
        // a Pen and drawing with it leaves no visible mark.
        if (penStyle == LanvoDex.Native.PS_PEN_STYLE.PS_NULL)
        {
            pen.Color = Color.Transparent;
        }
        else if (penStyle != LanvoDex.Native.PS_PEN_STYLE.PS_INSIDEFRAME)
        {
            // The styles from PS_SOLID to PS_DASHDOTDOT share their numeric values with the
            // DashStyle members from Solid to DashDotDot, so a cast maps them. PS_INSIDEFRAME
            // keeps the default solid style.
            DashStyle dashStyle = (DashStyle)(int)record.LogPen.Style;
            pen.DashStyle = dashStyle;
        }

        // Storing the pen at ObjectIndex lets later select records refer to it by that index.
        GetGraphicsBuffer().GetObjectTable().SetObject(pen, record.ObjectIndex);
    }

    private void PlayAngleArc(IntPtr recordHandle)
    {
        ArcRecord record = (ArcRecord)ReadRecord(recordHandle, typeof(ArcRecord));

        int radius = record.Radius;
        RectangleF rectangle = RectangleF.Empty;

        // The bounding square of the circle; centre (100,50) with radius 20 gives X 80, Y 30 and a
        // size of 40 by 40.
        rectangle.X = (float)(record.Center.X - radius);
        rectangle.Y = (float)(record.Center.Y - radius);
        rectangle.Width = (float)(2 * radius);
        rectangle.Height = (float)(2 * radius);

        // A native AngleArc with zero sweep moves the DC's current position from its old point to
        // the arc's start. Reading the position before and after gives the connecting line segment
        // in logical units.
        PointF start = GetGraphicsBuffer().GetCurrentPosition();
        bool isSuccess = GdiNative.AngleArc(GetGraphicsBuffer().GetDC(),
                                            record.Center.X,
                                            record.Center.Y,
                                            record.Radius,
                                            record.StartAngle,
                                            0f);
        EmfRecordBase.CheckReturn(isSuccess);
        PointF finish = GetGraphicsBuffer().GetCurrentPosition();

        // GDI's AngleArc measures angles counterclockwise, while GDI+ with y pointing down
        // measures them clockwise, so both angles are negated.
        float degrees = -record.StartAngle;
        float sweepDegrees = -record.SweepAngle;

        rectangle = LogicalToDeviceRectangle(rectangle);
        start = LogicalToDevicePoint(start);
        finish = LogicalToDevicePoint(finish);

        // Inside a path the connecting line and the arc are appended; otherwise they are drawn
        // only when a pen is selected.
        if (GetGraphicsBuffer().IsInPath())
        {
            GetGraphicsBuffer().GetPath().AddLine(start, finish);
            GetGraphicsBuffer().GetPath().AddArc(rectangle, degrees, sweepDegrees);
        }
        else if (GetGraphicsBuffer().GetPen() != null)
        {
            PointF[] points = new PointF[] { start, finish };
            GetRenderer().DrawLines(GetGraphicsBuffer().GetPen(), points);
            GetRenderer().DrawArc(GetGraphicsBuffer().GetPen(), rectangle, degrees, sweepDegrees);
        }

        // A second native call with the full sweep leaves the DC's current position at the arc's
        // end, where later records expect it.
        GdiNative.AngleArc(GetGraphicsBuffer().GetDC(),
                           record.Center.X,
                           record.Center.Y,
                           radius,
                           record.StartAngle,
                           record.SweepAngle);
    }

    private void PlayEllipse(IntPtr recordHandle)
    {
        BoundsRecord2 record = (BoundsRecord2)ReadRecord(recordHandle, typeof(BoundsRecord2));

        RectangleF box = LogicalToDeviceRectangle(BoundsRecord.ToRectangleF(record.Bounds));

        // Inside a path the ellipse is only recorded and nothing is drawn. Otherwise it is filled
        // first and outlined second, so the outline lies on top, and each step is skipped when no
        // brush or pen is selected.
        if (GetGraphicsBuffer().IsInPath())
        {
            GetGraphicsBuffer().GetPath().AddEllipse(box);
            return;
        }

        if (GetGraphicsBuffer().GetBrush() != null)
        {
            GetRenderer().FillEllipse(GetGraphicsBuffer().GetBrush(), box);
        }

        if (GetGraphicsBuffer().GetPen() != null)
        {
            GetRenderer().DrawEllipse(GetGraphicsBuffer().GetPen(), box);
        }
    }

    private void PlayRectangle(IntPtr recordHandle)
    {
        BoundsRecord2 record = (BoundsRecord2)ReadRecord(recordHandle, typeof(BoundsRecord2));

        RectangleF box = LogicalToDeviceRectangle(BoundsRecord.ToRectangleF(record.Bounds));
        // The single box is wrapped in an array because FillRectangles and DrawRectangles take
        // arrays.
        RectangleF[] boxes = new RectangleF[] { box };

        if (GetGraphicsBuffer().IsInPath())
        {
            GetGraphicsBuffer().GetPath().AddRectangle(box);
            return;
        }

        if (GetGraphicsBuffer().GetBrush() != null)
        {
            GetRenderer().FillRectangles(GetGraphicsBuffer().GetBrush(), boxes);
        }

        if (GetGraphicsBuffer().GetPen() != null)
        {
            GetRenderer().DrawRectangles(GetGraphicsBuffer().GetPen(), boxes);
        }
    }

    private void PlayRoundRect(IntPtr recordHandle)
    {
        RoundRectRecord record;
        GraphicsPath path;
        float cornerWidth, cornerHeight;
        RectangleF box;
        float startX, startY, endX, endY;
        float startAngle, sweepAngle;
        RectangleF bounds;

        record = (RoundRectRecord)ReadRecord(recordHandle, typeof(RoundRectRecord));

        // Corner holds the full width and height of the corner ellipse, so halving them gives the
        // inset from each corner to the start of the straight edges.
        cornerWidth = record.Corner.Width / 2f;
        cornerHeight = record.Corner.Height / 2f;
        box = BoundsRecord.ToRectangleF(record.Bounds);

        path = new GraphicsPath();

        // The radii and box are converted to device units before the outline is built, so all
        // segments share one space.
        cornerWidth = LogicalToDeviceWidth(cornerWidth);
        cornerHeight = LogicalToDeviceHeight(cornerHeight);
        box = LogicalToDeviceRectangle(box);

        // Left edge
        startX = box.X;
        startY = box.Bottom - cornerHeight;
        endX = startX;
        endY = box.Y + cornerHeight;
        // The figure is built from the bottom of the left edge upward, then clockwise on screen
        // around the box. GraphicsPath joins each new segment to the previous one, so the result
        // is one connected figure. For a device box of 0,0,100,60 with a 20 by 10 corner, this
        // edge runs from (0,55) to (0,5).
        path.AddLine(startX, startY, endX, endY);

        // Arc: left top
        startAngle = 180;
        sweepAngle = 90;
        bounds = RectangleF.Empty;
        bounds.Location = box.Location;
        // The arc bounds use the full corner size, twice the radius, and are moved to each corner
        // in turn below.
        bounds.Width = LogicalToDeviceWidth((float)record.Corner.Width);
        bounds.Height = LogicalToDeviceHeight((float)record.Corner.Height);
        path.AddArc(bounds, startAngle, sweepAngle);

        // Top edge
        startX = box.X + cornerWidth;
        startY = box.Y;
        endX = box.Right - cornerWidth;
        endY = startY;
        path.AddLine(startX, startY, endX, endY);

        // Arc: right top
        startAngle = -90;
        sweepAngle = 90;
        // Right-hand arcs are placed so the bounds end at the box's right side, and bottom arcs so
        // they end at its bottom.
        bounds.X = box.Right - bounds.Width;
        bounds.Y = box.Y;
        path.AddArc(bounds, startAngle, sweepAngle);

        // Right edge
        startX = box.Right;
        startY = box.Y + cornerHeight;
        endX = startX;
        endY = box.Bottom - cornerHeight;
        path.AddLine(startX, startY, endX, endY);

        // Arc: right bottom
        startAngle = 0;
        sweepAngle = 90;
        bounds.X = box.Right - bounds.Width;
        bounds.Y = box.Bottom - bounds.Height;
        path.AddArc(bounds, startAngle, sweepAngle);

        // Bottom edge
        startX = box.Right - cornerWidth;
        startY = box.Bottom;
        endX = box.X + cornerWidth;
        endY = startY;
        path.AddLine(startX, startY, endX, endY);

        // Arc: left bottom
        startAngle = 90;
        sweepAngle = 90;
        bounds.X = box.X;
        bounds.Y = box.Bottom - bounds.Height;
        path.AddArc(bounds, startAngle, sweepAngle);

        if (GetGraphicsBuffer().IsInPath())
        {
            // Passing false starts the rounded rectangle as a new figure instead of joining it to
            // the path's last point.
            GetGraphicsBuffer().GetPath().AddPath(path, false);
        }
        else
        {
            if (GetGraphicsBuffer().GetBrush() != null)
            {
                GetRenderer().FillPath(GetGraphicsBuffer().GetBrush(), path);
            }

            if (GetGraphicsBuffer().GetPen() != null)
            {
                GetRenderer().DrawPath(GetGraphicsBuffer().GetPen(), path);
            }
        }

        // The temporary path is owned here and disposed on every route through the method.
        path.Dispose();
    }

    private void PlayChord(IntPtr recordHandle)
    {
        PieRecord record;
        RectangleF rectangle;
        float centerX, centerY;
        PointF start, finish;
        float degrees, sweepDegrees;
        GraphicsPath path;

        record = (PieRecord)ReadRecord(recordHandle, typeof(PieRecord));

        rectangle = LogicalToDeviceRectangle(BoundsRecord.ToRectangleF(record.Box));
        // The centre is the midpoint of the device-space bounding box, and the start and end
        // radials are measured from it.
        centerX = (float)(rectangle.Left + rectangle.Right) / 2f;
        centerY = (float)(rectangle.Top + rectangle.Bottom) / 2f;

        start = LogicalToDevicePoint(NativePoint.ToPointF(record.Start));
        finish = LogicalToDevicePoint(NativePoint.ToPointF(record.End));

        degrees = GetAngle(centerX, centerY, start.X, start.Y);
        sweepDegrees = GetAngle(centerX, centerY, finish.X, finish.Y);
        // The sweep is the end angle minus the start angle, forced negative so the arc runs
        // counterclockwise on screen. Start 30 and end 120 give 90, which becomes -270; start 120
        // and end 30 give -90, which is kept. Equal angles give 0, which becomes -360, a full
        // ellipse.
        sweepDegrees -= degrees;

        if (sweepDegrees >= 0f)
        {
            sweepDegrees -= 360f;
        }

        path = new GraphicsPath();
        path.AddArc(rectangle, degrees, sweepDegrees);
        // Closing the figure adds the straight chord between the two ends of the arc.
        path.CloseFigure();

        if (GetGraphicsBuffer().IsInPath())
        {
            GetGraphicsBuffer().GetPath().AddPath(path, false);
        }
        else
        {
            if (GetGraphicsBuffer().GetBrush() != null)
            {
                GetRenderer().FillPath(GetGraphicsBuffer().GetBrush(), path);
            }

            if (GetGraphicsBuffer().GetPen() != null)
            {
                GetRenderer().DrawPath(GetGraphicsBuffer().GetPen(), path);
            }
        }

        path.Dispose();
    }

    private void PlayPie(IntPtr recordHandle)
    {
        PieRecord record;
        Rectangle rectangle;
        float centerX, centerY;
        PointF start, finish;
        float degrees, sweepDegrees;

        record = (PieRecord)ReadRecord(recordHandle, typeof(PieRecord));

        // Truncating drops the fractional parts, so the centre, the pie and its fill all use
        // integer device coordinates; AddPie takes this Rectangle directly.
        rectangle = Rectangle.Truncate(LogicalToDeviceRectangle(BoundsRecord.ToRectangleF(record.Box)));
        centerX = (rectangle.Left + rectangle.Right) / 2f;
        centerY = (rectangle.Top + rectangle.Bottom) / 2f;

        start = LogicalToDevicePoint(NativePoint.ToPointF(record.Start));
        finish = LogicalToDevicePoint(NativePoint.ToPointF(record.End));

        degrees = GetAngle(centerX, centerY, start.X, start.Y);
        sweepDegrees = GetAngle(centerX, centerY, finish.X, finish.Y);
        sweepDegrees -= degrees;

        if (sweepDegrees >= 0f)
        {
            sweepDegrees -= 360f;
        }

        if (GetGraphicsBuffer().IsInPath())
        {
            GetGraphicsBuffer().GetPath().AddPie(rectangle, degrees, sweepDegrees);
            return;
        }

        if (GetGraphicsBuffer().GetBrush() != null)
        {
            GetRenderer().FillPie(GetGraphicsBuffer().GetBrush(),
                                  (float)rectangle.X,
                                  (float)rectangle.Y,
                                  (float)rectangle.Width,
                                  (float)rectangle.Height,
                                  degrees,
                                  sweepDegrees);
        }

        if (GetGraphicsBuffer().GetPen() != null)
        {
            GetRenderer().DrawPie(GetGraphicsBuffer().GetPen(), (RectangleF)rectangle, degrees, sweepDegrees);
        }
    }

    private void PlayArc(IntPtr recordHandle, bool isArcTo)
    {
        PieRecord record;
        RectangleF rectangle;
        float centerX, centerY;
        PointF start, finish;
        float degrees, sweepDegrees;
        PointF lineStart, lineEnd;
        Point arcStart, arcEnd;

        record = (PieRecord)ReadRecord(recordHandle, typeof(PieRecord));

        rectangle = LogicalToDeviceRectangle(BoundsRecord.ToRectangleF(record.Box));
        centerX = (float)(rectangle.Left + rectangle.Right) / 2f;
        centerY = (float)(rectangle.Top + rectangle.Bottom) / 2f;

        start = LogicalToDevicePoint(NativePoint.ToPointF(record.Start));
        finish = LogicalToDevicePoint(NativePoint.ToPointF(record.End));

        degrees = GetAngle(centerX, centerY, start.X, start.Y);
        sweepDegrees = GetAngle(centerX, centerY, finish.X, finish.Y);
        sweepDegrees -= degrees;

        if (sweepDegrees >= 0f)
        {
            sweepDegrees -= 360f;
        }

        lineStart = PointF.Empty;
        lineEnd = PointF.Empty;

        // For ArcTo, a line runs from the current position to the arc's start. GetArcPoint finds
        // that start point on the logical box, and it is then converted to device space like the
        // current position.
        if (isArcTo)
        {
            lineStart = LogicalToDevicePoint(GetGraphicsBuffer().GetCurrentPosition());
            lineEnd = GetArcPoint(BoundsRecord.ToRectangle(record.Box), NativePoint.ToPoint(record.Start));
            lineEnd = LogicalToDevicePoint(lineEnd);
        }

        if (GetGraphicsBuffer().IsInPath())
        {
            if (isArcTo)
            {
                GetGraphicsBuffer().GetPath().AddLine(lineStart, lineEnd);
            }
            GetGraphicsBuffer().GetPath().AddArc(rectangle, degrees, sweepDegrees);
        }
        else if (GetGraphicsBuffer().GetPen() != null)
        {
            if (isArcTo)
            {
                PointF[] points = new PointF[] { lineStart, lineEnd };
                GetRenderer().DrawLines(GetGraphicsBuffer().GetPen(), points);
            }
            GetRenderer().DrawArc(GetGraphicsBuffer().GetPen(), rectangle, degrees, sweepDegrees);
        }

        // The native calls take the record's logical coordinates, because the DC applies its own
        // mapping.
        arcStart = NativePoint.ToPoint(record.Start);
        arcEnd = NativePoint.ToPoint(record.End);

        // Native ArcTo moves the DC's current position to the arc's end, while Arc leaves it
        // unchanged.
        if (isArcTo)
        {
            GdiNative.ArcTo(GetGraphicsBuffer().GetDC(),
                            record.Box.Left,
                            record.Box.Top,
                            record.Box.Right,
                            record.Box.Bottom,
                            arcStart.X,
                            arcStart.Y,
                            arcEnd.X,
                            arcEnd.Y);
            return;
        }

        GdiNative.Arc(GetGraphicsBuffer().GetDC(),
                      record.Box.Left,
                      record.Box.Top,
                      record.Box.Right,
                      record.Box.Bottom,
                      arcStart.X,
                      arcStart.Y,
                      arcEnd.X,
                      arcEnd.Y);
    }

    private void PlayCloseFigure(IntPtr recordHandle)
    {
        // The figure is closed in both the GDI+ path and the native path so the two stay in step;
        // outside a path bracket this does nothing.
        if (GetGraphicsBuffer().IsInPath())
        {
            GetGraphicsBuffer().GetPath().CloseFigure();
            GdiNative.CloseFigure(GetGraphicsBuffer().GetDC());
        }
    }

    private void PlayFillPath(IntPtr recordHandle)
    {
        ReadRecord(recordHandle, typeof(PathRecord));

        // The collected path is filled only when one exists and its bracket has ended. Every
        // figure is closed first, since a fill closes open figures, and the buffer's fill mode
        // sets how overlaps are filled.
        if (GetGraphicsBuffer().GetPath() != null && !GetGraphicsBuffer().IsInPath())
        {
            GetGraphicsBuffer().GetPath().CloseAllFigures();
            if (GetGraphicsBuffer().GetBrush() != null)
            {
                GetGraphicsBuffer().GetPath().FillMode = GetGraphicsBuffer().GetFillMode();
                GetRenderer().FillPath(GetGraphicsBuffer().GetBrush(), GetGraphicsBuffer().GetPath());
            }
        }

        // The native fill runs and the path is cleared even when nothing was drawn with GDI+, so
        // the next path starts empty.
        GdiNative.FillPath(GetGraphicsBuffer().GetDC());
        GetGraphicsBuffer().SetPath((GraphicsPath)null);
    }

    private void PlayStrokeAndFillPath(IntPtr recordHandle)
    {
        ReadRecord(recordHandle, typeof(PathRecord));

        if (GetGraphicsBuffer().GetPath() != null && !GetGraphicsBuffer().IsInPath())
        {
            GetGraphicsBuffer().GetPath().CloseAllFigures();
            // The fill comes before the stroke so the outline lies on top of the filled area.
            GetGraphicsBuffer().GetPath().FillMode = GetGraphicsBuffer().GetFillMode();

            if (GetGraphicsBuffer().GetBrush() != null)
            {
                GetRenderer().FillPath(GetGraphicsBuffer().GetBrush(), GetGraphicsBuffer().GetPath());
            }

            if (GetGraphicsBuffer().GetPen() != null)
            {
                GetRenderer().DrawPath(GetGraphicsBuffer().GetPen(), GetGraphicsBuffer().GetPath());
            }
        }

        GdiNative.StrokeAndFillPath(GetGraphicsBuffer().GetDC());
        GetGraphicsBuffer().SetPath((GraphicsPath)null);
    }

    private void PlayStrokePath(IntPtr recordHandle)
    {
        PathRecord record = (PathRecord)ReadRecord(recordHandle, typeof(PathRecord));

        // Stroking leaves open figures open, and it is skipped when no pen is selected or the
        // record's bounds have a negative bottom.
        if (GetGraphicsBuffer().GetPath() != null
            && !GetGraphicsBuffer().IsInPath()
            && GetGraphicsBuffer().GetPen() != null
            && record.Bounds.Bottom >= 0)
        {
            GetGraphicsBuffer().GetPath().FillMode = GetGraphicsBuffer().GetFillMode();
            GetRenderer().DrawPath(GetGraphicsBuffer().GetPen(), GetGraphicsBuffer().GetPath());
        }

        // As with the fills, the native stroke always runs and the path is then discarded.
        GdiNative.StrokePath(GetGraphicsBuffer().GetDC());
        GetGraphicsBuffer().SetPath((GraphicsPath)null);
    }
}
