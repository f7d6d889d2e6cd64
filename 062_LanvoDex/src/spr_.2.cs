/*
 * Replays recorded drawing records, one handler per record kind. Each handler reads its record
 * struct from the pointer with ᜀ(record, type). When ᜈ().ᜑ() is true, the handler adds its shape
 * to the path from ᜈ().ᜎ(). Otherwise it fills with ᜈ().ᜅ() and outlines with ᜈ().ᜂ() through ᜏ(),
 * skipping whichever is null. Handlers that affect native state also call the matching sprᭇ
 * function on ᜈ().ᜏ(), so later records see the same current position, mode or path.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.Native;

internal partial class spr᪹ : sprᦇ
{
    private void HandleExtSelectClipRgn(byte[] data, nint record)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\0!0@P`p忀⿐\u07e0₰ আ●\0!0@P`p忀⿐\u07e0₰ আ●", 15));
        }
        Type recordType = typeof(vx);
        vx clipRecord = (vx)ᜀ(record, recordType);
        int headerSize = Marshal.SizeOf(recordType);
        // A non-positive ᜀ ends the handler without building or applying any region.
        if (clipRecord.ᜀ <= 0)
        {
            return;
        }
        int rectCount = clipRecord.ᜂ.ᜀ.ᜂ;
        int offset = headerSize;
        // The byte budget is capped by what remains after the header, so the loop stops at the end
        // of data even if the rectangle count claims more.
        int length = Math.Min(rectCount * sprᦇ.flh * 4, data.Length - offset);
        int rectSize = Marshal.SizeOf(typeof(sprᵙ));
        Region region = new Region(Rectangle.Empty);
        for (int position = 0; position < length; position += rectSize)
        {
            // ᜀ(data, ref offset) receives offset by reference, so each pass reads the next
            // rectangle while position counts the bytes consumed.
            RectangleF rectF = sprᵙ.ᜁ(ᜀ(data, ref offset));
            switch ((COMBINE_RGN)clipRecord.ᜁ)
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
        COMBINE_RGN combineRgn = (COMBINE_RGN)clipRecord.ᜁ;
        // The Win32 combine codes 1 to 4 share their numbers with CombineMode (RGN_DIFF 4 becomes
        // Exclude 4), so a cast is enough for them. RGN_COPY, code 5, has no counterpart and is
        // mapped to Replace.
        CombineMode mode = combineRgn == COMBINE_RGN.RGN_COPY ? CombineMode.Replace : (CombineMode)(int)combineRgn;
        ᜏ().ᜀ(region, mode);
        // The region is created fresh for each record and released once it has been applied.
        region.Dispose();
    }

    private void HandleSetBkMode(nint record)
    {
        Type recordType = typeof(sprᢏ);
        sprᢏ modeRecord = (sprᢏ)ᜀ(record, recordType);
        sprᭇ.SetBkMode(ᜈ().ᜏ(), modeRecord.ᜀ);
    }

    private void HandleSetTextAlign(nint record)
    {
        Type recordType = typeof(sprᢏ);
        sprᢏ alignRecord = (sprᢏ)ᜀ(record, recordType);
        TA_TEXT_ALIGN textAlign = (TA_TEXT_ALIGN)alignRecord.ᜀ;
        ᜈ().ᜀ(textAlign);
    }

    private void HandleSetTextColor(nint record)
    {
        Type recordType = typeof(vy);
        vy colorRecord = (vy)ᜀ(record, recordType);
        // FromWin32 reads a COLORREF laid out as 0x00BBGGRR, so 0x000000FF gives red.
        Color color = ColorTranslator.FromWin32(colorRecord.ᜀ);
        ᜈ().ᜁ(color);
    }

    private void HandleSetBkColor(nint record)
    {
        Type recordType = typeof(vy);
        vy colorRecord = (vy)ᜀ(record, recordType);
        Color color = ColorTranslator.FromWin32(colorRecord.ᜀ);
        ᜈ().ᜀ(color);
    }

    private void HandleSetWorldTransform(nint record)
    {
        Type recordType = typeof(vz);
        vz transformRecord = (vz)ᜀ(record, recordType);
        ᜄ();
        bool result = sprᭇ.SetWorldTransform(ᜈ().ᜏ(), ref transformRecord.ᜀ);
        sprᦇ.ᜀ(result);
    }

    private void HandleCreatePen(nint record)
    {
        Type recordType = typeof(wa);
        wa penRecord = (wa)ᜀ(record, recordType);
        int win32Color = penRecord.ᜁ.ᜂ;
        Color color = ColorTranslator.FromWin32(win32Color);
        Pen pen = new Pen(color);
        // An empty width point, meaning zero, falls back to a one-unit pen. Otherwise X is scaled
        // by ᜄ.
        Point penWidth = spr᳷.ᜁ(penRecord.ᜁ.ᜁ);
        if (!penWidth.IsEmpty)
        {
            pen.Width = ᜄ((float)penWidth.X);
        }
        else
        {
            pen.Width = 1f;
        }
        PS_PEN_STYLE penStyle = (PS_PEN_STYLE)(int)penRecord.ᜁ.ᜀ;
        // PS_NULL must be tested first: its value 5 would cast to DashStyle.Custom. Styles 0 to 4
        // line up with Solid through DashDotDot, e.g. PS_DOT 2 becomes Dot.
        if (penStyle == PS_PEN_STYLE.PS_NULL)
        {
            pen.Color = Color.Transparent;
        }
        else if (penStyle != PS_PEN_STYLE.PS_INSIDEFRAME)
        {
            DashStyle dashStyle = (DashStyle)(int)penRecord.ᜁ.ᜀ;
            pen.DashStyle = dashStyle;
        }
        int objectIndex = penRecord.ᜀ;
        // The pen is stored under the record's object index.
        ᜈ().ᜇ().ᜀ(pen, objectIndex);
    }

    private void HandleAngleArc(nint record)
    {
        Type recordType = typeof(sprᡣ);
        sprᡣ arcRecord = (sprᡣ)ᜀ(record, recordType);
        int radius = arcRecord.ᜁ;
        RectangleF bounds = RectangleF.Empty;
        // Builds the circle's square bounds around the centre, e.g. centre (100,50) with radius 20
        // gives (80,30,40,40).
        bounds.X = arcRecord.ᜀ.ntl - radius;
        bounds.Y = arcRecord.ᜀ.ntm - radius;
        bounds.Width = 2 * radius;
        bounds.Height = 2 * radius;
        PointF lineStart = ᜈ().ᜃ();
        // A zero-sweep native call only moves the current position to the arc start. Reading the
        // position before and after it gives the straight segment that precedes the arc.
        bool result = sprᭇ.AngleArc(ᜈ().ᜏ(), arcRecord.ᜀ.ntl, arcRecord.ᜀ.ntm, arcRecord.ᜁ, arcRecord.ᜂ, 0f);
        sprᦇ.ᜀ(result);
        PointF lineEnd = ᜈ().ᜃ();
        // Both angles are negated because GDI measures them counterclockwise, while GraphicsPath
        // and Graphics arcs run clockwise.
        float startAngle = -arcRecord.ᜂ;
        float sweepAngle = -arcRecord.ᜃ;
        bounds = ᜁ(bounds);
        lineStart = ᜁ(lineStart);
        lineEnd = ᜁ(lineEnd);
        if (ᜈ().ᜑ())
        {
            ᜈ().ᜎ().AddLine(lineStart, lineEnd);
            ᜈ().ᜎ().AddArc(bounds, startAngle, sweepAngle);
        }
        else if (ᜈ().ᜂ() != null)
        {
            PointF[] points = new PointF[] { lineStart, lineEnd };
            ᜏ().ᜀ(ᜈ().ᜂ(), points);
            ᜏ().ᜁ(ᜈ().ᜂ(), bounds, startAngle, sweepAngle);
        }
        // The full call runs on the native side too, so its current position ends at the arc's end
        // for the next record.
        sprᭇ.AngleArc(ᜈ().ᜏ(), arcRecord.ᜀ.ntl, arcRecord.ᜀ.ntm, radius, arcRecord.ᜂ, arcRecord.ᜃ);
    }

    private void HandleEllipse(nint record)
    {
        Type recordType = typeof(sprៈ);
        sprៈ ellipseRecord = (sprៈ)ᜀ(record, recordType);
        RectangleF rectF = ᜁ(sprᵙ.ᜁ(ellipseRecord.ᜀ));
        if (ᜈ().ᜑ())
        {
            ᜈ().ᜎ().AddEllipse(rectF);
            return;
        }
        // Fill runs before outline, so the pen is drawn on top of the brush.
        if (ᜈ().ᜅ() != null)
        {
            ᜏ().ᜀ(ᜈ().ᜅ(), rectF);
        }
        if (ᜈ().ᜂ() != null)
        {
            ᜏ().ᜀ(ᜈ().ᜂ(), rectF);
        }
    }

    private void HandleRectangle(nint record)
    {
        Type recordType = typeof(sprៈ);
        sprៈ rectangleRecord = (sprៈ)ᜀ(record, recordType);
        RectangleF rect = ᜁ(sprᵙ.ᜁ(rectangleRecord.ᜀ));
        RectangleF[] rects = new RectangleF[] { rect };
        if (ᜈ().ᜑ())
        {
            ᜈ().ᜎ().AddRectangle(rect);
            return;
        }
        if (ᜈ().ᜅ() != null)
        {
            ᜏ().ᜀ(ᜈ().ᜅ(), rects);
        }
        if (ᜈ().ᜂ() != null)
        {
            ᜏ().ᜀ(ᜈ().ᜂ(), rects);
        }
    }

    private void HandleRoundRect(nint record)
    {
        Type typeFromHandle = typeof(sprង);
        sprង roundRecord = (sprង)ᜀ(record, typeFromHandle);
        // Corner radii are half the corner ellipse's width and height. For example, a 20×10 corner
        // gives radii 10 and 5.
        float radiusX = roundRecord.ᜁ.ntu / 2f;
        float radiusY = roundRecord.ᜁ.ᜁ / 2f;
        RectangleF rect = sprᵙ.ᜁ(roundRecord.ᜀ);
        GraphicsPath graphicsPath = new GraphicsPath();
        radiusX = ᜄ(radiusX);
        radiusY = ᜃ(radiusY);
        rect = ᜁ(rect);
        // The outline is built clockwise: the left edge upward, then the top-left arc from 180°,
        // the top edge, the top-right arc from -90°, the right edge, the bottom-right arc from 0°,
        // the bottom edge and the bottom-left arc from 90°. Each arc sweeps 90° within a corner
        // box of the full ellipse size.
        float x1 = rect.X;
        float y1 = rect.Bottom - radiusY;
        float x2 = x1;
        float y2 = rect.Y + radiusY;
        graphicsPath.AddLine(x1, y1, x2, y2);
        float startAngle = 180f;
        float sweepAngle = 90f;
        RectangleF corner = RectangleF.Empty;
        corner.Location = rect.Location;
        corner.Width = ᜄ((float)roundRecord.ᜁ.ntu);
        corner.Height = ᜃ((float)roundRecord.ᜁ.ᜁ);
        graphicsPath.AddArc(corner, startAngle, sweepAngle);
        x1 = rect.X + radiusX;
        y1 = rect.Y;
        x2 = rect.Right - radiusX;
        y2 = y1;
        graphicsPath.AddLine(x1, y1, x2, y2);
        startAngle = -90f;
        sweepAngle = 90f;
        corner.X = rect.Right - corner.Width;
        corner.Y = rect.Y;
        graphicsPath.AddArc(corner, startAngle, sweepAngle);
        x1 = rect.Right;
        y1 = rect.Y + radiusY;
        x2 = x1;
        y2 = rect.Bottom - radiusY;
        graphicsPath.AddLine(x1, y1, x2, y2);
        startAngle = 0f;
        sweepAngle = 90f;
        corner.X = rect.Right - corner.Width;
        corner.Y = rect.Bottom - corner.Height;
        graphicsPath.AddArc(corner, startAngle, sweepAngle);
        x1 = rect.Right - radiusX;
        y1 = rect.Bottom;
        x2 = rect.X + radiusX;
        y2 = y1;
        graphicsPath.AddLine(x1, y1, x2, y2);
        startAngle = 90f;
        sweepAngle = 90f;
        corner.X = rect.X;
        corner.Y = rect.Bottom - corner.Height;
        graphicsPath.AddArc(corner, startAngle, sweepAngle);
        if (ᜈ().ᜑ())
        {
            // The path is appended without connecting to the previous figure.
            ᜈ().ᜎ().AddPath(graphicsPath, false);
        }
        else
        {
            if (ᜈ().ᜅ() != null)
            {
                ᜏ().ᜀ(ᜈ().ᜅ(), graphicsPath);
            }
            if (ᜈ().ᜂ() != null)
            {
                ᜏ().ᜀ(ᜈ().ᜂ(), graphicsPath);
            }
        }
        graphicsPath.Dispose();
    }

    private void HandleChord(nint record)
    {
        Type typeFromHandle = typeof(sprᡑ);
        sprᡑ chordRecord = (sprᡑ)ᜀ(record, typeFromHandle);
        RectangleF rectangleF = ᜁ(sprᵙ.ᜁ(chordRecord.ᜀ));
        float centerX = (rectangleF.Left + rectangleF.Right) / 2f;
        float centerY = (rectangleF.Top + rectangleF.Bottom) / 2f;
        PointF pointF = ᜁ(spr᳷.ᜀ(chordRecord.ᜁ));
        PointF pointF2 = ᜁ(spr᳷.ᜀ(chordRecord.ᜂ));
        // Angles are measured from the bounding box centre to each radial point.
        float startAngle = ᜀ(centerX, centerY, pointF.X, pointF.Y);
        float sweepAngle = ᜀ(centerX, centerY, pointF2.X, pointF2.Y);
        // A non-negative difference has 360 taken off, so the sweep is always negative. For
        // example, start 30 and end 120 give -270. Equal points give -360, a full ellipse.
        sweepAngle -= startAngle;
        if (sweepAngle >= 0f)
        {
            sweepAngle -= 360f;
        }
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddArc(rectangleF, startAngle, sweepAngle);
        // Closing the figure draws the straight chord between the arc's two ends.
        graphicsPath.CloseFigure();
        if (ᜈ().ᜑ())
        {
            ᜈ().ᜎ().AddPath(graphicsPath, false);
        }
        else
        {
            if (ᜈ().ᜅ() != null)
            {
                ᜏ().ᜀ(ᜈ().ᜅ(), graphicsPath);
            }
            if (ᜈ().ᜂ() != null)
            {
                ᜏ().ᜀ(ᜈ().ᜂ(), graphicsPath);
            }
        }
        graphicsPath.Dispose();
    }

    private void HandlePie(nint record)
    {
        Type typeFromHandle = typeof(sprᡑ);
        sprᡑ pieRecord = (sprᡑ)ᜀ(record, typeFromHandle);
        // The bounds are truncated to whole numbers before the centre is taken, so the pie uses
        // integer geometry throughout.
        Rectangle rectangle = Rectangle.Truncate(ᜁ(sprᵙ.ᜁ(pieRecord.ᜀ)));
        float centerX = (rectangle.Left + rectangle.Right) / 2f;
        float centerY = (rectangle.Top + rectangle.Bottom) / 2f;
        PointF start = ᜁ(spr᳷.ᜀ(pieRecord.ᜁ));
        PointF end = ᜁ(spr᳷.ᜀ(pieRecord.ᜂ));
        float startAngle = ᜀ(centerX, centerY, start.X, start.Y);
        float sweepAngle = ᜀ(centerX, centerY, end.X, end.Y);
        sweepAngle -= startAngle;
        if (sweepAngle >= 0f)
        {
            sweepAngle -= 360f;
        }
        if (ᜈ().ᜑ())
        {
            ᜈ().ᜎ().AddPie(rectangle, startAngle, sweepAngle);
            return;
        }
        if (ᜈ().ᜅ() != null)
        {
            ᜏ().ᜀ(ᜈ().ᜅ(), (float)rectangle.X, (float)rectangle.Y, (float)rectangle.Width, (float)rectangle.Height, startAngle, sweepAngle);
        }
        if (ᜈ().ᜂ() != null)
        {
            ᜏ().ᜀ(ᜈ().ᜂ(), (RectangleF)rectangle, startAngle, sweepAngle);
        }
    }

    private void HandleArc(nint record, bool arcTo)
    {
        Type typeFromHandle = typeof(sprᡑ);
        sprᡑ arcRecord = (sprᡑ)ᜀ(record, typeFromHandle);
        RectangleF rectF = ᜁ(sprᵙ.ᜁ(arcRecord.ᜀ));
        float centerX = (rectF.Left + rectF.Right) / 2f;
        float centerY = (rectF.Top + rectF.Bottom) / 2f;
        PointF start = ᜁ(spr᳷.ᜀ(arcRecord.ᜁ));
        PointF end = ᜁ(spr᳷.ᜀ(arcRecord.ᜂ));
        float startAngle = ᜀ(centerX, centerY, start.X, start.Y);
        float sweepAngle = ᜀ(centerX, centerY, end.X, end.Y);
        sweepAngle -= startAngle;
        if (sweepAngle >= 0f)
        {
            sweepAngle -= 360f;
        }
        PointF lineStart = PointF.Empty;
        PointF lineEnd = PointF.Empty;
        // ArcTo first draws a line from the current position to lineEnd, which is derived from the
        // bounds and the start radial point.
        if (arcTo)
        {
            lineStart = ᜁ(ᜈ().ᜃ());
            lineEnd = ᜀ(sprᵙ.ᜂ(arcRecord.ᜀ), spr᳷.ᜁ(arcRecord.ᜁ));
            lineEnd = ᜁ(lineEnd);
        }
        if (ᜈ().ᜑ())
        {
            if (arcTo)
            {
                ᜈ().ᜎ().AddLine(lineStart, lineEnd);
            }
            ᜈ().ᜎ().AddArc(rectF, startAngle, sweepAngle);
        }
        else if (ᜈ().ᜂ() != null)
        {
            if (arcTo)
            {
                PointF[] points = new PointF[] { lineStart, lineEnd };
                ᜏ().ᜀ(ᜈ().ᜂ(), points);
            }
            ᜏ().ᜁ(ᜈ().ᜂ(), rectF, startAngle, sweepAngle);
        }
        // The native calls receive the untransformed record coordinates, not the transformed
        // rectangle used above.
        Point pointStart = spr᳷.ᜁ(arcRecord.ᜁ);
        Point pointEnd = spr᳷.ᜁ(arcRecord.ᜂ);
        if (arcTo)
        {
            sprᭇ.ArcTo(ᜈ().ᜏ(), arcRecord.ᜀ.ntq, arcRecord.ᜀ.ntr, arcRecord.ᜀ.nts, arcRecord.ᜀ.ntt, pointStart.X, pointStart.Y, pointEnd.X, pointEnd.Y);
            return;
        }
        sprᭇ.Arc(ᜈ().ᜏ(), arcRecord.ᜀ.ntq, arcRecord.ᜀ.ntr, arcRecord.ᜀ.nts, arcRecord.ᜀ.ntt, pointStart.X, pointStart.Y, pointEnd.X, pointEnd.Y);
    }

    private void HandleCloseFigure(nint record)
    {
        // Closing a figure only has an effect while a path is being recorded. The managed path and
        // the native path are closed together.
        if (ᜈ().ᜑ())
        {
            ᜈ().ᜎ().CloseFigure();
            sprᭇ.CloseFigure(ᜈ().ᜏ());
        }
    }

    private void HandleFillPath(nint record)
    {
        Type typeFromHandle = typeof(sprἅ);
        // The record is read but none of its fields are used.
        _ = (sprἅ)ᜀ(record, typeFromHandle);
        // The path is filled only once recording has ended and a path exists. All figures are
        // closed first so that open shapes fill as closed areas.
        if (ᜈ().ᜎ() != null && !ᜈ().ᜑ())
        {
            ᜈ().ᜎ().CloseAllFigures();
            if (ᜈ().ᜅ() != null)
            {
                ᜈ().ᜎ().FillMode = ᜈ().ᜄ();
                ᜏ().ᜀ(ᜈ().ᜅ(), ᜈ().ᜎ());
            }
        }
        sprᭇ.FillPath(ᜈ().ᜏ());
        // The path is cleared after the native call, so a path is consumed by one fill.
        ᜈ().ᜀ((GraphicsPath)null);
    }

    private void HandleStrokeAndFillPath(nint record)
    {
        Type typeFromHandle = typeof(sprἅ);
        _ = (sprἅ)ᜀ(record, typeFromHandle);
        if (ᜈ().ᜎ() != null && !ᜈ().ᜑ())
        {
            ᜈ().ᜎ().CloseAllFigures();
            // The fill mode is set before either operation, and the fill runs before the stroke so
            // the outline stays visible.
            ᜈ().ᜎ().FillMode = ᜈ().ᜄ();
            if (ᜈ().ᜅ() != null)
            {
                ᜏ().ᜀ(ᜈ().ᜅ(), ᜈ().ᜎ());
            }
            if (ᜈ().ᜂ() != null)
            {
                ᜏ().ᜀ(ᜈ().ᜂ(), ᜈ().ᜎ());
            }
        }
        sprᭇ.StrokeAndFillPath(ᜈ().ᜏ());
        ᜈ().ᜀ((GraphicsPath)null);
    }
}
