/*
 * Paints two-colour gradient fills onto a PdfCanvas and turns RTF text into an enhanced metafile.
 * DrawGradient reads the colours, style and variant from the fill and dispatches on the style.
 * Linear styles go to DrawLinearGradient, and diagonal styles do too after the canvas is rotated.
 * Corner and centre styles go to DrawStyledGradient, which tiles the area with gradient-filled
 * triangles. The metafile path renders the text through one shared, locked rich text box into a
 * scratch metafile, then copies its records into the returned metafile, dropping text records
 * whose character count is zero.
 */
using LanvoDex.Graphics;
using MellaRio;
using MellaRio.Core;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

internal class GradientRenderer
{
    /// <summary>
    /// The returned metafile belongs to the caller. Concurrent calls are serialized by the lock
    /// inside ConvertRtfToMetafile.
    /// </summary>
    public static Metafile CreateRtfMetafile(string rtf)
    {
        return RtfMetafileBox.ConvertRtfToMetafile(rtf);
    }

    /// <summary>
    /// Fills bounds with a linear gradient. The brush runs horizontally for Horizontal mode and
    /// vertically for every other mode, including both diagonals, because callers rotate the canvas
    /// for diagonals. Variant 2 reverses the colours, variant 3 mirrors the gradient from each
    /// outer edge to the middle, and any other variant runs from start to end.
    /// </summary>
    private void DrawLinearGradient(PdfCanvas canvas, RectangleF bounds, Color startColor, Color endColor, GradientVariantsType variant, PdfLinearGradientMode mode)
    {
        PdfLinearGradientMode brushMode = mode == PdfLinearGradientMode.Horizontal ? mode : PdfLinearGradientMode.Vertical;
        PdfBrush brush;
        switch (variant)
        {
            case GradientVariantsType.ShadingVariants2:
                brush = new PdfLinearGradientBrush(bounds, endColor, startColor, brushMode);
                canvas.DrawRectangle(brush, bounds);
                return;
            case GradientVariantsType.ShadingVariants3:
                break;
            default:
                brush = new PdfLinearGradientBrush(bounds, startColor, endColor, brushMode);
                canvas.DrawRectangle(brush, bounds);
                return;
        }

        // Variant 3 only: bounds is split into two halves, each with a half-length gradient. If
        // mode matches none of the cases below, both halves stay empty.
        RectangleF first = RectangleF.Empty;
        RectangleF second = RectangleF.Empty;
        switch (mode)
        {
            case PdfLinearGradientMode.BackwardDiagonal:
            case PdfLinearGradientMode.ForwardDiagonal:
                // Diagonal modes are split top and bottom to match the vertical brush. Each half
                // is one unit taller than half the height, and the second starts one unit above
                // the middle, so the halves overlap. For example, with height 10 the first covers
                // 0 to 6 and the second covers 4 to 10.
                first = new RectangleF(bounds.Left, bounds.Top, bounds.Width, bounds.Height / 2f + 1f);
                second = new RectangleF(bounds.Left, bounds.Top + bounds.Height / 2f - 1f, bounds.Width, bounds.Height / 2f + 1f);
                break;
            case PdfLinearGradientMode.Horizontal:
                first = new RectangleF(bounds.Left, bounds.Top, bounds.Width / 2f, bounds.Height);
                second = new RectangleF(bounds.Left + bounds.Width / 2f, bounds.Top, bounds.Width / 2f, bounds.Height);
                break;
            case PdfLinearGradientMode.Vertical:
                first = new RectangleF(bounds.Left, bounds.Top, bounds.Width, bounds.Height / 2f);
                second = new RectangleF(bounds.Left, bounds.Top + bounds.Height / 2f, bounds.Width, bounds.Height / 2f);
                break;
        }

        // The first half runs start to end and the second runs end to start, so endColor meets at
        // the seam and startColor sits at both outer edges.
        brush = new PdfLinearGradientBrush(first, startColor, endColor, brushMode);
        canvas.DrawRectangle(brush, first);
        brush = new PdfLinearGradientBrush(second, endColor, startColor, brushMode);
        canvas.DrawRectangle(brush, second);
    }

