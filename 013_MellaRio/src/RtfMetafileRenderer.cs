/*
 * Renders RTF text into an EMF metafile, and paints gradient fills onto a PdfCanvas.
 * RenderRtfToMetafile hands the RTF to one shared hidden rich text control. That control lays the
 * text out into a first metafile through a native format-range message. Every record of that
 * metafile is then replayed into a second one, except text-output records whose charCount field is
 * zero, and only the second is returned. DrawGradientFill reads a format's fill gradient and, by
 * style, draws linear bands directly, rotates the canvas for diagonal styles, or passes corner and
 * center styles to DrawGradientByStyle, which builds them from triangles and stroked seams.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using LanvoDex.Graphics;
using MellaRio;
using MellaRio.Core;

/// <summary>
/// Holds no fields. The gradient methods work only through the canvas they are given, and RTF
/// conversion goes through the nested static control.
/// </summary>
internal class RtfMetafileRenderer
{
    /// <summary>
    /// Returns a new metafile that the caller owns and should dispose. Concurrent calls wait on
    /// each other because the conversion locks the single shared control.
    /// </summary>
    public static Metafile RenderRtfToMetafile(string rtf)
    {
        return RtfMetafileBox.ConvertRtfToMetafile(rtf);
    }

    /// <summary>
    /// Fills bounds with one or two linear gradient rectangles. Only Horizontal is kept as the
    /// brush direction; every other mode, diagonals included, paints vertically. Otherwise mode
    /// only decides how ShadingVariants3 splits the area.
    /// </summary>
    private void DrawLinearGradient(PdfCanvas canvas, RectangleF bounds, Color startColor, Color endColor, GradientVariantsType variant, PdfLinearGradientMode mode)
    {
        PdfLinearGradientMode brushMode = mode == PdfLinearGradientMode.Horizontal ? mode : PdfLinearGradientMode.Vertical;
        PdfBrush brush;
        switch (variant)
        {
            // Same as the default case with the colors reversed, so the gradient runs from
            // endColor to startColor.
            case GradientVariantsType.ShadingVariants2:
                brush = new PdfLinearGradientBrush(bounds, endColor, startColor, brushMode);
                canvas.DrawRectangle(brush, bounds);
                return;
            // Splits bounds into two halves painted as mirror images: start to end, then end to
            // start. The end color meets in the middle and the start color shows at both outer
            // edges. For a mode not listed below, both halves stay empty.
            case GradientVariantsType.ShadingVariants3:
                RectangleF firstHalf = RectangleF.Empty;
                RectangleF secondHalf = RectangleF.Empty;
                switch (mode)
                {
                    case PdfLinearGradientMode.BackwardDiagonal:
                    case PdfLinearGradientMode.ForwardDiagonal:
                        // Diagonal modes stack the halves vertically, each one unit taller than
                        // half, so they overlap by two units. With a height of 10, the first spans
                        // 0 to 6 and the second 4 to 10 from the top.
                        firstHalf = new RectangleF(bounds.Left, bounds.Top, bounds.Width, bounds.Height / 2f + 1f);
                        secondHalf = new RectangleF(bounds.Left, bounds.Top + bounds.Height / 2f - 1f, bounds.Width, bounds.Height / 2f + 1f);
                        break;
                    case PdfLinearGradientMode.Horizontal:
                        firstHalf = new RectangleF(bounds.Left, bounds.Top, bounds.Width / 2f, bounds.Height);
                        secondHalf = new RectangleF(bounds.Left + bounds.Width / 2f, bounds.Top, bounds.Width / 2f, bounds.Height);
                        break;
                    case PdfLinearGradientMode.Vertical:
                        firstHalf = new RectangleF(bounds.Left, bounds.Top, bounds.Width, bounds.Height / 2f);
                        secondHalf = new RectangleF(bounds.Left, bounds.Top + bounds.Height / 2f, bounds.Width, bounds.Height / 2f);
                        break;
                }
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

    public void DrawGradientFill(ExtendedFormat2 format, RectangleF bounds, PdfCanvas canvas)
    {
        IGradient gradient = format.GetFillGradient();
        Color backColor = gradient.BackColor;
        Color foreColor = gradient.ForeColor;
        switch (gradient.GradientStyle)
        {
            // Style and brush mode are crossed: a Horizontal style paints with the Vertical mode,
            // and a Vertical style with the Horizontal mode. Styles not handled in this switch
            // draw nothing.
            case GradientStyleType.Horizontal:
                DrawLinearGradient(canvas, bounds, backColor, foreColor, gradient.GradientVariant, PdfLinearGradientMode.Vertical);
                return;
            case GradientStyleType.Vertical:
                DrawLinearGradient(canvas, bounds, backColor, foreColor, gradient.GradientVariant, PdfLinearGradientMode.Horizontal);
                return;
            case GradientStyleType.Diagonl_Up:
            case GradientStyleType.Diagonl_Down:
                // Angle of the rectangle's diagonal. rotatedWidth works out to the diagonal length
                // and rotatedHeight to 2·w·h divided by it. For 4 by 3: about 36.87 degrees, cos
                // 0.8, sin 0.6, a 5 by 4.8 rectangle, offsetX 1.8, offsetY 2.4.
                double angle = Math.Atan((double)(bounds.Height / bounds.Width));
                double cos = Math.Cos(angle);
                double sin = Math.Sin(angle);
                float rotatedWidth = (float)(bounds.Width * cos + bounds.Height * sin);
                float rotatedHeight = (float)(bounds.Width * sin + bounds.Height * cos);
                float offsetX = (float)(bounds.Height * sin);
                float offsetY = (float)(bounds.Height * cos);
                RectangleF rotatedBounds = new RectangleF(0f, 0f, rotatedWidth, rotatedHeight);
                // Converted from radians to degrees before being passed to RotateTransform.
                angle = angle / Math.PI * 180d;
                canvas.Save();
                // The rotated rectangle reaches past bounds, so the clip keeps it inside. Restore
                // at the end drops the clip and all the transforms together.
                canvas.SetClip(bounds);
                canvas.TranslateTransform(bounds.X, bounds.Y);
                if (gradient.GradientStyle != GradientStyleType.Diagonl_Up)
                {
                    // Diagonl_Down: after rotating by the diagonal angle and shifting by -offsetY,
                    // the rectangle at the origin is exactly the box enclosing bounds in the
                    // rotated frame. Its v range of -w·h/d to w·h/d covers all four corners.
                    canvas.RotateTransform((float)angle);
                    canvas.TranslateTransform(0f, -offsetY);
                    DrawLinearGradient(canvas, rotatedBounds, backColor, foreColor, gradient.GradientVariant, PdfLinearGradientMode.BackwardDiagonal);
                }
                else
                {
                    // Diagonl_Up: rotating the other way and shifting by -offsetX again makes the
                    // rectangle exactly the enclosing box of bounds. Here u runs from -h²/d to
                    // w²/d.
                    canvas.RotateTransform(-(float)angle);
                    canvas.TranslateTransform(-offsetX, 0f);
                    DrawLinearGradient(canvas, rotatedBounds, backColor, foreColor, gradient.GradientVariant, PdfLinearGradientMode.ForwardDiagonal);
                }
                canvas.Restore();
                return;
            case GradientStyleType.From_Corner:
            case GradientStyleType.From_Center:
                // The back color goes in as startColor, and DrawGradientByStyle swaps the pair on
                // entry.
                DrawGradientByStyle(canvas, bounds, gradient.GradientStyle, gradient.GradientVariant, backColor, foreColor);
                return;
        }
    }

    /// <summary>
    /// Draws center and corner fills inside a Save/Restore bracket with bounds as the clip. The
    /// colors are swapped first, so the startColor argument lands where the code below uses
    /// endColor.
    /// </summary>
    public void DrawGradientByStyle(PdfCanvas canvas, RectangleF bounds, GradientStyleType style, GradientVariantsType variant, Color startColor, Color endColor)
    {
        Color swap = startColor;
        startColor = endColor;
        endColor = swap;
        float radius = 2f;
        float penWidth = 1f;
        canvas.Save();
        canvas.SetClip(bounds);
        // Shapes are built on an area one unit larger than bounds on every side, then cut back by
        // the clip, so their outer edges lie outside the visible region.
        RectangleF area = new RectangleF(bounds.Left - 1f, bounds.Top - 1f, bounds.Width + 2f, bounds.Height + 2f);

        // From_Center ignores variant. Four triangles meet at the center, each filled with a
        // linear brush over the matching half. Left and top run start to end toward the center,
        // while right and bottom are reversed. After the swap, the caller's endColor sits at every
        // edge and its startColor at the center.
        if (style == GradientStyleType.From_Center)
        {
            RectangleF leftHalf = new RectangleF(area.Left, area.Top, area.Width / 2f, area.Height);
            RectangleF topHalf = new RectangleF(area.Left, area.Top, area.Width, area.Height / 2f);
            RectangleF rightHalf = new RectangleF(area.Left + area.Width / 2f, area.Top, area.Width / 2f, area.Height);
            RectangleF bottomHalf = new RectangleF(area.Left, area.Top + area.Height / 2f, area.Width, area.Height / 2f);
            PointF center = new PointF(rightHalf.Left, topHalf.Bottom);
            PointF topLeft = leftHalf.Location;
            PointF topRight = new PointF(topHalf.Right, topHalf.Top);
            PointF bottomRight = new PointF(rightHalf.Right, rightHalf.Bottom);
            PointF bottomLeft = new PointF(bottomHalf.Left, bottomHalf.Bottom);

            // Each corner-to-center seam is stroked with a one-unit pen using a radial brush of
            // radius 2 at both ends. This happens before the triangles sharing that seam are
            // filled.
            PdfRadialGradientBrush radialBrush = new PdfRadialGradientBrush(topLeft, radius, center, radius, startColor, endColor);
            canvas.DrawLine(new PdfPen(radialBrush, penWidth), topLeft, center);
            radialBrush = new PdfRadialGradientBrush(topRight, radius, center, radius, startColor, endColor);
            canvas.DrawLine(new PdfPen(radialBrush, penWidth), topRight, center);
            radialBrush = new PdfRadialGradientBrush(bottomRight, radius, center, radius, startColor, endColor);
            canvas.DrawLine(new PdfPen(radialBrush, penWidth), bottomRight, center);
            radialBrush = new PdfRadialGradientBrush(bottomLeft, radius, center, radius, startColor, endColor);
            canvas.DrawLine(new PdfPen(radialBrush, penWidth), bottomLeft, center);

            PdfLinearGradientBrush linearBrush = new PdfLinearGradientBrush(leftHalf, startColor, endColor, PdfLinearGradientMode.Horizontal);
            canvas.DrawPolygon(linearBrush, new PointF[] { center, topLeft, bottomLeft });
            linearBrush = new PdfLinearGradientBrush(topHalf, startColor, endColor, PdfLinearGradientMode.Vertical);
            canvas.DrawPolygon(linearBrush, new PointF[] { center, topLeft, topRight });
            linearBrush = new PdfLinearGradientBrush(rightHalf, endColor, startColor, PdfLinearGradientMode.Horizontal);
            canvas.DrawPolygon(linearBrush, new PointF[] { center, topRight, bottomRight });
            linearBrush = new PdfLinearGradientBrush(bottomHalf, endColor, startColor, PdfLinearGradientMode.Vertical);
            canvas.DrawPolygon(linearBrush, new PointF[] { center, bottomRight, bottomLeft });
        }
        else
        {
            // Corner style: variant picks which diagonal splits the area. That diagonal is
            // stroked, then the two triangles on either side are filled with gradients spanning
            // the whole area, one horizontal and one vertical. Any other variant draws nothing.
            PointF topLeft = area.Location;
            PointF topRight = new PointF(area.Right, area.Top);
            PointF bottomRight = new PointF(area.Right, area.Bottom);
            PointF bottomLeft = new PointF(area.Left, area.Bottom);
            PdfRadialGradientBrush radialBrush;
            PdfLinearGradientBrush firstBrush;
            PdfLinearGradientBrush secondBrush;
            switch (variant)
            {
                case GradientVariantsType.ShadingVariants1:
                    radialBrush = new PdfRadialGradientBrush(bottomRight, radius, topLeft, radius, startColor, endColor);
                    canvas.DrawLine(new PdfPen(radialBrush, penWidth), bottomRight, topLeft);
                    firstBrush = new PdfLinearGradientBrush(area, endColor, startColor, PdfLinearGradientMode.Horizontal);
                    canvas.DrawPolygon(firstBrush, new PointF[] { topLeft, topRight, bottomRight });
                    secondBrush = new PdfLinearGradientBrush(area, endColor, startColor, PdfLinearGradientMode.Vertical);
                    canvas.DrawPolygon(secondBrush, new PointF[] { topLeft, bottomRight, bottomLeft });
                    break;
                case GradientVariantsType.ShadingVariants2:
                    radialBrush = new PdfRadialGradientBrush(bottomLeft, radius, topRight, radius, startColor, endColor);
                    canvas.DrawLine(new PdfPen(radialBrush, penWidth), bottomLeft, topRight);
                    firstBrush = new PdfLinearGradientBrush(area, startColor, endColor, PdfLinearGradientMode.Horizontal);
                    canvas.DrawPolygon(firstBrush, new PointF[] { topLeft, topRight, bottomLeft });
                    secondBrush = new PdfLinearGradientBrush(area, endColor, startColor, PdfLinearGradientMode.Vertical);
                    canvas.DrawPolygon(secondBrush, new PointF[] { topRight, bottomRight, bottomLeft });
                    break;
                case GradientVariantsType.ShadingVariants3:
                    radialBrush = new PdfRadialGradientBrush(topRight, radius, bottomLeft, radius, startColor, endColor);
                    canvas.DrawLine(new PdfPen(radialBrush, penWidth), topRight, bottomLeft);
                    firstBrush = new PdfLinearGradientBrush(area, startColor, endColor, PdfLinearGradientMode.Vertical);
                    canvas.DrawPolygon(firstBrush, new PointF[] { topLeft, topRight, bottomLeft });
                    secondBrush = new PdfLinearGradientBrush(area, endColor, startColor, PdfLinearGradientMode.Horizontal);
                    canvas.DrawPolygon(secondBrush, new PointF[] { topRight, bottomRight, bottomLeft });
                    break;
                case GradientVariantsType.ShadingVariants4:
                    radialBrush = new PdfRadialGradientBrush(topLeft, radius, bottomRight, radius, startColor, endColor);
                    canvas.DrawLine(new PdfPen(radialBrush, penWidth), topLeft, bottomRight);
                    firstBrush = new PdfLinearGradientBrush(area, startColor, endColor, PdfLinearGradientMode.Horizontal);
                    canvas.DrawPolygon(firstBrush, new PointF[] { topLeft, bottomRight, bottomLeft });
                    secondBrush = new PdfLinearGradientBrush(area, startColor, endColor, PdfLinearGradientMode.Vertical);
                    canvas.DrawPolygon(secondBrush, new PointF[] { topLeft, bottomRight, topRight });
                    break;
            }
        }
        // Undoes the clip set above for both branches.
        canvas.Restore();
    }

    /// <summary>
    /// A hidden RichTextBox used only to lay out RTF. One static instance serves every conversion,
    /// so setting Rtf and rendering must happen under its lock.
    /// </summary>
    private class RtfMetafileBox : System.Windows.Forms.RichTextBox
    {
        private const int EmFormatRange = 1081;
        private static readonly RtfMetafileBox SharedBox = new RtfMetafileBox();

        [DllImport("USER32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Lays out every character of the control into graphics through the format-range message
        /// and returns the message result as an int. The device context is held from GetHdc until
        /// ReleaseHdc at the end.
        /// </summary>
        public int FormatRangeToGraphics(Graphics graphics)
        {
            NativeRect area = new NativeRect();
            area.Top = 0;
            // Both rectangles are a very large square from the origin, so all the text is laid out
            // in one pass instead of being cut to a small page.
            area.Bottom = 16777216;
            area.Left = 0;
            area.Right = 16777216;
            IntPtr hdc = graphics.GetHdc();
            NativeFormatRange formatRange = new NativeFormatRange();
            formatRange.CharRange.End = this.TextLength;
            formatRange.CharRange.Start = 0;
            formatRange.Hdc = hdc;
            // The same context is both the drawing and the measuring target, so text is measured
            // on the device it is drawn to.
            formatRange.TargetHdc = hdc;
            formatRange.Area = area;
            formatRange.PageArea = area;
            // A nonzero wParam asks the control to draw, not only measure.
            IntPtr render = new IntPtr(1);
            // The message takes a pointer, so the struct is copied into unmanaged memory. The
            // buffer is fresh, so StructureToPtr has nothing old to free. The buffer is released
            // once the synchronous SendMessage returns.
            IntPtr buffer = Marshal.AllocCoTaskMem(Marshal.SizeOf(formatRange));
            Marshal.StructureToPtr(formatRange, buffer, false);
            IntPtr result = SendMessage(this.Handle, EmFormatRange, render, buffer);
            Marshal.FreeCoTaskMem(buffer);
            // A second message with zero arguments lets the control drop the formatting data it
            // cached.
            SendMessage(this.Handle, EmFormatRange, IntPtr.Zero, IntPtr.Zero);
            graphics.ReleaseHdc(hdc);
            return result.ToInt32();
        }

        /// <summary>
        /// Sets the text and takes a reference context from a 1 by 1 bitmap, then creates two empty
        /// EMF-only metafiles against it. Text is rendered into source, its records are copied into
        /// target, source is disposed, and target is returned.
        /// </summary>
        public static Metafile ConvertRtfToMetafile(string rtf)
        {
            lock (SharedBox)
            {
                SharedBox.Rtf = rtf;
                using (Bitmap bitmap = new Bitmap(1, 1))
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    // The bitmap's context is released as soon as both metafiles exist; it only
                    // supplies the reference device.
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
                        graphics.ReleaseHdc(hdc);
                    }
                    try
                    {
                        // Disposing this Graphics ends recording into source, which has to happen
                        // before its records are enumerated.
                        using (Graphics metafileGraphics = Graphics.FromImage(source))
                        {
                            SharedBox.FormatRangeToGraphics(metafileGraphics);
                        }
                        MetafileCopier.CopyMetafile(source, target);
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
        /// Replays one metafile into another record by record, letting CopyRecord drop some records
        /// along the way.
        /// </summary>
        internal class MetafileCopier
        {
            private Metafile source;
            private Metafile target;

            private MetafileCopier(Metafile source, Metafile target)
            {
                this.source = source;
                this.target = target;
            }

            private void Copy()
            {
                using (Graphics graphics = Graphics.FromImage(target))
                {
                    // Within the callback, PlayRecord on the enumerated metafile draws into the
                    // Graphics doing the enumeration, which here belongs to target.
                    graphics.EnumerateMetafile(source, Point.Empty, new Graphics.EnumerateMetafileProc(this.CopyRecord));
                }
            }

            public static void CopyMetafile(Metafile source, Metafile target)
            {
                MetafileCopier copier = new MetafileCopier(source, target);
                copier.Copy();
            }

            private bool CopyRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
            {
                // Records with no data pointer are played without data. Returning true on every
                // record keeps the enumeration going to the end.
                if (data != IntPtr.Zero)
                {
                    // The record data is copied into a managed array because PlayRecord takes a
                    // byte array.
                    byte[] buffer = new byte[dataSize];
                    Marshal.Copy(data, buffer, 0, dataSize);
                    if (recordType == EmfPlusRecordType.EmfExtTextOutA || recordType == EmfPlusRecordType.EmfExtTextOutW)
                    {
                        // For text-output records, the 32-bit value at byte offset 36 is read.
                        // When it is zero, the record is skipped and never reaches target; all
                        // other records play unchanged.
                        int charCount = BitConverter.ToInt32(buffer, 36);
                        if (charCount != 0)
                        {
                            source.PlayRecord(recordType, flags, dataSize, buffer);
                        }
                    }
                    else
                    {
                        source.PlayRecord(recordType, flags, dataSize, buffer);
                    }
                }
                else
                {
                    source.PlayRecord(recordType, flags, 0, null);
                }
                return true;
            }
        }

        /// <summary>
        /// Passed to native code by layout, relying on the default sequential layout of C# structs,
        /// so field order and types must stay as they are.
        /// </summary>
        internal struct NativeRect
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        internal struct NativeCharRange
        {
            public int Start;
            public int End;
        }

        /// <summary>
        /// Field order matches the native format-range structure: drawing context, target context,
        /// render rectangle, page rectangle, then character range.
        /// </summary>
        internal struct NativeFormatRange
        {
            public IntPtr Hdc;
            public IntPtr TargetHdc;
            public NativeRect Area;
            public NativeRect PageArea;
            public NativeCharRange CharRange;
        }
    }
}
