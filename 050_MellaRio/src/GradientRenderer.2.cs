/*
 * Paints a cell's gradient background onto a PDF canvas and renders RTF text into an enhanced
 * metafile. DrawHostGradient reads the cell format's gradient and dispatches on its style.
 * Horizontal and vertical styles go straight to DrawLinearGradient. Diagonal styles first rotate
 * and clip the canvas. Corner and center styles go to DrawStyleGradient, which builds the fill
 * from triangles and radial-brush lines. RtfToMetafile loads the text into one shared RichTextBox
 * under a lock and records it into a metafile through EM_FORMATRANGE. It then replays that
 * metafile into a second one, which becomes the caller's result.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using LanvoDex.Graphics;
using MellaRio;
using MellaRio.Core;

/// <summary>
/// Draws gradient fills onto PDF canvases and converts rich text to metafiles.
/// </summary>
internal class GradientRenderer
{
    /// <summary>
    /// Forwards to the nested renderer; the returned metafile belongs to the caller, who must
    /// dispose it.
    /// </summary>
    public static Metafile ToMetafile(string rtf)
    {
        return RtfRenderer.RtfToMetafile(rtf);
    }

    /// <summary>
    /// Fills bounds by variant: ShadingVariants2 reverses the colors, ShadingVariants3 splits
    /// bounds into two mirrored halves, and every other variant draws a single start-to-end fill.
    /// </summary>
    private void DrawLinearGradient(PdfCanvas canvas, RectangleF bounds, Color startColor, Color endColor, GradientVariantsType variant, PdfLinearGradientMode mode)
    {
        // Only Horizontal stays horizontal; Vertical and both diagonal modes become a Vertical
        // brush. The diagonal look comes from the canvas rotation set up by DrawHostGradient, and
        // mode still chooses how ShadingVariants3 splits the rectangle.
        PdfLinearGradientMode brushMode = mode == PdfLinearGradientMode.Horizontal ? mode : PdfLinearGradientMode.Vertical;
        PdfBrush brush;
        switch (variant)
        {
            case GradientVariantsType.ShadingVariants2:
                brush = new PdfLinearGradientBrush(bounds, endColor, startColor, brushMode);
                canvas.DrawRectangle(brush, bounds);
                return;
            case GradientVariantsType.ShadingVariants3:
                RectangleF firstHalf = RectangleF.Empty;
                RectangleF secondHalf = RectangleF.Empty;
                switch (mode)
                {
                    case PdfLinearGradientMode.BackwardDiagonal:
                    case PdfLinearGradientMode.ForwardDiagonal:
                        // Diagonal halves split by height and each is one unit taller than half,
                        // so they overlap by two units around the middle. For height 100 the first
                        // spans 0–51 and the second 49–100.
                        firstHalf = new RectangleF(bounds.Left, bounds.Top, bounds.Width, bounds.Height / 2f + 1f);
                        secondHalf = new RectangleF(bounds.Left, bounds.Top + bounds.Height / 2f - 1f, bounds.Width, bounds.Height / 2f + 1f);
                        break;
                    // Splits left and right, matching the Horizontal brush, so the two gradients
                    // meet at the vertical midline.
                    case PdfLinearGradientMode.Horizontal:
                        firstHalf = new RectangleF(bounds.Left, bounds.Top, bounds.Width / 2f, bounds.Height);
                        secondHalf = new RectangleF(bounds.Left + bounds.Width / 2f, bounds.Top, bounds.Width / 2f, bounds.Height);
                        break;
                    case PdfLinearGradientMode.Vertical:
                        firstHalf = new RectangleF(bounds.Left, bounds.Top, bounds.Width, bounds.Height / 2f);
                        secondHalf = new RectangleF(bounds.Left, bounds.Top + bounds.Height / 2f, bounds.Width, bounds.Height / 2f);
                        break;
                }
                // The second half runs end-to-start, so both halves show endColor at the seam and
                // startColor at the outer edges. A mode outside the three cases leaves both
                // rectangles empty.
                brush = new PdfLinearGradientBrush(firstHalf, startColor, endColor, brushMode);
                canvas.DrawRectangle(brush, firstHalf);
                brush = new PdfLinearGradientBrush(secondHalf, endColor, startColor, brushMode);
                canvas.DrawRectangle(brush, secondHalf);
                return;
            default:
                brush = new PdfLinearGradientBrush(bounds, startColor, endColor, brushMode);
                canvas.DrawRectangle(brush, bounds);
                return;
        }
    }

    public void DrawHostGradient(CellFormat format, RectangleF bounds, PdfCanvas canvas)
    {
        // BackColor is passed as the start color and ForeColor as the end color to every drawing
        // path below.
        IGradient gradient = format.GetGradient();
        Color backColor = gradient.BackColor;
        Color foreColor = gradient.ForeColor;
        switch (gradient.GradientStyle)
        {
            // The style and brush mode are crossed: Horizontal style uses a Vertical brush and
            // Vertical style uses a Horizontal one. Styles without a case draw nothing.
            case GradientStyleType.Horizontal:
                DrawLinearGradient(canvas, bounds, backColor, foreColor, gradient.GradientVariant, PdfLinearGradientMode.Vertical);
                break;
            case GradientStyleType.Vertical:
                DrawLinearGradient(canvas, bounds, backColor, foreColor, gradient.GradientVariant, PdfLinearGradientMode.Horizontal);
                break;
            case GradientStyleType.DiagonalUp:
            case GradientStyleType.DiagonalDown:
                // The angle is Math.Atan of the height-to-width ratio, in radians. For a 100 x 50
                // cell, atan(0.5) is about 0.464 rad (26.6°), so cos is about 0.894 and sin about
                // 0.447.
                double angle = Math.Atan((double)(bounds.Height / bounds.Width));
                double cos = Math.Cos(angle);
                double sin = Math.Sin(angle);
                // Because cos = w/d and sin = h/d, with d the diagonal, rotatedWidth works out to
                // d and rotatedHeight to 2wh/d. A 100 x 50 cell gives about 111.8 x 89.4.
                float rotatedWidth = (float)(bounds.Width * cos + bounds.Height * sin);
                float rotatedHeight = (float)(bounds.Width * sin + bounds.Height * cos);
                // These are the shifts that place the rotated rectangle so it still covers the
                // cell. For 100 x 50, offsetX ≈ 22.4 and offsetY ≈ 44.7.
                float offsetX = (float)(bounds.Height * sin);
                float offsetY = (float)(bounds.Height * cos);
                RectangleF rotatedBounds = new RectangleF(0f, 0f, rotatedWidth, rotatedHeight);
                // The canvas rotates in degrees, so the angle is converted here, for example 0.464
                // rad to about 26.57°.
                angle = angle / Math.PI * 180d;
                // Save must be paired with the Restore below. The clip keeps the oversized rotated
                // fill inside the cell, and the translation moves the origin to the cell's
                // top-left corner.
                canvas.Save();
                canvas.SetClip(bounds);
                canvas.TranslateTransform(bounds.X, bounds.Y);
                // DiagonalUp rotates counter-clockwise and shifts left by offsetX. DiagonalDown
                // rotates clockwise and shifts up by offsetY.
                if (gradient.GradientStyle == GradientStyleType.DiagonalUp)
                {
                    canvas.RotateTransform(-(float)angle);
                    canvas.TranslateTransform(-offsetX, 0f);
                    DrawLinearGradient(canvas, rotatedBounds, backColor, foreColor, gradient.GradientVariant, PdfLinearGradientMode.ForwardDiagonal);
                }
                else
                {
                    canvas.RotateTransform((float)angle);
                    canvas.TranslateTransform(0f, -offsetY);
                    DrawLinearGradient(canvas, rotatedBounds, backColor, foreColor, gradient.GradientVariant, PdfLinearGradientMode.BackwardDiagonal);
                }
                // Drops the clip and both transforms, so later drawing on the canvas is
                // unaffected.
                canvas.Restore();
                break;
            case GradientStyleType.FromCorner:
            case GradientStyleType.FromCenter:
                DrawStyleGradient(canvas, bounds, gradient.GradientStyle, gradient.GradientVariant, backColor, foreColor);
                break;
        }
    }

    /// <summary>
    /// Builds corner and center fills from a grid of triangles, each with its own linear gradient,
    /// plus radial-brush lines along the shared edges.
    /// </summary>
    public void DrawStyleGradient(PdfCanvas canvas, RectangleF bounds, GradientStyleType style, GradientVariantsType variant, Color firstColor, Color secondColor)
    {
        // The colors are swapped, so when called from DrawHostGradient, firstColor becomes the
        // ForeColor and secondColor the BackColor.
        Color swap = firstColor;
        firstColor = secondColor;
        secondColor = swap;
        // Both radial end circles have radius 2, and each line is drawn with a 1-unit pen.
        float radius = 2f;
        float penWidth = 1f;
        canvas.Save();
        canvas.SetClip(bounds);
        // The area extends one unit past every edge and the clip trims it back, so the triangle
        // edges land outside the visible cell. Bounds (10,10,100,50) give area (9,9,102,52).
        RectangleF area = new RectangleF(bounds.Left - 1f, bounds.Top - 1f, bounds.Width + 2f, bounds.Height + 2f);

        // Four triangles meet at the area's center, one per side.
        if (style == GradientStyleType.FromCenter)
        {
            RectangleF leftHalf = new RectangleF(area.Left, area.Top, area.Width / 2f, area.Height);
            RectangleF topHalf = new RectangleF(area.Left, area.Top, area.Width, area.Height / 2f);
            RectangleF rightHalf = new RectangleF(area.Left + area.Width / 2f, area.Top, area.Width / 2f, area.Height);
            RectangleF bottomHalf = new RectangleF(area.Left, area.Top + area.Height / 2f, area.Width, area.Height / 2f);
            // The center comes from the half rectangles: rightHalf's left edge and topHalf's
            // bottom edge.
            PointF center = new PointF(rightHalf.Left, topHalf.Bottom);
            PointF topLeft = leftHalf.Location;
            PointF topRight = new PointF(topHalf.Right, topHalf.Top);
            PointF bottomRight = new PointF(rightHalf.Right, rightHalf.Bottom);
            PointF bottomLeft = new PointF(bottomHalf.Left, bottomHalf.Bottom);

            // The lines from each corner to the center are drawn before the triangles, which then
            // paint over them.
            foreach (PointF corner in new PointF[] { topLeft, topRight, bottomRight, bottomLeft })
            {
                PdfRadialGradientBrush radial = new PdfRadialGradientBrush(corner, radius, center, radius, firstColor, secondColor);
                canvas.DrawLine(new PdfPen(radial, penWidth), corner, center);
            }

            // Left and top triangles go first-to-second and right and bottom go second-to-first.
            // With each brush starting at its rectangle's left or top edge, the outer edges share
            // firstColor and the center gets secondColor.
            canvas.DrawPolygon(new PdfLinearGradientBrush(leftHalf, firstColor, secondColor, PdfLinearGradientMode.Horizontal),
                new PointF[] { center, topLeft, bottomLeft });
            canvas.DrawPolygon(new PdfLinearGradientBrush(topHalf, firstColor, secondColor, PdfLinearGradientMode.Vertical),
                new PointF[] { center, topLeft, topRight });
            canvas.DrawPolygon(new PdfLinearGradientBrush(rightHalf, secondColor, firstColor, PdfLinearGradientMode.Horizontal),
                new PointF[] { center, topRight, bottomRight });
            canvas.DrawPolygon(new PdfLinearGradientBrush(bottomHalf, secondColor, firstColor, PdfLinearGradientMode.Vertical),
                new PointF[] { center, bottomRight, bottomLeft });
        }
        else
        {
            // FromCorner splits the area along one diagonal into two triangles, and the variant
            // picks which diagonal and which color direction is used.
            PointF topLeft = area.Location;
            PointF topRight = new PointF(area.Right, area.Top);
            PointF bottomRight = new PointF(area.Right, area.Bottom);
            PointF bottomLeft = new PointF(area.Left, area.Bottom);
            PdfRadialGradientBrush radial;

            switch (variant)
            {
                // Each variant draws the dividing diagonal with a radial brush, then fills the two
                // triangles on either side of it. Variants other than these four draw nothing
                // inside the clip.
                case GradientVariantsType.ShadingVariants1:
                    radial = new PdfRadialGradientBrush(bottomRight, radius, topLeft, radius, firstColor, secondColor);
                    canvas.DrawLine(new PdfPen(radial, penWidth), bottomRight, topLeft);
                    canvas.DrawPolygon(new PdfLinearGradientBrush(area, secondColor, firstColor, PdfLinearGradientMode.Horizontal),
                        new PointF[] { topLeft, topRight, bottomRight });
                    canvas.DrawPolygon(new PdfLinearGradientBrush(area, secondColor, firstColor, PdfLinearGradientMode.Vertical),
                        new PointF[] { topLeft, bottomRight, bottomLeft });
                    break;
                case GradientVariantsType.ShadingVariants2:
                    radial = new PdfRadialGradientBrush(bottomLeft, radius, topRight, radius, firstColor, secondColor);
                    canvas.DrawLine(new PdfPen(radial, penWidth), bottomLeft, topRight);
                    canvas.DrawPolygon(new PdfLinearGradientBrush(area, firstColor, secondColor, PdfLinearGradientMode.Horizontal),
                        new PointF[] { topLeft, topRight, bottomLeft });
                    canvas.DrawPolygon(new PdfLinearGradientBrush(area, secondColor, firstColor, PdfLinearGradientMode.Vertical),
                        new PointF[] { topRight, bottomRight, bottomLeft });
                    break;
                case GradientVariantsType.ShadingVariants3:
                    radial = new PdfRadialGradientBrush(topRight, radius, bottomLeft, radius, firstColor, secondColor);
                    canvas.DrawLine(new PdfPen(radial, penWidth), topRight, bottomLeft);
                    canvas.DrawPolygon(new PdfLinearGradientBrush(area, firstColor, secondColor, PdfLinearGradientMode.Vertical),
                        new PointF[] { topLeft, topRight, bottomLeft });
                    canvas.DrawPolygon(new PdfLinearGradientBrush(area, secondColor, firstColor, PdfLinearGradientMode.Horizontal),
                        new PointF[] { topRight, bottomRight, bottomLeft });
                    break;
                case GradientVariantsType.ShadingVariants4:
                    radial = new PdfRadialGradientBrush(topLeft, radius, bottomRight, radius, firstColor, secondColor);
                    canvas.DrawLine(new PdfPen(radial, penWidth), topLeft, bottomRight);
                    canvas.DrawPolygon(new PdfLinearGradientBrush(area, firstColor, secondColor, PdfLinearGradientMode.Horizontal),
                        new PointF[] { topLeft, bottomRight, bottomLeft });
                    canvas.DrawPolygon(new PdfLinearGradientBrush(area, firstColor, secondColor, PdfLinearGradientMode.Vertical),
                        new PointF[] { topLeft, bottomRight, topRight });
                    break;
            }
        }

        // Balances the Save at the top, removing the clip.
        canvas.Restore();
    }

    /// <summary>
    /// Converts rich text to a metafile that can later be drawn onto some other graphics context.
    /// </summary>
    private class RtfRenderer : RichTextBox
    {
        private const int WM_USER = 0x0400;
        /// <summary>
        /// WM_USER + 57, which is 0x0439.
        /// </summary>
        private const int EM_FORMATRANGE = WM_USER + 57;

        /// <summary>
        /// One hidden control is shared by all callers. RtfToMetafile holds a lock on it, because
        /// loading text into Rtf and formatting it must happen together.
        /// </summary>
        private static readonly RtfRenderer _instance = new RtfRenderer();

        #region W32 GDI

        /// <summary>
        /// Sends a window message directly to the control's handle. Reading Handle creates the
        /// native window the first time it is used.
        /// </summary>
        [DllImport("USER32.dll", EntryPoint = "SendMessage")]
        private static extern System.IntPtr SendMessage(System.IntPtr hWnd, int msg, System.IntPtr wp, System.IntPtr lp);

        #endregion

        /// <summary>
        /// Renders all of the control's text onto the destination's device context in a single
        /// EM_FORMATRANGE pass and returns the message's result.
        /// </summary>
        public int FormatRtfRange(Graphics destination)
        {
            // Page and print rectangles both span 0 to 16777216 on each axis, and EM_FORMATRANGE
            // lays the text out inside them.
            NativeRect rectSize = new NativeRect();
            rectSize.Top = 0;
            rectSize.Bottom = 16777216;
            rectSize.Left = 0;
            rectSize.Right = 16777216;

            IntPtr hdc = destination.GetHdc();
            FormatRangeInfo fmtRange = new FormatRangeInfo();

            // The character range covers the whole text, from 0 to TextLength.
            fmtRange.Range.End = TextLength;
            fmtRange.Range.Start = 0;
            fmtRange.Hdc = hdc;
            // The same DC is used for both measuring and drawing, so text is laid out for the
            // metafile it is recorded into.
            fmtRange.HdcTarget = hdc;
            fmtRange.PageRect = rectSize;
            fmtRange.PrintRect = rectSize;
            // A nonzero wParam makes EM_FORMATRANGE draw the text rather than only measure it.
            IntPtr wpar = new IntPtr(1);
            IntPtr lpar = IntPtr.Zero;
            IntPtr wr;
            try
            {
                lpar = Marshal.AllocCoTaskMem(Marshal.SizeOf(fmtRange));

                Marshal.StructureToPtr(fmtRange, lpar, false);

                // The structure is marshalled into unmanaged memory, because the control reads the
                // FORMATRANGE through the lParam pointer.
                wr = SendMessage(Handle, EM_FORMATRANGE, wpar, lpar);
                Marshal.FreeCoTaskMem(lpar);
                // Calling EM_FORMATRANGE with null arguments makes the control free its cached
                // formatting information.
                SendMessage(Handle, EM_FORMATRANGE, IntPtr.Zero, IntPtr.Zero);
            }
            finally
            {
                // GetHdc locks the Graphics, so it must be released before that Graphics is used
                // or disposed again.
                destination.ReleaseHdc(hdc);
            }

            // The result of the rendering call, which is the index just past the last character
            // that fit.
            return wr.ToInt32();
        }

        /// <summary>
        /// Returns a new metafile holding the rendered RTF. The caller owns it.
        /// </summary>
        public static Metafile RtfToMetafile(string rtf)
        {
            Metafile result;

            // The lock covers the Rtf assignment, the formatting and the replay, because all of
            // them use the shared control.
            lock (_instance)
            {
                _instance.Rtf = rtf;

                // The 1 x 1 bitmap only supplies a reference DC for creating the metafiles.
                using (Bitmap b = new Bitmap(1, 1))
                using (Graphics g = Graphics.FromImage(b))
                {
                    IntPtr hdc = g.GetHdc();
                    Metafile mf = null;
                    Metafile mfInfo = null;
                    try
                    {
                        // Both metafiles are created against the same reference DC, recording EMF
                        // records only.
                        mf = new Metafile(hdc, EmfType.EmfOnly);
                        mfInfo = new Metafile(hdc, EmfType.EmfOnly);
                    }
                    finally
                    {
                        // The reference DC is released before anything records into either
                        // metafile.
                        g.ReleaseHdc(hdc);
                    }

                    try
                    {
                        // Disposing gfx ends recording into mf, which must happen before mf can be
                        // enumerated.
                        using (Graphics gfx = Graphics.FromImage(mf))
                        {
                            _instance.FormatRtfRange(gfx);
                        }
                        // Replays the recorded records into mfInfo, skipping some text records.
                        // Only mfInfo leaves this method, and mf is disposed in the finally block.
                        MetafilePlayer.CopyMetafile(mf, mfInfo);
                        result = mfInfo;
                    }
                    finally
                    {
                        mf.Dispose();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Copies one metafile into another, record by record, with a per-record filter. It is used
        /// only through CopyMetafile.
        /// </summary>
        internal class MetafilePlayer
        {
            private Metafile _source;
            private Metafile _target;

            private MetafilePlayer(Metafile source, Metafile target)
            {
                _source = source;
                _target = target;
            }

            /// <summary>
            /// Enumerating the source while a Graphics on the target is open makes each PlayRecord
            /// call draw into the target. Disposing that Graphics ends the target's recording.
            /// </summary>
            private void Play()
            {
                using (Graphics g = Graphics.FromImage(_target))
                {
                    g.EnumerateMetafile(_source, Point.Empty, new Graphics.EnumerateMetafileProc(EnumerateRecord));
                }
            }

            public static void CopyMetafile(Metafile source, Metafile target)
            {
                MetafilePlayer player = new MetafilePlayer(source, target);
                player.Play();
            }

            /// <summary>
            /// Returns true for every record, so enumeration always runs to the end.
            /// </summary>
            private bool EnumerateRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
            {
                // Records without data are replayed without data.
                if (data != IntPtr.Zero)
                {
                    // The record data is copied into a managed array, because PlayRecord takes a
                    // byte array and not a pointer.
                    byte[] bytes = new byte[dataSize];
                    Marshal.Copy(data, bytes, 0, dataSize);
                    // ExtTextOut records are replayed only when the 32-bit value at byte offset 36
                    // of their data is nonzero. All other record types are replayed unchanged.
                    if (recordType == EmfPlusRecordType.EmfExtTextOutA || recordType == EmfPlusRecordType.EmfExtTextOutW)
                    {
                        int options = BitConverter.ToInt32(bytes, 36);
                        if (options != 0)
                            _source.PlayRecord(recordType, flags, dataSize, bytes);
                    }
                    else
                    {
                        _source.PlayRecord(recordType, flags, dataSize, bytes);
                    }
                }
                else
                {
                    _source.PlayRecord(recordType, flags, 0, null);
                }
                return true;
            }
        }

        /// <summary>
        /// StructureToPtr copies these structs in declaration order into the FORMATRANGE layout
        /// that EM_FORMATRANGE reads, so their fields must not be reordered or retyped.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct NativeRect
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct CharRange
        {
            public int Start;
            public int End;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct FormatRangeInfo
        {
            public System.IntPtr Hdc;
            public System.IntPtr HdcTarget;
            public NativeRect PageRect;
            public NativeRect PrintRect;
            public CharRange Range;
        }
    }
}