    /// <summary>
    /// Style names describe the colour bands, so Horizontal bands are drawn with a vertical brush
    /// and Vertical bands with a horizontal one. A style without a case below draws nothing.
    /// backColor is passed as the start colour throughout.
    /// </summary>
    public void DrawGradient(spr3796 fill, RectangleF bounds, PdfCanvas canvas)
    {
        IGradient gradient = fill.__n48449a14a4ff7d79bb7a1b6f();
        Color backColor = gradient.BackColor;
        Color foreColor = gradient.ForeColor;
        GradientStyleType gradientStyle = gradient.GradientStyle;
        switch (gradientStyle)
        {
            case GradientStyleType.Horizontal:
                DrawLinearGradient(canvas, bounds, backColor, foreColor, gradient.GradientVariant, PdfLinearGradientMode.Vertical);
                return;
            case GradientStyleType.Vertical:
                DrawLinearGradient(canvas, bounds, backColor, foreColor, gradient.GradientVariant, PdfLinearGradientMode.Horizontal);
                return;
            case GradientStyleType.DiagonalUp:
            case GradientStyleType.DiagonalDown:
                // angle is the slope of the rectangle's diagonal, and the rotated box must be
                // larger to cover the rectangle. For a 4x3 rectangle, angle is about 36.87
                // degrees, with cos 0.8 and sin 0.6. That gives width 4*0.8+3*0.6=5.0, height
                // 4*0.6+3*0.8=4.8, and offsets 1.8 and 2.4. A zero width makes the ratio infinite
                // (90 degrees), or NaN when height is also zero.
                double angle = Math.Atan((double)(bounds.Height / bounds.Width));
                double cos = Math.Cos(angle);
                double sin = Math.Sin(angle);
                float width = (float)(bounds.Width * cos + bounds.Height * sin);
                float height = (float)(bounds.Width * sin + bounds.Height * cos);
                float offsetX = (float)(bounds.Height * sin);
                float offsetY = (float)(bounds.Height * cos);
                RectangleF surrounding = new RectangleF(0f, 0f, width, height);
                angle = angle / Math.PI * 180.0;
                // Save, SetClip and Restore keep the rotation and clip confined to this fill. The
                // clip trims the oversized rotated box back to bounds.
                canvas.Save();
                canvas.SetClip(bounds);
                canvas.TranslateTransform(bounds.X, bounds.Y);
                // DiagonalDown rotates by +angle and shifts up by offsetY. DiagonalUp rotates by
                // -angle and shifts left by offsetX. In both cases the box's corners land on the
                // rectangle's edges, so it covers the rectangle exactly, and the vertical brush
                // changes colour across the rotated axis.
                if (gradient.GradientStyle != GradientStyleType.DiagonalUp)
                {
                    canvas.RotateTransform((float)angle);
                    canvas.TranslateTransform(0f, -offsetY);
                    DrawLinearGradient(canvas, surrounding, backColor, foreColor, gradient.GradientVariant, PdfLinearGradientMode.BackwardDiagonal);
                }
                else
                {
                    canvas.RotateTransform(-(float)angle);
                    canvas.TranslateTransform(-offsetX, 0f);
                    DrawLinearGradient(canvas, surrounding, backColor, foreColor, gradient.GradientVariant, PdfLinearGradientMode.ForwardDiagonal);
                }
                canvas.Restore();
                return;
            case GradientStyleType.FromCorner:
            case GradientStyleType.FromCenter:
                DrawStyledGradient(canvas, bounds, gradient.GradientStyle, gradient.GradientVariant, backColor, foreColor);
                return;
        }
    }

