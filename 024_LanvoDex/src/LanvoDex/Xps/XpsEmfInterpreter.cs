/*
 * Replays a set of enhanced metafile (EMF) records onto a GDI+ Graphics and, for several of them,
 * onto the native device context as well. Each handler reads its record structure from the record
 * pointer with ReadStructure and turns it into System.Drawing objects. Coordinates are mapped with
 * Transform, ScaleX and ScaleY. Shapes are added to the current DC's path while a path is open;
 * otherwise they are filled with the current brush and outlined with the current pen. Calls to the
 * native GDI functions on CurrentDC().GetHdc() keep the native current position, path and
 * transform in step with the records, so a later record that reads GetCurrentPosition sees the
 * right point.
 */
using LanvoDex.Native;
using LanvoDex.Xps;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace LanvoDex.Xps
{
    /// <summary>
    /// interpret EMF records
    /// </summary>
    internal partial class XpsEmfInterpreter : EmfInterpreter
    {
        /// <summary>
        /// Handles ExtSelectClipRgn record.
        /// </summary>
        /// <param name="data">Raw bytes of the record.</param>
        /// <param name="lpStream">Pointer to enhanced metafile record.</param>
        private void HandleExtSelectClipRgn(byte[] data, IntPtr lpStream)
        {
            // The raw bytes are needed because the rectangle list follows the fixed header, so a
            // null array cannot be parsed.
            if (data == null)
            {
                throw new ArgumentNullException();
            }

            Type type = typeof(EMREXTSELECTCLIPRGN);
            EMREXTSELECTCLIPRGN record = (EMREXTSELECTCLIPRGN)ReadStructure(lpStream, type);
            // The rectangle data starts right after the marshalled header, so its size is the
            // first read offset.
            int headerSize = Marshal.SizeOf(type);
            // An empty region payload leaves the current clip unchanged.
            if (record.cbRgnData <= 0)
            {
                return;
            }

            int count = record.RgnData.rdh.nCount;
            int offset = headerSize;
            // Each RECT is four ints, so the byte length is nCount times four ints. It is clamped
            // to the bytes after the header, so a count larger than the data never reads past the
            // array.
            int length = Math.Min(count * EmfInterpreter.IntSize * 4, data.Length - offset);
            int rectSize = Marshal.SizeOf(typeof(RECT));
            Region region = new Region(Rectangle.Empty);
            // ReadRect advances offset by one RECT on each pass, while i counts the same bytes, so
            // the loop runs once per rectangle that fits in length.
            for (int i = 0; i < length; i += rectSize)
            {
                RectangleF rect = RECT.ToRectangleF(ReadRect(data, ref offset));
                COMBINE_RGN rectMode = (COMBINE_RGN)record.iMode;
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

            COMBINE_RGN mode = (COMBINE_RGN)record.iMode;
            // Win32 RGN_AND, RGN_OR, RGN_XOR and RGN_DIFF are 1 to 4, the same numbers as GDI+
            // Intersect, Union, Xor and Exclude, so a plain cast maps them. RGN_COPY is 5, which
            // would cast to Complement, so it is sent as 0, which is Replace.
            COMBINE_RGN combine = mode == COMBINE_RGN.RGN_COPY ? (COMBINE_RGN)0 : mode;
            CombineMode combineMode = (CombineMode)(int)combine;
            GetGraphics().SetClip(region, combineMode);
            // The region is released once it has been applied to the Graphics clip.
            region.Dispose();
        }

        /// <summary>
        /// Handles SetBkMode record.
        /// </summary>
        /// <param name="lpStream">Pointer to enhanced metafile record.</param>
        private void HandleSetBkMode(IntPtr lpStream)
        {
            EMRSETBKMODE record = (EMRSETBKMODE)ReadStructure(lpStream, typeof(EMRSETBKMODE));
            // The background mode is kept only on the native DC. No GDI+ state is changed here.
            GdiNative.SetBkMode(CurrentDC().GetHdc(), record.iMode);
        }

        /// <summary>
        /// Handles SetTextAlign record.
        /// </summary>
        /// <param name="lpStream">Pointer to enhanced metafile record.</param>
        private void HandleSetTextAlign(IntPtr lpStream)
        {
            // In the Win32 headers, EMRSETTEXTALIGN has the same layout as EMRSETBKMODE (record
            // header plus one DWORD), so iMode holds the TA_ alignment flags.
            EMRSETBKMODE record = (EMRSETBKMODE)ReadStructure(lpStream, typeof(EMRSETBKMODE));
            TA_TEXT_ALIGN align = (TA_TEXT_ALIGN)record.iMode;
            CurrentDC().SetTextAlign(align);
        }

        /// <summary>
        /// Handles SetTextColor record.
        /// </summary>
        /// <param name="lpStream">Pointer to enhanced metafile record.</param>
        private void HandleSetTextColor(IntPtr lpStream)
        {
            EMRSETTEXTCOLOR record = (EMRSETTEXTCOLOR)ReadStructure(lpStream, typeof(EMRSETTEXTCOLOR));
            // FromWin32 decodes a COLORREF laid out as 0x00BBGGRR. For example, 0x000000FF becomes
            // pure red.
            Color color = ColorTranslator.FromWin32(record.crColor);
            CurrentDC().SetTextColor(color);
        }

        /// <summary>
        /// Handles SetBkColor record.
        /// </summary>
        /// <param name="lpStream">Pointer to enhanced metafile record.</param>
        private void HandleSetBkColor(IntPtr lpStream)
        {
            // EMRSETBKCOLOR shares its layout with EMRSETTEXTCOLOR in the Win32 headers, so the
            // same structure is read.
            EMRSETTEXTCOLOR record = (EMRSETTEXTCOLOR)ReadStructure(lpStream, typeof(EMRSETTEXTCOLOR));
            Color color = ColorTranslator.FromWin32(record.crColor);
            CurrentDC().SetBackgroundColor(color);
        }

        /// <summary>
        /// Handles SetWorldTransform record.
        /// </summary>
        /// <param name="lpStream">Pointer to enhanced metafile record.</param>
        private void HandleSetWorldTransform(IntPtr lpStream)
        {
            EMRSETWORLDTRANSFORM record = (EMRSETWORLDTRANSFORM)ReadStructure(lpStream, typeof(EMRSETWORLDTRANSFORM));
            // PrepareWorldTransform runs before the native transform is replaced. Later coordinate
            // mapping then works from the new xform, and a failed call is passed to CheckResult.
            PrepareWorldTransform();
            bool result = GdiNative.SetWorldTransform(CurrentDC().GetHdc(), ref record.xform);
            CheckResult(result);
        }

        /// <summary>
        /// Handles CreatePen record.
        /// </summary>
        /// <param name="lpStream">Pointer to enhanced metafile record.</param>
        private void HandleCreatePen(IntPtr lpStream)
        {
            EMRCREATEPEN createpen = (EMRCREATEPEN)ReadStructure(lpStream, typeof(EMRCREATEPEN));
            LOGPEN logpen = createpen.lopn;
            Color color = ColorTranslator.FromWin32(logpen.lopnColor);
            Pen pen = new Pen(color);
            // LOGPEN keeps the pen width in the x member of a POINT; y is not used.
            Point width = POINTL.ToPoint(logpen.lopnWidth);
            // IsEmpty is true only when both x and y are zero. A zero width means a one-pixel pen,
            // so the width is fixed at 1 instead of being scaled.
            if (!width.IsEmpty)
            {
                pen.Width = ScaleX((float)width.X);
            }
            else
            {
                pen.Width = 1f;
            }

            // PS_SOLID through PS_DASHDOTDOT (0 to 4) have the same numbers as DashStyle Solid
            // through DashDotDot, so they are cast directly. PS_NULL (5) would cast to Custom, so
            // it becomes a transparent color instead. PS_INSIDEFRAME keeps the default solid
            // style.
            PS_PEN_STYLE style = (PS_PEN_STYLE)(int)logpen.lopnStyle;
            if (style == PS_PEN_STYLE.PS_NULL)
            {
                pen.Color = Color.Transparent;
            }
            else if (style != PS_PEN_STYLE.PS_INSIDEFRAME)
            {
                pen.DashStyle = (DashStyle)(int)logpen.lopnStyle;
            }

            int index = createpen.ihPen;
            // The pen is stored at the record's handle index, so later records that select or
            // delete that index find it in the DC's object table.
            CurrentDC().GetObjectTable().SetObject(pen, index);
        }

        /// <summary>
        /// Handles AngleArc record.
        /// </summary>
        /// <param name="lpStream">Pointer to enhanced metafile record.</param>
        private void HandleAngleArc(IntPtr lpStream)
        {
            EMRANGLEARC record = (EMRANGLEARC)ReadStructure(lpStream, typeof(EMRANGLEARC));
            int radius = record.nRadius;
            // The arc lies on a circle, so its box is a square of side 2r around the center. For
            // example, center (100, 50) and radius 20 give X 80, Y 30, width 40 and height 40.
            RectangleF bounds = RectangleF.Empty;
            bounds.X = (float)(record.ptlCenter.x - radius);
            bounds.Y = (float)(record.ptlCenter.y - radius);
            bounds.Width = (float)(2 * radius);
            bounds.Height = (float)(2 * radius);
            PointF start = CurrentDC().GetCurrentPosition();
            // A native AngleArc with zero sweep draws only the line from the current position to
            // the arc's start and moves the current position there. Reading the position before
            // and after this call gives the end points of that connecting line.
            bool result = GdiNative.AngleArc(CurrentDC().GetHdc(), record.ptlCenter.x, record.ptlCenter.y,
                record.nRadius, record.eStartAngle, 0f);
            CheckResult(result);
            PointF end = CurrentDC().GetCurrentPosition();
            // GDI measures these angles counterclockwise with y pointing up, while GDI+ measures
            // them clockwise with y pointing down, so both are negated.
            float startAngle = -record.eStartAngle;
            float sweepAngle = -record.eSweepAngle;
            bounds = Transform(bounds);
            start = Transform(start);
            end = Transform(end);

            // With an open path, the line and arc are recorded for a later fill or stroke.
            // Otherwise they are drawn now, and only if a pen is selected.
            if (CurrentDC().IsPathOpen())
            {
                CurrentDC().GetPath().AddLine(start, end);
                CurrentDC().GetPath().AddArc(bounds, startAngle, sweepAngle);
            }
            else if (CurrentDC().GetPen() != null)
            {
                PointF[] points = new PointF[] { start, end };
                GetGraphics().DrawLines(CurrentDC().GetPen(), points);
                GetGraphics().DrawArc(CurrentDC().GetPen(), bounds, startAngle, sweepAngle);
            }

            // The second native call with the full sweep leaves the native current position at the
            // arc's end, ready for the next record that draws from it.
            GdiNative.AngleArc(CurrentDC().GetHdc(), record.ptlCenter.x, record.ptlCenter.y,
                radius, record.eStartAngle, record.eSweepAngle);
        }

        /// <summary>
        /// handle the Ellipse record
        /// </summary>
        /// <param name="lpStream">Structure contains original record.</param>
        private void HandleEllipse(IntPtr lpStream)
        {
            // EMRELLIPSE has the same layout as EMRRECTANGLE in the Win32 headers: a header plus
            // the bounding box.
            EMRRECTANGLE record = (EMRRECTANGLE)ReadStructure(lpStream, typeof(EMRRECTANGLE));
            RectangleF bounds = Transform(RECT.ToRectangleF(record.rclBox));

            // While a path is open, the shape only joins the path and nothing is drawn.
            if (CurrentDC().IsPathOpen())
            {
                CurrentDC().GetPath().AddEllipse(bounds);
                return;
            }

            // The fill is done before the outline, so the pen's stroke stays on top of the brush.
            if (CurrentDC().GetBrush() != null)
            {
                GetGraphics().FillEllipse(CurrentDC().GetBrush(), bounds);
            }

            if (CurrentDC().GetPen() != null)
            {
                GetGraphics().DrawEllipse(CurrentDC().GetPen(), bounds);
            }
        }

        /// <summary>
        /// handle Rectangle record
        /// </summary>
        /// <param name="lpStream">Structure contains original record.</param>
        private void HandleRectangle(IntPtr lpStream)
        {
            EMRRECTANGLE record = (EMRRECTANGLE)ReadStructure(lpStream, typeof(EMRRECTANGLE));
            RectangleF bounds = Transform(RECT.ToRectangleF(record.rclBox));
            RectangleF[] rects = new RectangleF[] { bounds };

            if (CurrentDC().IsPathOpen())
            {
                CurrentDC().GetPath().AddRectangle(bounds);
                return;
            }

            // Either step is skipped when no brush or no pen is selected, so a record can fill
            // only, outline only, or do neither.
            if (CurrentDC().GetBrush() != null)
            {
                GetGraphics().FillRectangles(CurrentDC().GetBrush(), rects);
            }

            if (CurrentDC().GetPen() != null)
            {
                GetGraphics().DrawRectangles(CurrentDC().GetPen(), rects);
            }
        }

        /// <summary>
        /// Handle the RoundRect record
        /// </summary>
        /// <param name="lpStream">Structure contains original record.</param>
        private void HandleRoundRectangle(IntPtr lpStream)
        {
            EMRROUNDRECT record = (EMRROUNDRECT)ReadStructure(lpStream, typeof(EMRROUNDRECT));
            // szlCorner gives the width and height of the corner ellipse, so the corner radii are
            // half of each.
            float radiusX = record.szlCorner.cx / 2f;
            float radiusY = record.szlCorner.cy / 2f;
            RectangleF bounds = RECT.ToRectangleF(record.rclBox);
            GraphicsPath path = new GraphicsPath();
            radiusX = ScaleX(radiusX);
            radiusY = ScaleY(radiusY);
            bounds = Transform(bounds);

            // The outline starts on the left edge going up, then goes clockwise, with each corner
            // arc sweeping 90 degrees. For a box of (0, 0, 100, 60) with a 20 by 10 corner and no
            // scaling, the radii are 10 and 5, and the left edge runs from y 55 up to y 5.
            path.AddLine(bounds.X, bounds.Bottom - radiusY, bounds.X, bounds.Y + radiusY);
            RectangleF corner = RectangleF.Empty;
            corner.Location = bounds.Location;
            // The corner box is the full scaled corner ellipse, which is twice each scaled radius,
            // so each arc meets the ends of the straight edges next to it.
            corner.Width = ScaleX((float)record.szlCorner.cx);
            corner.Height = ScaleY((float)record.szlCorner.cy);
            path.AddArc(corner, 180f, 90f);

            path.AddLine(bounds.X + radiusX, bounds.Y, bounds.Right - radiusX, bounds.Y);
            corner.X = bounds.Right - corner.Width;
            corner.Y = bounds.Y;
            path.AddArc(corner, -90f, 90f);

            path.AddLine(bounds.Right, bounds.Y + radiusY, bounds.Right, bounds.Bottom - radiusY);
            corner.X = bounds.Right - corner.Width;
            corner.Y = bounds.Bottom - corner.Height;
            path.AddArc(corner, 0f, 90f);

            path.AddLine(bounds.Right - radiusX, bounds.Bottom, bounds.X + radiusX, bounds.Bottom);
            corner.X = bounds.X;
            corner.Y = bounds.Bottom - corner.Height;
            path.AddArc(corner, 90f, 90f);

            if (CurrentDC().IsPathOpen())
            {
                // With connect set to false, the rounded rectangle becomes its own figure and is
                // not joined to the path's last figure.
                CurrentDC().GetPath().AddPath(path, false);
            }
            else
            {
                if (CurrentDC().GetBrush() != null)
                {
                    GetGraphics().FillPath(CurrentDC().GetBrush(), path);
                }

                if (CurrentDC().GetPen() != null)
                {
                    GetGraphics().DrawPath(CurrentDC().GetPen(), path);
                }
            }

            path.Dispose();
        }

        /// <summary>
        /// Handle the Chord record
        /// </summary>
        /// <param name="lpStream">Structure contains original record.</param>
        private void HandleChord(IntPtr lpStream)
        {
            EMRARC record = (EMRARC)ReadStructure(lpStream, typeof(EMRARC));
            RectangleF bounds = Transform(RECT.ToRectangleF(record.rclBox));
            // The center is taken from the transformed box, so the angles are measured in the same
            // space that GDI+ draws in.
            float centerX = (float)(bounds.Left + bounds.Right) / 2f;
            float centerY = (float)(bounds.Top + bounds.Bottom) / 2f;
            PointF start = Transform(POINTL.ToPointF(record.ptlStart));
            PointF end = Transform(POINTL.ToPointF(record.ptlEnd));
            float startAngle = GetAngle(centerX, centerY, start.X, start.Y);
            float sweepAngle = GetAngle(centerX, centerY, end.X, end.Y);
            // The sweep is the end angle minus the start angle, forced to be negative. For
            // example, a start of 90 and an end of 0 give -90; a start of 0 and an end of 90 give
            // 90 - 360 = -270. Equal angles give -360, which is the full ellipse.
            sweepAngle -= startAngle;
            if (sweepAngle >= 0f)
            {
                sweepAngle -= 360f;
            }

            GraphicsPath path = new GraphicsPath();
            path.AddArc(bounds, startAngle, sweepAngle);
            // Closing the figure adds the straight chord that joins the arc's two ends.
            path.CloseFigure();

            if (CurrentDC().IsPathOpen())
            {
                CurrentDC().GetPath().AddPath(path, false);
            }
            else
            {
                if (CurrentDC().GetBrush() != null)
                {
                    GetGraphics().FillPath(CurrentDC().GetBrush(), path);
                }

                if (CurrentDC().GetPen() != null)
                {
                    GetGraphics().DrawPath(CurrentDC().GetPen(), path);
                }
            }

            path.Dispose();
        }

        /// <summary>
        /// Handle the Pie record
        /// </summary>
        /// <param name="lpStream">Structure contains original record.</param>
        private void HandlePie(IntPtr lpStream)
        {
            EMRARC record = (EMRARC)ReadStructure(lpStream, typeof(EMRARC));
            // The box is truncated to whole numbers for the Rectangle-based pie calls. For
            // example, X 10.7 becomes 10. The center is then taken from the truncated box.
            Rectangle bounds = Rectangle.Truncate(Transform(RECT.ToRectangleF(record.rclBox)));
            float centerX = (bounds.Left + bounds.Right) / 2f;
            float centerY = (bounds.Top + bounds.Bottom) / 2f;
            PointF start = Transform(POINTL.ToPointF(record.ptlStart));
            PointF end = Transform(POINTL.ToPointF(record.ptlEnd));
            float startAngle = GetAngle(centerX, centerY, start.X, start.Y);
            float sweepAngle = GetAngle(centerX, centerY, end.X, end.Y);
            sweepAngle -= startAngle;
            if (sweepAngle >= 0f)
            {
                sweepAngle -= 360f;
            }

            // AddPie adds the arc together with its two radii, so the pie wedge goes into the path
            // as one closed figure.
            if (CurrentDC().IsPathOpen())
            {
                CurrentDC().GetPath().AddPie(bounds, startAngle, sweepAngle);
                return;
            }

            if (CurrentDC().GetBrush() != null)
            {
                GetGraphics().FillPie(CurrentDC().GetBrush(), (float)bounds.X, (float)bounds.Y,
                    (float)bounds.Width, (float)bounds.Height, startAngle, sweepAngle);
            }

            if (CurrentDC().GetPen() != null)
            {
                GetGraphics().DrawPie(CurrentDC().GetPen(), (RectangleF)bounds, startAngle, sweepAngle);
            }
        }

        /// <summary>
        /// Handle the Arc and ArcTo records
        /// </summary>
        /// <param name="lpStream">Structure contains original record.</param>
        /// <param name="arcTo">True for ArcTo, which also draws a line from the current position.</param>
        private void HandleArc(IntPtr lpStream, bool arcTo)
        {
            EMRARC record = (EMRARC)ReadStructure(lpStream, typeof(EMRARC));
            RectangleF bounds = Transform(RECT.ToRectangleF(record.rclBox));
            float centerX = (float)(bounds.Left + bounds.Right) / 2f;
            float centerY = (float)(bounds.Top + bounds.Bottom) / 2f;
            PointF start = Transform(POINTL.ToPointF(record.ptlStart));
            PointF end = Transform(POINTL.ToPointF(record.ptlEnd));
            float startAngle = GetAngle(centerX, centerY, start.X, start.Y);
            float sweepAngle = GetAngle(centerX, centerY, end.X, end.Y);
            sweepAngle -= startAngle;
            if (sweepAngle >= 0f)
            {
                sweepAngle -= 360f;
            }

            PointF lineStart = PointF.Empty;
            PointF lineEnd = PointF.Empty;
            if (arcTo)
            {
                // For ArcTo, the connecting line runs from the current position to the point where
                // the ray toward ptlStart meets the ellipse. GetArcPoint finds that point from the
                // untransformed box, and the result is then mapped.
                lineStart = Transform(CurrentDC().GetCurrentPosition());
                lineEnd = GetArcPoint(RECT.ToRectangle(record.rclBox), POINTL.ToPoint(record.ptlStart));
                lineEnd = Transform(lineEnd);
            }

            if (CurrentDC().IsPathOpen())
            {
                if (arcTo)
                {
                    CurrentDC().GetPath().AddLine(lineStart, lineEnd);
                }

                CurrentDC().GetPath().AddArc(bounds, startAngle, sweepAngle);
            }
            else if (CurrentDC().GetPen() != null)
            {
                if (arcTo)
                {
                    PointF[] points = new PointF[] { lineStart, lineEnd };
                    GetGraphics().DrawLines(CurrentDC().GetPen(), points);
                }

                GetGraphics().DrawArc(CurrentDC().GetPen(), bounds, startAngle, sweepAngle);
            }

            // The native calls take the record's logical coordinates without transform. The GDI+
            // drawing above has already used the transformed ones.
            Point startPoint = POINTL.ToPoint(record.ptlStart);
            Point endPoint = POINTL.ToPoint(record.ptlEnd);
            // Native ArcTo moves the native current position to the arc's end, which later records
            // depend on. Plain Arc does not move it.
            if (arcTo)
            {
                GdiNative.ArcTo(CurrentDC().GetHdc(), record.rclBox.left, record.rclBox.top, record.rclBox.right,
                    record.rclBox.bottom, startPoint.X, startPoint.Y, endPoint.X, endPoint.Y);
                return;
            }

            GdiNative.Arc(CurrentDC().GetHdc(), record.rclBox.left, record.rclBox.top, record.rclBox.right,
                record.rclBox.bottom, startPoint.X, startPoint.Y, endPoint.X, endPoint.Y);
        }

        /// <summary>
        /// closes an open figure in a path
        /// </summary>
        /// <param name="lpStream">Structure contains original record.</param>
        private void HandleCloseFigure(IntPtr lpStream)
        {
            // A close is ignored when no path is open. Otherwise the figure is closed both in the
            // GDI+ path and in the native path, so the two stay alike.
            if (CurrentDC().IsPathOpen())
            {
                CurrentDC().GetPath().CloseFigure();
                GdiNative.CloseFigure(CurrentDC().GetHdc());
            }
        }

        /// <summary>
        /// Handle the FillPath
        /// </summary>
        /// <param name="lpStream">Structure contains original record.</param>
        private void HandleFillPath(IntPtr lpStream)
        {
            ReadStructure(lpStream, typeof(EMRFILLPATH));
            // The path is rendered only once it exists and has been ended, that is, when it is no
            // longer open.
            if (CurrentDC().GetPath() != null && !CurrentDC().IsPathOpen())
            {
                // Filling closes every open figure, just as GDI fill does.
                CurrentDC().GetPath().CloseAllFigures();
                if (CurrentDC().GetBrush() != null)
                {
                    // The DC's fill mode (alternate or winding) is copied to the path, so paths
                    // that cross themselves fill as in GDI.
                    CurrentDC().GetPath().FillMode = CurrentDC().GetFillMode();
                    GetGraphics().FillPath(CurrentDC().GetBrush(), CurrentDC().GetPath());
                }
            }

            GdiNative.FillPath(CurrentDC().GetHdc());
            // The path is used up by the fill, so it is cleared even when nothing was drawn.
            CurrentDC().SetPath((GraphicsPath)null);
        }

        /// <summary>
        /// handle the StrokeandFillPath
        /// </summary>
        /// <param name="lpStream">Structure contains original record.</param>
        private void HandleStrokeAndFillPath(IntPtr lpStream)
        {
            ReadStructure(lpStream, typeof(EMRFILLPATH));
            if (CurrentDC().GetPath() != null && !CurrentDC().IsPathOpen())
            {
                CurrentDC().GetPath().CloseAllFigures();
                // Unlike HandleFillPath, the fill mode is set before the brush check. It is
                // applied here even when no brush is selected.
                CurrentDC().GetPath().FillMode = CurrentDC().GetFillMode();
                if (CurrentDC().GetBrush() != null)
                {
                    GetGraphics().FillPath(CurrentDC().GetBrush(), CurrentDC().GetPath());
                }

                if (CurrentDC().GetPen() != null)
                {
                    GetGraphics().DrawPath(CurrentDC().GetPen(), CurrentDC().GetPath());
                }
            }

            // The native path is stroked and filled too, then the managed path is cleared, so a
            // later path record starts with no path.
            GdiNative.StrokeAndFillPath(CurrentDC().GetHdc());
            CurrentDC().SetPath((GraphicsPath)null);
        }
    }
}
