/*
 * Renders RTF text into an EMF metafile and paints gradient fills onto a PdfCanvas. For RTF, one
 * hidden RichTextBox instance, shared under a lock, loads the text and formats it into a recording
 * metafile through EM_FORMATRANGE. The records are then replayed into a second metafile, which is
 * returned, and text-out records with zero characters are dropped along the way. For gradients,
 * DrawGradientShape reads the shape's gradient and dispatches by style. Linear and diagonal styles
 * go to DrawLinearGradient, with the canvas rotated for diagonals. Corner and center styles go to
 * DrawGradientStyle, which builds the fill from triangles. Every path that changes the clip or
 * transform wraps it in a paired Save/Restore.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using MellaRio;
using LanvoDex.Graphics;

internal class DocumentRenderer
{
    /// <summary>
    /// Static entry point; the returned metafile belongs to the caller, and concurrent calls are
    /// serialized by the shared renderer's lock.
    /// </summary>
    public static Metafile ConvertRtfToMetafile(string rtf)
    {
        return RtfMetadorraRener.RtfToMetafile(rtf);
    }

    private void DrawLinearGradient(PdfCanvas canvas, RectangleF bounds, Color backColor, Color foreColor, GradientVariantsType variant, PdfLinearGradientMode mode)
    {
        // Any mode other than Horizontal, diagonals included, yields a vertical brush; the
        // diagonal modes only affect how variant 3 splits the area.
        PdfLinearGradientMode brushMode = mode == PdfLinearGradientMode.Horizontal ? PdfLinearGradientMode.Horizontal : PdfLinearGradientMode.Vertical;
        PdfBrush brush;
        switch (variant)
        {
            // Same span as the default case but with the colors reversed, so the fill runs from
            // fore color to back color.
            case GradientVariantsType.ShadingVariants2:
                brush = new PdfLinearGradientBrush(bounds, (PdfRGBColor)foreColor, (PdfRGBColor)backColor, brushMode);
                canvas.DrawRectangle(brush, bounds);
                return;
            // Two halves are filled with mirrored gradients (back→fore, then fore→back), so the
            // fore color meets at the seam and the back color sits at both outer edges.
            case GradientVariantsType.ShadingVariants3:
            {
                RectangleF first = RectangleF.Empty;
                RectangleF second = RectangleF.Empty;
                switch (mode)
                {
                    case PdfLinearGradientMode.BackwardDiagonal:
                    case PdfLinearGradientMode.ForwardDiagonal:
                        // Diagonal splits overlap by two units around the middle so no gap shows;
                        // with height 100, first covers 0–51 and second 49–100.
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
                brush = new PdfLinearGradientBrush(first, (PdfRGBColor)backColor, (PdfRGBColor)foreColor, brushMode);
                canvas.DrawRectangle(brush, first);
                brush = new PdfLinearGradientBrush(second, (PdfRGBColor)foreColor, (PdfRGBColor)backColor, brushMode);
                canvas.DrawRectangle(brush, second);
                return;
            }
            default:
                // Any other variant fills the whole bounds from back color to fore color.
                brush = new PdfLinearGradientBrush(bounds, (PdfRGBColor)backColor, (PdfRGBColor)foreColor, brushMode);
                canvas.DrawRectangle(brush, bounds);
                return;
        }
    }

    public void DrawGradientShape(spr3794 shape, RectangleF bounds, PdfCanvas canvas)
    {
        // The style uses the mode of the other axis: Horizontal style is drawn with the Vertical
        // mode, and Vertical style with the Horizontal mode.
        MellaRio.Core.IGradient gradient = shape.__n48449a14a4ff7d79bb7a1b6f();
        Color backColor = gradient.BackColor;
        Color foreColor = gradient.ForeColor;
        GradientStyleType style = gradient.GradientStyle;
        switch (style)
        {
            case GradientStyleType.Horizontal:
                DrawLinearGradient(canvas, bounds, backColor, foreColor, gradient.GradientVariant, PdfLinearGradientMode.Vertical);
                return;
            case GradientStyleType.Vertical:
                DrawLinearGradient(canvas, bounds, backColor, foreColor, gradient.GradientVariant, PdfLinearGradientMode.Horizontal);
                return;
            case GradientStyleType.DiagonalUp:
            case GradientStyleType.DiagonalDown:
            {
                // The angle is that of the bounds' diagonal. For a 200×100 box it is about 26.57°,
                // with cos ≈ 0.894 and sin ≈ 0.447. That gives width ≈ 223.6 (the diagonal's
                // length), height ≈ 178.9, offsetX ≈ 44.7 and offsetY ≈ 89.4.
                double angle = Math.Atan((double)(bounds.Height / bounds.Width));
                double cos = Math.Cos(angle);
                double sin = Math.Sin(angle);
                float width = (float)(bounds.Width * cos + bounds.Height * sin);
                float height = (float)(bounds.Width * sin + bounds.Height * cos);
                float offsetX = (float)(bounds.Height * sin);
                float offsetY = (float)(bounds.Height * cos);
                RectangleF rotatedBounds = new RectangleF(0f, 0f, width, height);
                // RotateTransform takes degrees, so the radian angle is converted here after the
                // trigonometry is done.
                angle = angle / Math.PI * 180.0;
                // The clip and transforms below are undone by the Restore call, so they must stay
                // paired; the clip keeps the larger rotated rectangle from painting outside
                // bounds.
                canvas.Save();
                canvas.SetClip(bounds);
                // The origin moves to the box corner before rotating, so the rotation pivots there
                // rather than at the page origin.
                canvas.TranslateTransform(bounds.X, bounds.Y);
                if (gradient.GradientStyle != GradientStyleType.DiagonalUp)
                {
                    // DiagonalDown rotates clockwise, then shifts up by offsetY so the rotated
                    // rectangle starts above the corner.
                    canvas.RotateTransform((float)angle);
                    canvas.TranslateTransform(0f, -offsetY);
                    DrawLinearGradient(canvas, rotatedBounds, backColor, foreColor, gradient.GradientVariant, PdfLinearGradientMode.BackwardDiagonal);
                }
                else
                {
                    // DiagonalUp rotates the other way and shifts left by offsetX instead.
                    canvas.RotateTransform(-(float)angle);
                    canvas.TranslateTransform(-offsetX, 0f);
                    DrawLinearGradient(canvas, rotatedBounds, backColor, foreColor, gradient.GradientVariant, PdfLinearGradientMode.ForwardDiagonal);
                }
                canvas.Restore();
                return;
            }
            case GradientStyleType.FromCorner:
            case GradientStyleType.FromCenter:
                // Any style value not matched above draws nothing.
                DrawGradientStyle(canvas, bounds, gradient.GradientStyle, gradient.GradientVariant, backColor, foreColor);
                return;
        }
    }

    public void DrawGradientStyle(PdfCanvas canvas, RectangleF bounds, GradientStyleType style, GradientVariantsType variant, Color backColor, Color foreColor)
    {
        // Back and fore colors are swapped on entry, so every "backColor" below is the gradient's
        // fore color and the reverse.
        Color swap = backColor;
        backColor = foreColor;
        foreColor = swap;
        // Each triangle seam is covered by a 1-unit line whose radial brush runs from one end
        // point to the other with a radius of 2.
        float radius = 2f;
        float penWidth = 1f;
        canvas.Save();
        canvas.SetClip(bounds);
        // The fill area extends one unit past bounds on every side, so edge pixels are covered;
        // the clip trims the excess.
        RectangleF area = new RectangleF(bounds.Left - 1f, bounds.Top - 1f, bounds.Width + 2f, bounds.Height + 2f);

        if (style != GradientStyleType.FromCenter)
        {
            PointF topLeft = area.Location;
            PointF topRight = new PointF(area.Right, area.Top);
            PointF bottomRight = new PointF(area.Right, area.Bottom);
            PointF bottomLeft = new PointF(area.Left, area.Bottom);
            // Each variant picks one diagonal, draws its seam line, then fills the two triangles
            // on either side with linear brushes that span the whole area. A variant outside 1–4
            // draws nothing inside the clip.
            switch (variant)
            {
                case GradientVariantsType.ShadingVariants1:
                    canvas.DrawLine(new PdfPen(new PdfRadialGradientBrush(bottomRight, radius, topLeft, radius, (PdfRGBColor)backColor, (PdfRGBColor)foreColor), penWidth), bottomRight, topLeft);
                    canvas.DrawPolygon(new PdfLinearGradientBrush(area, (PdfRGBColor)foreColor, (PdfRGBColor)backColor, PdfLinearGradientMode.Horizontal), new PointF[] { topLeft, topRight, bottomRight });
                    canvas.DrawPolygon(new PdfLinearGradientBrush(area, (PdfRGBColor)foreColor, (PdfRGBColor)backColor, PdfLinearGradientMode.Vertical), new PointF[] { topLeft, bottomRight, bottomLeft });
                    break;
                case GradientVariantsType.ShadingVariants2:
                    canvas.DrawLine(new PdfPen(new PdfRadialGradientBrush(bottomLeft, radius, topRight, radius, (PdfRGBColor)backColor, (PdfRGBColor)foreColor), penWidth), bottomLeft, topRight);
                    canvas.DrawPolygon(new PdfLinearGradientBrush(area, (PdfRGBColor)backColor, (PdfRGBColor)foreColor, PdfLinearGradientMode.Horizontal), new PointF[] { topLeft, topRight, bottomLeft });
                    canvas.DrawPolygon(new PdfLinearGradientBrush(area, (PdfRGBColor)foreColor, (PdfRGBColor)backColor, PdfLinearGradientMode.Vertical), new PointF[] { topRight, bottomRight, bottomLeft });
                    break;
                case GradientVariantsType.ShadingVariants3:
                    canvas.DrawLine(new PdfPen(new PdfRadialGradientBrush(topRight, radius, bottomLeft, radius, (PdfRGBColor)backColor, (PdfRGBColor)foreColor), penWidth), topRight, bottomLeft);
                    canvas.DrawPolygon(new PdfLinearGradientBrush(area, (PdfRGBColor)backColor, (PdfRGBColor)foreColor, PdfLinearGradientMode.Vertical), new PointF[] { topLeft, topRight, bottomLeft });
                    canvas.DrawPolygon(new PdfLinearGradientBrush(area, (PdfRGBColor)foreColor, (PdfRGBColor)backColor, PdfLinearGradientMode.Horizontal), new PointF[] { topRight, bottomRight, bottomLeft });
                    break;
                case GradientVariantsType.ShadingVariants4:
                    canvas.DrawLine(new PdfPen(new PdfRadialGradientBrush(topLeft, radius, bottomRight, radius, (PdfRGBColor)backColor, (PdfRGBColor)foreColor), penWidth), topLeft, bottomRight);
                    canvas.DrawPolygon(new PdfLinearGradientBrush(area, (PdfRGBColor)backColor, (PdfRGBColor)foreColor, PdfLinearGradientMode.Horizontal), new PointF[] { topLeft, bottomRight, bottomLeft });
                    canvas.DrawPolygon(new PdfLinearGradientBrush(area, (PdfRGBColor)backColor, (PdfRGBColor)foreColor, PdfLinearGradientMode.Vertical), new PointF[] { topLeft, bottomRight, topRight });
                    break;
            }
        }
        else
        {
            // The four half-rectangles serve as brush extents for the four triangles that meet at
            // the center; each triangle's gradient runs along its own half.
            RectangleF leftHalf = new RectangleF(area.Left, area.Top, area.Width / 2f, area.Height);
            RectangleF topHalf = new RectangleF(area.Left, area.Top, area.Width, area.Height / 2f);
            RectangleF rightHalf = new RectangleF(area.Left + area.Width / 2f, area.Top, area.Width / 2f, area.Height);
            RectangleF bottomHalf = new RectangleF(area.Left, area.Top + area.Height / 2f, area.Width, area.Height / 2f);
            // The center lies where the right half starts and the top half ends. For an area at
            // (0,0) sized 100×60, that point is (50,30).
            PointF center = new PointF(rightHalf.Left, topHalf.Bottom);
            PointF topLeft = leftHalf.Location;
            PointF topRight = new PointF(topHalf.Right, topHalf.Top);
            PointF bottomRight = new PointF(rightHalf.Right, rightHalf.Bottom);
            PointF bottomLeft = new PointF(bottomHalf.Left, bottomHalf.Bottom);

            // Seam lines run from each corner to the center before the triangles are filled.
            canvas.DrawLine(new PdfPen(new PdfRadialGradientBrush(topLeft, radius, center, radius, (PdfRGBColor)backColor, (PdfRGBColor)foreColor), penWidth), topLeft, center);
            canvas.DrawLine(new PdfPen(new PdfRadialGradientBrush(topRight, radius, center, radius, (PdfRGBColor)backColor, (PdfRGBColor)foreColor), penWidth), topRight, center);
            canvas.DrawLine(new PdfPen(new PdfRadialGradientBrush(bottomRight, radius, center, radius, (PdfRGBColor)backColor, (PdfRGBColor)foreColor), penWidth), bottomRight, center);
            canvas.DrawLine(new PdfPen(new PdfRadialGradientBrush(bottomLeft, radius, center, radius, (PdfRGBColor)backColor, (PdfRGBColor)foreColor), penWidth), bottomLeft, center);

            // The left and top triangles go from back to fore toward the center. The right and
            // bottom ones use reversed colors, so on all four sides the same color ends up at the
            // center.
            canvas.DrawPolygon(new PdfLinearGradientBrush(leftHalf, (PdfRGBColor)backColor, (PdfRGBColor)foreColor, PdfLinearGradientMode.Horizontal), new PointF[] { center, topLeft, bottomLeft });
            canvas.DrawPolygon(new PdfLinearGradientBrush(topHalf, (PdfRGBColor)backColor, (PdfRGBColor)foreColor, PdfLinearGradientMode.Vertical), new PointF[] { center, topLeft, topRight });
            canvas.DrawPolygon(new PdfLinearGradientBrush(rightHalf, (PdfRGBColor)foreColor, (PdfRGBColor)backColor, PdfLinearGradientMode.Horizontal), new PointF[] { center, topRight, bottomRight });
            canvas.DrawPolygon(new PdfLinearGradientBrush(bottomHalf, (PdfRGBColor)foreColor, (PdfRGBColor)backColor, PdfLinearGradientMode.Vertical), new PointF[] { center, bottomRight, bottomLeft });
        }
        canvas.Restore();
    }

    /// <summary>
    /// A RichTextBox used only as an off-screen formatter. One static instance is shared, so its
    /// Rtf text and window handle are guarded by the lock in RtfToMetafile.
    /// </summary>
    private class RtfMetadorraRener : RichTextBox
    {
        private const double TwipsPerHundredthInch = 14.4;

        private const int WmUser = 1024;

        private const int EmFormatRange = 1081;

        /// <summary>
        /// Created once in the static constructor and used as the lock object for every conversion.
        /// </summary>
        private static readonly RtfMetadorraRener Instance;

        [DllImport("USER32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Field order and types must match the Win32 RECT layout, because the enclosing struct is
        /// marshalled with StructureToPtr.
        /// </summary>
        internal struct NativeRect
        {
            public int Left;

            public int Top;

            public int Right;

            public int Bottom;
        }

        /// <summary>
        /// Matches Win32 CHARRANGE; a Min of 0 and a Max equal to the text length select all the
        /// text.
        /// </summary>
        internal struct NativeCharRange
        {
            public int Min;

            public int Max;
        }

        /// <summary>
        /// Matches the field order of Win32 FORMATRANGE, which EM_FORMATRANGE reads from the
        /// pointer in lParam.
        /// </summary>
        internal struct NativeFormatRange
        {
            public IntPtr Hdc;

            public IntPtr HdcTarget;

            public NativeRect Area;

            public NativeRect PageArea;

            public NativeCharRange CharRange;
        }

        /// <summary>
        /// Copies one metafile into another by enumerating the source records and playing each one
        /// while drawing on a Graphics of the target.
        /// </summary>
        internal class MetafileReplayer
        {
            private Metafile source;

            private Metafile target;

            private MetafileReplayer(Metafile source, Metafile target)
            {
                this.source = source;
                this.target = target;
            }

            private void Replay()
            {
                // Disposing this Graphics ends recording into the target, so the target is
                // complete once Replay returns.
                using (Graphics graphics = Graphics.FromImage(target))
                {
                    graphics.EnumerateMetafile(source, Point.Empty, new Graphics.EnumerateMetafileProc(OnRecord));
                }
            }

            public static void RenderMetafile(Metafile source, Metafile target)
            {
                new MetafileReplayer(source, target).Replay();
            }

            /// <summary>
            /// Returning true continues the enumeration; every path returns true, so no record
            /// stops the replay.
            /// </summary>
            private bool OnRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
            {
                // A record with no data is played without data.
                if (data == IntPtr.Zero)
                {
                    // PlayRecord during enumeration draws into the Graphics doing the enumeration,
                    // which here is the target's.
                    source.PlayRecord(recordType, flags, 0, null);
                    return true;
                }
                // The native data is only valid during the callback, so it is copied into a
                // managed buffer before playing.
                byte[] buffer = new byte[dataSize];
                Marshal.Copy(data, buffer, 0, dataSize);
                if (recordType == EmfPlusRecordType.EmfExtTextOutA || recordType == EmfPlusRecordType.EmfExtTextOutW)
                {
                    // The 32-bit value at byte 36 of these records is read as the character count;
                    // a record with zero characters is skipped rather than played.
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

        public int SendFormatRange(Graphics graphics)
        {
            // Format and page rectangles are set to the same fixed extent starting at zero.
            NativeRect area = default(NativeRect);
            area.Top = 0;
            area.Bottom = 16777216;
            area.Left = 0;
            area.Right = 16777216;
            IntPtr hdc = graphics.GetHdc();
            NativeFormatRange formatRange = default(NativeFormatRange);
            // The range covers the whole text, from character 0 to TextLength.
            formatRange.CharRange.Max = TextLength;
            formatRange.CharRange.Min = 0;
            formatRange.Hdc = hdc;
            // Both target and render DC are the metafile's DC, so layout is measured and drawn on
            // the same device.
            formatRange.HdcTarget = hdc;
            formatRange.Area = area;
            formatRange.PageArea = area;
            IntPtr result = IntPtr.Zero;
            // A wParam of 1 asks the control to render, not only measure; the struct is copied to
            // unmanaged memory because the message takes a pointer.
            IntPtr wParam = new IntPtr(1);
            IntPtr lParam = Marshal.AllocCoTaskMem(Marshal.SizeOf(formatRange));
            Marshal.StructureToPtr(formatRange, lParam, false);
            result = SendMessage(Handle, EmFormatRange, wParam, lParam);
            // The buffer can be freed right after SendMessage returns, since the message is
            // handled synchronously.
            Marshal.FreeCoTaskMem(lParam);
            // Sending EM_FORMATRANGE with zero arguments frees the control's cached formatting
            // data; it must follow every render call.
            SendMessage(Handle, EmFormatRange, IntPtr.Zero, IntPtr.Zero);
            // The HDC must be released before the Graphics is used or disposed again.
            graphics.ReleaseHdc(hdc);
            // EM_FORMATRANGE returns the index of the first character that did not fit;
            // RtfToMetafile does not check it.
            return result.ToInt32();
        }

        public static Metafile RtfToMetafile(string rtf)
        {
            lock (Instance)
            {
                Instance.Rtf = rtf;
                // The 1×1 bitmap only supplies a reference DC for creating the two metafiles;
                // nothing is drawn on it.
                using (Bitmap bitmap = new Bitmap(1, 1))
                {
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        IntPtr hdc = graphics.GetHdc();
                        Metafile source = null;
                        Metafile result = null;
                        try
                        {
                            source = new Metafile(hdc, EmfType.EmfOnly);
                            result = new Metafile(hdc, EmfType.EmfOnly);
                        }
                        finally
                        {
                            // The reference HDC is released before any Graphics is opened on the
                            // metafiles.
                            graphics.ReleaseHdc(hdc);
                        }
                        try
                        {
                            // Disposing this Graphics finishes recording the source, which must
                            // happen before the source is enumerated in RenderMetafile.
                            using (Graphics metafileGraphics = Graphics.FromImage(source))
                            {
                                Instance.SendFormatRange(metafileGraphics);
                            }
                            // Replaying into result leaves out the empty text records; result is
                            // returned undisposed, while source is always disposed.
                            MetafileReplayer.RenderMetafile(source, result);
                            return result;
                        }
                        finally
                        {
                            source.Dispose();
                        }
                    }
                }
            }
        }

        static RtfMetadorraRener()
        {
            Instance = new RtfMetadorraRener();
        }
    }
}