    /// <summary>
    /// Draws the FromCenter and FromCorner styles by splitting the area into triangles. Each
    /// triangle gets a linear gradient over its half or over the whole area, with colours chosen so
    /// neighbours agree along shared diagonals. Because of the swap below, the incoming startColor
    /// ends up at the centre or chosen corner, and the incoming endColor at the far edges.
    /// </summary>
    public void DrawStyledGradient(PdfCanvas canvas, RectangleF bounds, GradientStyleType style, GradientVariantsType variant, Color startColor, Color endColor)
    {
        Color color = startColor;
        startColor = endColor;
        endColor = color;
        // radius is used for both circles of every radial seam brush, and penWidth is the width of
        // the seam lines.
        float radius = 2f;
        float penWidth = 1f;
        canvas.Save();
        canvas.SetClip(bounds);
        // area is bounds grown by one unit on every side. Painting past the edges and clipping
        // back to bounds keeps the edges fully covered.
        RectangleF area = new RectangleF(bounds.Left - 1f, bounds.Top - 1f, bounds.Width + 2f, bounds.Height + 2f);

        if (style == GradientStyleType.FromCenter)
        {
            RectangleF leftHalf = new RectangleF(area.Left, area.Top, area.Width / 2f, area.Height);
            RectangleF topHalf = new RectangleF(area.Left, area.Top, area.Width, area.Height / 2f);
            RectangleF rightHalf = new RectangleF(area.Left + area.Width / 2f, area.Top, area.Width / 2f, area.Height);
            RectangleF bottomHalf = new RectangleF(area.Left, area.Top + area.Height / 2f, area.Width, area.Height / 2f);
            // center is the midpoint of area and the other four points are its corners. FromCenter
            // ignores the variant.
            PointF center = new PointF(rightHalf.Left, topHalf.Bottom);
            PointF topLeft = leftHalf.Location;
            PointF topRight = new PointF(topHalf.Right, topHalf.Top);
            PointF bottomRight = new PointF(rightHalf.Right, rightHalf.Bottom);
            PointF bottomLeft = new PointF(bottomHalf.Left, bottomHalf.Bottom);

            // Each corner-to-centre diagonal is first stroked with a 1-unit pen whose radial brush
            // spans from that corner to the centre. These lines run along the seams where the
            // triangles below meet.
            PdfRadialGradientBrush lineBrush = new PdfRadialGradientBrush(topLeft, radius, center, radius, startColor, endColor);
            canvas.DrawLine(new PdfPen(lineBrush, penWidth), topLeft, center);
            lineBrush = new PdfRadialGradientBrush(topRight, radius, center, radius, startColor, endColor);
            canvas.DrawLine(new PdfPen(lineBrush, penWidth), topRight, center);
            lineBrush = new PdfRadialGradientBrush(bottomRight, radius, center, radius, startColor, endColor);
            canvas.DrawLine(new PdfPen(lineBrush, penWidth), bottomRight, center);
            lineBrush = new PdfRadialGradientBrush(bottomLeft, radius, center, radius, startColor, endColor);
            canvas.DrawLine(new PdfPen(lineBrush, penWidth), bottomLeft, center);

            // Each of the four triangles is filled over its own half. Left and top run from
            // startColor at the outer edge to endColor at the centre. Right and bottom reverse the
            // colours because their outer edge lies at the far side of their half.
            PdfLinearGradientBrush fillBrush = new PdfLinearGradientBrush(leftHalf, startColor, endColor, PdfLinearGradientMode.Horizontal);
            canvas.DrawPolygon(fillBrush, new PointF[] { center, topLeft, bottomLeft });
            fillBrush = new PdfLinearGradientBrush(topHalf, startColor, endColor, PdfLinearGradientMode.Vertical);
            canvas.DrawPolygon(fillBrush, new PointF[] { center, topLeft, topRight });
            fillBrush = new PdfLinearGradientBrush(rightHalf, endColor, startColor, PdfLinearGradientMode.Horizontal);
            canvas.DrawPolygon(fillBrush, new PointF[] { center, topRight, bottomRight });
            fillBrush = new PdfLinearGradientBrush(bottomHalf, endColor, startColor, PdfLinearGradientMode.Vertical);
            canvas.DrawPolygon(fillBrush, new PointF[] { center, bottomRight, bottomLeft });
        }
        else
        {
            PointF topLeft = area.Location;
            PointF topRight = new PointF(area.Right, area.Top);
            PointF bottomRight = new PointF(area.Right, area.Bottom);
            PointF bottomLeft = new PointF(area.Left, area.Bottom);
            // Each variant puts endColor at a different corner: 1 top-left, 2 top-right, 3
            // bottom-left, 4 bottom-right, with startColor at the other three. The seam diagonal
            // is stroked first. Then the two triangles beside it are filled over the whole area,
            // one with a horizontal brush and one with a vertical brush, so their colours match
            // along the diagonal. Any other variant draws nothing here.
            switch (variant)
            {
                case GradientVariantsType.ShadingVariants1:
                {
                    PdfRadialGradientBrush lineBrush = new PdfRadialGradientBrush(bottomRight, radius, topLeft, radius, startColor, endColor);
                    canvas.DrawLine(new PdfPen(lineBrush, penWidth), bottomRight, topLeft);
                    PdfLinearGradientBrush fillBrush = new PdfLinearGradientBrush(area, endColor, startColor, PdfLinearGradientMode.Horizontal);
                    canvas.DrawPolygon(fillBrush, new PointF[] { topLeft, topRight, bottomRight });
                    fillBrush = new PdfLinearGradientBrush(area, endColor, startColor, PdfLinearGradientMode.Vertical);
                    canvas.DrawPolygon(fillBrush, new PointF[] { topLeft, bottomRight, bottomLeft });
                    break;
                }
                case GradientVariantsType.ShadingVariants2:
                {
                    PdfRadialGradientBrush lineBrush = new PdfRadialGradientBrush(bottomLeft, radius, topRight, radius, startColor, endColor);
                    canvas.DrawLine(new PdfPen(lineBrush, penWidth), bottomLeft, topRight);
                    PdfLinearGradientBrush fillBrush = new PdfLinearGradientBrush(area, startColor, endColor, PdfLinearGradientMode.Horizontal);
                    canvas.DrawPolygon(fillBrush, new PointF[] { topLeft, topRight, bottomLeft });
                    fillBrush = new PdfLinearGradientBrush(area, endColor, startColor, PdfLinearGradientMode.Vertical);
                    canvas.DrawPolygon(fillBrush, new PointF[] { topRight, bottomRight, bottomLeft });
                    break;
                }
                case GradientVariantsType.ShadingVariants3:
                {
                    PdfRadialGradientBrush lineBrush = new PdfRadialGradientBrush(topRight, radius, bottomLeft, radius, startColor, endColor);
                    canvas.DrawLine(new PdfPen(lineBrush, penWidth), topRight, bottomLeft);
                    PdfLinearGradientBrush fillBrush = new PdfLinearGradientBrush(area, startColor, endColor, PdfLinearGradientMode.Vertical);
                    canvas.DrawPolygon(fillBrush, new PointF[] { topLeft, topRight, bottomLeft });
                    fillBrush = new PdfLinearGradientBrush(area, endColor, startColor, PdfLinearGradientMode.Horizontal);
                    canvas.DrawPolygon(fillBrush, new PointF[] { topRight, bottomRight, bottomLeft });
                    break;
                }
                case GradientVariantsType.ShadingVariants4:
                {
                    PdfRadialGradientBrush lineBrush = new PdfRadialGradientBrush(topLeft, radius, bottomRight, radius, startColor, endColor);
                    canvas.DrawLine(new PdfPen(lineBrush, penWidth), topLeft, bottomRight);
                    PdfLinearGradientBrush fillBrush = new PdfLinearGradientBrush(area, startColor, endColor, PdfLinearGradientMode.Horizontal);
                    canvas.DrawPolygon(fillBrush, new PointF[] { topLeft, bottomRight, bottomLeft });
                    fillBrush = new PdfLinearGradientBrush(area, startColor, endColor, PdfLinearGradientMode.Vertical);
                    canvas.DrawPolygon(fillBrush, new PointF[] { topLeft, bottomRight, topRight });
                    break;
                }
            }
        }

        // Restore pairs with the Save above, so the clip does not carry over to later drawing on
        // the canvas.
        canvas.Restore();
    }

    public GradientRenderer()
    {
    }

    /// <summary>
    /// A RichTextBox subclass that lays out RTF and renders it into a device context through a
    /// native format-range message.
    /// </summary>
    private class RtfMetafileBox : RichTextBox
    {
        /// <summary>
        /// The rich edit EM_FORMATRANGE message number.
        /// </summary>
        private const int EmFormatRange = 1081;

        /// <summary>
        /// One instance serves every conversion. ConvertRtfToMetafile locks on it so that setting
        /// Rtf and rendering cannot interleave between threads.
        /// </summary>
        private static readonly RtfMetafileBox SharedBox;

        [DllImport("USER32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        static RtfMetafileBox()
        {
            SharedBox = new RtfMetafileBox();
        }

        /// <summary>
        /// Renders the box's whole text, from 0 to TextLength, into the graphics' device context
        /// with EM_FORMATRANGE. It returns the message result, which for this message is the index
        /// of the first character not rendered.
        /// </summary>
        public int FormatRangeTo(Graphics graphics)
        {
            FormatRange formatRange = default(FormatRange);
            NativeRect rect = default(NativeRect);
            rect.Top = 0;
            // The page and print rectangles span 0 to 16777216 on both axes. EM_FORMATRANGE
            // measures these rectangles in twips.
            rect.Bottom = 16777216;
            rect.Left = 0;
            rect.Right = 16777216;
            // The HDC is held until SendMessage returns. The Graphics must not be drawn on before
            // ReleaseHdc.
            IntPtr hdc = graphics.GetHdc();
            formatRange.Range.EndPosition = TextLength;
            formatRange.Range.StartPosition = 0;
            // The same device context is used both to render into and to measure against.
            formatRange.Hdc = hdc;
            formatRange.HdcTarget = hdc;
            formatRange.PrintRect = rect;
            formatRange.PageRect = rect;
            // A nonzero wParam makes the message render the text rather than only measure it.
            IntPtr wParam = new IntPtr(1);
            // The structure is copied to unmanaged memory because the message takes a pointer. The
            // block is freed once the synchronous call returns.
            IntPtr lParam = Marshal.AllocCoTaskMem(Marshal.SizeOf(formatRange));
            Marshal.StructureToPtr(formatRange, lParam, false);
            IntPtr result = SendMessage(Handle, EmFormatRange, wParam, lParam);
            Marshal.FreeCoTaskMem(lParam);
            graphics.ReleaseHdc(hdc);
            return result.ToInt32();
        }

        /// <summary>
        /// Both metafiles are created against the HDC of a 1x1 bitmap, which serves only as a
        /// reference device. Recording into source ends when its Graphics is disposed, so the copy
        /// runs after that using block. The caller owns the returned target, and source is disposed
        /// in the finally.
        /// </summary>
        public static Metafile ConvertRtfToMetafile(string rtf)
        {
            lock (SharedBox)
            {
                SharedBox.Rtf = rtf;
                using (Bitmap bitmap = new Bitmap(1, 1))
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    IntPtr hdc = graphics.GetHdc();
                    Metafile source = null;
                    Metafile target = null;
                    try
                    {
                        source = new Metafile(hdc, EmfType.EmfOnly);
                        target = new Metafile(hdc, EmfType.EmfOnly);
                    }
                    finally
                    {
                        // The reference HDC is needed only to create the metafiles, and it is
                        // released before any drawing starts.
                        graphics.ReleaseHdc(hdc);
                    }

                    try
                    {
                        using (Graphics metafileGraphics = Graphics.FromImage(source))
                        {
                            SharedBox.FormatRangeTo(metafileGraphics);
                        }

                        MetafileRecordCopier.CopyMetafile(source, target);
                        return target;
                    }
                    finally
                    {
                        source.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Replays one metafile's records into another through Graphics.EnumerateMetafile, with
        /// PlayRecord deciding which records pass through.
        /// </summary>
        internal class MetafileRecordCopier
        {
            private Metafile source;

            private Metafile target;

            private MetafileRecordCopier(Metafile source, Metafile target)
            {
                this.source = source;
                this.target = target;
            }

            /// <summary>
            /// Disposing the Graphics over target ends target's recording, so target is complete
            /// only once this method returns.
            /// </summary>
            private void Copy()
            {
                using (Graphics graphics = Graphics.FromImage(target))
                {
                    graphics.EnumerateMetafile(source, Point.Empty, new Graphics.EnumerateMetafileProc(PlayRecord));
                }
            }

            public static void CopyMetafile(Metafile source, Metafile target)
            {
                MetafileRecordCopier copier = new MetafileRecordCopier(source, target);
                copier.Copy();
            }

            /// <summary>
            /// Enumeration callback: returning true moves on to the next record, so a skipped
            /// record is simply not played. Records with no data are skipped. Text-output records
            /// are dropped when the 32-bit value at byte 36 of their data, read as the character
            /// count, is zero. Every other record is played through source onto the target's
            /// Graphics.
            /// </summary>
            private bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
            {
                if (data == IntPtr.Zero)
                {
                    return true;
                }

                // The record data is copied into a managed array because Metafile.PlayRecord takes
                // a byte array.
                byte[] buffer = new byte[dataSize];
                Marshal.Copy(data, buffer, 0, dataSize);
                if (recordType == EmfPlusRecordType.EmfExtTextOutA || recordType == EmfPlusRecordType.EmfExtTextOutW)
                {
                    int charCount = BitConverter.ToInt32(buffer, 36);
                    if (charCount == 0)
                    {
                        return true;
                    }
                }

                source.PlayRecord(recordType, flags, dataSize, buffer);
                return true;
            }
        }

        /// <summary>
        /// Sequential layout mirrors the native RECT structure, and its field order must not change
        /// or the marshalled block will be misread.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct NativeRect
        {
            public int Left;

            public int Top;

            public int Right;

            public int Bottom;
        }

        /// <summary>
        /// The character span to render. FormatRangeTo sets it to cover the whole text.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct CharRange
        {
            public int StartPosition;

            public int EndPosition;
        }

        /// <summary>
        /// Passed by pointer with EM_FORMATRANGE. The field order follows the native structure:
        /// render HDC, measuring HDC, print rectangle, page rectangle, then the character range.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct FormatRange
        {
            public IntPtr Hdc;

            public IntPtr HdcTarget;

            public NativeRect PrintRect;

            public NativeRect PageRect;

            public CharRange Range;
        }
    }
}
