/*
 * Paints cell background gradients onto a PdfCanvas and converts RTF text into an EMF metafile.
 * DrawStyledGradient reads the gradient from a CellStyle and sends it on by style. Straight and
 * diagonal styles go to DrawLinearGradient; diagonals are drawn in a rotated, clipped frame.
 * Corner and center styles go to DrawGradientByStyle, which builds them from triangles. RTF
 * conversion goes through one shared, locked RichTextBox subclass: it renders the text into a
 * metafile through the rich edit format-range message, then copies the result record by record
 * into a second metafile that is returned.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using System.Drawing;
using MellaRio.Core;
using LanvoDex;
using LanvoDex.Graphics;
using MellaRio;

/// <summary>
/// Holds no instance state; each drawing call works only on the canvas and rectangle it is given.
/// </summary>
class GradientPainter
{
    //RTF转EMF
    public static Metafile ConvertRtfToMetafile(string rtf)
    {
        // The caller owns and must dispose the returned metafile; concurrent calls wait on a lock
        // around the shared converter.
        return RtfMetadorraRener.ConvertRtfToMetafile(rtf);
    }

    /// <summary>
    /// Fills rect with a two-color linear gradient; variant picks the color order or a mirrored
    /// two-half layout.
    /// </summary>
    private void DrawLinearGradient(PdfCanvas canvas, RectangleF rect, Color bgColor, Color foreColor, GradientVariantsType variant, PdfLinearGradientMode mode)
    {
        // Only Horizontal is kept; every other mode, including both diagonals, gives a Vertical
        // brush, so the diagonal look comes from the caller's rotation.
        PdfLinearGradientMode gradMode = mode == PdfLinearGradientMode.Horizontal ? mode : PdfLinearGradientMode.Vertical;
        PdfBrush brush;

        switch (variant)
        {
            // Same single fill as the default case, but running from foreColor to bgColor.
            case GradientVariantsType.ShadingVariants2:
                brush = new PdfLinearGradientBrush(rect, foreColor, bgColor, gradMode);
                canvas.DrawRectangle(brush, rect);
                break;

            case GradientVariantsType.ShadingVariants3:
                {
                    // If mode matches none of the cases below, both halves stay empty and nothing
                    // visible is drawn.
                    RectangleF first = RectangleF.Empty;
                    RectangleF second = RectangleF.Empty;
                    switch (mode)
                    {
                        case PdfLinearGradientMode.BackwardDiagonal:
                        case PdfLinearGradientMode.ForwardDiagonal:
                            // For diagonals the halves overlap by 2 units around the middle; with
                            // rect.Top 0 and Height 10, first covers 0 to 6 and second covers 4 to
                            // 10.
                            first = new RectangleF(rect.Left, rect.Top, rect.Width, rect.Height / 2 + 1);
                            second = new RectangleF(rect.Left, rect.Top + rect.Height / 2 - 1, rect.Width, rect.Height / 2 + 1);
                            break;
                        case PdfLinearGradientMode.Horizontal:
                            first = new RectangleF(rect.Left, rect.Top, rect.Width / 2, rect.Height);
                            second = new RectangleF(rect.Left + rect.Width / 2, rect.Top, rect.Width / 2, rect.Height);
                            break;
                        case PdfLinearGradientMode.Vertical:
                            first = new RectangleF(rect.Left, rect.Top, rect.Width, rect.Height / 2);
                            second = new RectangleF(rect.Left, rect.Top + rect.Height / 2, rect.Width, rect.Height / 2);
                            break;
                    }

                    // The halves are mirrored, so foreColor meets at the seam and bgColor sits at
                    // both outer edges.
                    brush = new PdfLinearGradientBrush(first, bgColor, foreColor, gradMode);
                    canvas.DrawRectangle(brush, first);
                    brush = new PdfLinearGradientBrush(second, foreColor, bgColor, gradMode);
                    canvas.DrawRectangle(brush, second);
                    break;
                }

            default:
                // Plain fill from bgColor to foreColor across the whole rect.
                brush = new PdfLinearGradientBrush(rect, bgColor, foreColor, gradMode);
                canvas.DrawRectangle(brush, rect);
                break;
        }
    }

    /// <summary>
    /// 将背景信息写入Pdf
    /// </summary>
    public void DrawStyledGradient(CellStyle drawing, RectangleF boundRect, PdfCanvas canvas)
    {
        // Gets the gradient from the cell style and draws it inside boundRect; a style with no
        // matching case draws nothing.
        double angle;
        float transX, transY;
        RectangleF gradRect;
        IGradient gradFill;
        Color fgColor, bgColor;

        gradFill = drawing.GetGradient();
        bgColor = gradFill.BackColor;
        fgColor = gradFill.ForeColor;
        //根据渐变风格进行渐变填充
        switch (gradFill.GradientStyle)
        {
            case GradientStyleType.Horizontal:
                // Style and mode names are crossed: a Horizontal style uses a Vertical gradient
                // mode, and a Vertical style uses a Horizontal one.
                this.DrawLinearGradient(canvas, boundRect, bgColor, fgColor, gradFill.GradientVariant, PdfLinearGradientMode.Vertical);

                break;

            case GradientStyleType.Vertical:
                this.DrawLinearGradient(canvas, boundRect, bgColor, fgColor, gradFill.GradientVariant, PdfLinearGradientMode.Horizontal);

                break;

            case GradientStyleType.DiagonalDown:
            case GradientStyleType.DiagonalUp:

                //计算旋转角度
                angle = Math.Atan(boundRect.Height / boundRect.Width);
                // The angle is that of the rectangle's diagonal; with width 4 and height 3 it is
                // atan(0.75), about 36.87 degrees, so cos is 0.8 and sin is 0.6.
                double cos = Math.Cos(angle);
                double sin = Math.Sin(angle);

                //计算旋转矩形的长宽
                float gradWidth = (float)(boundRect.Width * cos + boundRect.Height * sin);
                // Bounding box of the rectangle turned by that angle; for 4 by 3 this gives
                // 4*0.8+3*0.6 = 5.0 wide and 4*0.6+3*0.8 = 4.8 high.
                float gradHeight = (float)(boundRect.Width * sin + boundRect.Height * cos);

                //计算平移长度
                transX = (float)(boundRect.Height * sin);
                // Offsets that shift the turned box back over the cell, 3*0.6 = 1.8 and 3*0.8 =
                // 2.4 in the example.
                transY = (float)(boundRect.Height * cos);

                gradRect = new RectangleF(0, 0, gradWidth, gradHeight);

                // RotateTransform takes degrees, so the radian angle is converted here.
                angle = angle / Math.PI * 180;

                // Save must come before the clip and transforms so that Restore undoes all of
                // them; the clip stops the larger turned box from painting outside the cell.
                canvas.Save();
                canvas.SetClip(boundRect);
                // Moves the origin to the cell corner so the rotation pivots there and gradRect
                // can start at 0,0.
                canvas.TranslateTransform(boundRect.X, boundRect.Y);

                if (gradFill.GradientStyle == GradientStyleType.DiagonalDown)
                {
                    //向右旋转
                    canvas.RotateTransform((float)angle);

                    // Applied after the rotation, so this shift is along the turned axes.
                    canvas.TranslateTransform(0, -transY);

                    //绘制
                    this.DrawLinearGradient(canvas, gradRect, bgColor, fgColor, gradFill.GradientVariant, PdfLinearGradientMode.BackwardDiagonal);
                }
                else
                {
                    //向左旋转
                    canvas.RotateTransform(-(float)angle);

                    // Here the shift is along the turned x axis, matching the opposite rotation.
                    canvas.TranslateTransform(-transX, 0);

                    //绘制
                    this.DrawLinearGradient(canvas, gradRect, bgColor, fgColor, gradFill.GradientVariant, PdfLinearGradientMode.ForwardDiagonal);

                }
                // Drops the clip and both transforms so later drawing on the canvas is not
                // affected.
                canvas.Restore();
                break;

            case GradientStyleType.FromCorner:
            case GradientStyleType.FromCenter:
                // Both styles share one routine, which splits on the style itself.
                this.DrawGradientByStyle(canvas, boundRect, gradFill.GradientStyle, gradFill.GradientVariant, bgColor, fgColor);
                break;

        }
    }

    /// <summary>
    /// 由边角渐变到中心
    /// </summary>
    /// <param name="page">PdfPage</param>
    /// <param name="rect">绘制区域</param>
    /// <param name="GradientStyle">渐变风格</param>
    /// <param name="GradientVariant">渐变形式</param>
    /// <param name="bgColor">背景色</param>
    /// <param name="foreColor">前景色</param>
    public void DrawGradientByStyle(PdfCanvas page, RectangleF rect, GradientStyleType GradientStyle, GradientVariantsType GradientVariant, Color bgColor, Color foreColor)
    {
        // Colors are swapped first, so the edges take the original foreground and the center or
        // far corner the original background.
        Color temp;
        temp = bgColor;
        bgColor = foreColor;
        foreColor = temp;

        // Width for the radial brushes and the pen used along the triangle seams.
        float light = 2f; //光源的宽度
        float lind = 1f; //渐变线条的宽度
        // Clipped to rect, while shapes use gradfrect, which is 1 unit larger on each side, so the
        // fill reaches past every edge and is trimmed back by the clip.
        page.Save();
        page.SetClip(rect);
        RectangleF gradfrect = new RectangleF(rect.Left - 1, rect.Top - 1, rect.Width + 2, rect.Height + 2);

        // Center style: four triangles meet at the middle, each with a linear gradient running
        // from its outer edge toward the center.
        if (GradientStyle == GradientStyleType.FromCenter)
        {
            // r1 to r4 are the left, top, right and bottom halves; each limits the gradient of one
            // triangle.
            RectangleF r1 = new RectangleF(gradfrect.Left, gradfrect.Top, gradfrect.Width / 2, gradfrect.Height);
            RectangleF r2 = new RectangleF(gradfrect.Left, gradfrect.Top, gradfrect.Width, gradfrect.Height / 2);
            RectangleF r3 = new RectangleF(gradfrect.Left + gradfrect.Width / 2, gradfrect.Top, gradfrect.Width / 2, gradfrect.Height);
            RectangleF r4 = new RectangleF(gradfrect.Left, gradfrect.Top + gradfrect.Height / 2, gradfrect.Width, gradfrect.Height / 2);

            // cp1 is the center; cp2 to cp5 are the corners going clockwise from top left.
            PointF cp1 = new PointF(r3.Left, r2.Bottom);
            PointF cp2 = r1.Location;
            PointF cp3 = new PointF(r2.Right, r2.Top);
            PointF cp4 = new PointF(r3.Right, r3.Bottom);
            PointF cp5 = new PointF(r4.Left, r4.Bottom);

            //左边
            PdfRadialGradientBrush rh1 = new PdfRadialGradientBrush(cp2, light, cp1, light, bgColor, foreColor);
            // Each corner-to-center line is drawn with a gradient pen along the seam between two
            // triangles.
            page.DrawLine(new PdfPen(rh1, lind), cp2, cp1);

            //上边
            PdfRadialGradientBrush rh2 = new PdfRadialGradientBrush(cp3, light, cp1, light, bgColor, foreColor);
            page.DrawLine(new PdfPen(rh2, lind), cp3, cp1);

            //右边
            PdfRadialGradientBrush rh3 = new PdfRadialGradientBrush(cp4, light, cp1, light, bgColor, foreColor);
            page.DrawLine(new PdfPen(rh3, lind), cp4, cp1);

            //下边
            PdfRadialGradientBrush rh4 = new PdfRadialGradientBrush(cp5, light, cp1, light, bgColor, foreColor);
            page.DrawLine(new PdfPen(rh4, lind), cp5, cp1);

            // The left and top triangles run bgColor to foreColor inward; the right and bottom
            // ones reverse the color order, so each grows toward foreColor at the center.
            PdfLinearGradientBrush lv1 = new PdfLinearGradientBrush(r1, bgColor, foreColor, PdfLinearGradientMode.Horizontal);
            page.DrawPolygon(lv1, new PointF[] { cp1, cp2, cp5 });

            PdfLinearGradientBrush lv2 = new PdfLinearGradientBrush(r2, bgColor, foreColor, PdfLinearGradientMode.Vertical);
            page.DrawPolygon(lv2, new PointF[] { cp1, cp2, cp3 });

            PdfLinearGradientBrush lv3 = new PdfLinearGradientBrush(r3, foreColor, bgColor, PdfLinearGradientMode.Horizontal);
            page.DrawPolygon(lv3, new PointF[] { cp1, cp3, cp4 });

            PdfLinearGradientBrush lv4 = new PdfLinearGradientBrush(r4, foreColor, bgColor, PdfLinearGradientMode.Vertical);
            page.DrawPolygon(lv4, new PointF[] { cp1, cp4, cp5 });
        }
        else
        {
            //根据变形情况进行绘制
            switch (GradientVariant)
            {
                // Corner style: one diagonal splits gradfrect into two triangles with crossed
                // gradient directions; the variant picks which diagonal and the color order.
                case GradientVariantsType.ShadingVariants2:
                    {
                        PointF lt = gradfrect.Location;
                        PointF rt = new PointF(gradfrect.Right, gradfrect.Top);
                        PointF rb = new PointF(gradfrect.Right, gradfrect.Bottom);
                        PointF lb = new PointF(gradfrect.Left, gradfrect.Bottom);

                        //左上
                        PdfRadialGradientBrush lh = new PdfRadialGradientBrush(lb, light, rt, light, bgColor, foreColor);
                        // The diagonal seam is drawn first as a line, then both triangles on
                        // either side.
                        page.DrawLine(new PdfPen(lh, lind), lb, rt);

                        //左中
                        PdfLinearGradientBrush ll = new PdfLinearGradientBrush(gradfrect, bgColor, foreColor, PdfLinearGradientMode.Horizontal);
                        page.DrawPolygon(ll, new PointF[] { lt, rt, lb });

                        //右中
                        PdfLinearGradientBrush rl = new PdfLinearGradientBrush(gradfrect, foreColor, bgColor, PdfLinearGradientMode.Vertical);
                        page.DrawPolygon(rl, new PointF[] { rt, rb, lb });
                        break;
                    }
                case GradientVariantsType.ShadingVariants1:
                    {
                        PointF lt = gradfrect.Location;
                        PointF rt = new PointF(gradfrect.Right, gradfrect.Top);
                        PointF rb = new PointF(gradfrect.Right, gradfrect.Bottom);
                        PointF lb = new PointF(gradfrect.Left, gradfrect.Bottom);

                        //右下
                        PdfRadialGradientBrush rh = new PdfRadialGradientBrush(rb, light, lt, light, bgColor, foreColor);
                        // This variant splits along the top-left to bottom-right diagonal.
                        page.DrawLine(new PdfPen(rh, lind), rb, lt);

                        //左中
                        PdfLinearGradientBrush rl = new PdfLinearGradientBrush(gradfrect, foreColor, bgColor, PdfLinearGradientMode.Horizontal);
                        page.DrawPolygon(rl, new PointF[] { lt, rt, rb });

                        //右中
                        PdfLinearGradientBrush ll = new PdfLinearGradientBrush(gradfrect, foreColor, bgColor, PdfLinearGradientMode.Vertical);
                        page.DrawPolygon(ll, new PointF[] { lt, rb, lb });
                        break;
                    }
                case GradientVariantsType.ShadingVariants3:
                    {
                        PointF lt = gradfrect.Location;
                        PointF rt = new PointF(gradfrect.Right, gradfrect.Top);
                        PointF rb = new PointF(gradfrect.Right, gradfrect.Bottom);
                        PointF lb = new PointF(gradfrect.Left, gradfrect.Bottom);

                        //右上
                        PdfRadialGradientBrush lh = new PdfRadialGradientBrush(rt, light, lb, light, bgColor, foreColor);
                        // Same diagonal as variant 2, but the two triangles swap gradient
                        // directions.
                        page.DrawLine(new PdfPen(lh, lind), rt, lb);

                        //左中
                        PdfLinearGradientBrush ll = new PdfLinearGradientBrush(gradfrect, bgColor, foreColor, PdfLinearGradientMode.Vertical);
                        page.DrawPolygon(ll, new PointF[] { lt, rt, lb });

                        //右中
                        PdfLinearGradientBrush rl = new PdfLinearGradientBrush(gradfrect, foreColor, bgColor, PdfLinearGradientMode.Horizontal);
                        page.DrawPolygon(rl, new PointF[] { rt, rb, lb });
                        break;

                    }
                case GradientVariantsType.ShadingVariants4:
                    {
                        PointF lt = gradfrect.Location;
                        PointF rt = new PointF(gradfrect.Right, gradfrect.Top);
                        PointF rb = new PointF(gradfrect.Right, gradfrect.Bottom);
                        PointF lb = new PointF(gradfrect.Left, gradfrect.Bottom);

                        PdfRadialGradientBrush rh = new PdfRadialGradientBrush(lt, light, rb, light, bgColor, foreColor);
                        // Top-left to bottom-right diagonal again, with bgColor at the start of
                        // both triangles.
                        page.DrawLine(new PdfPen(rh, lind), lt, rb);

                        PdfLinearGradientBrush rl = new PdfLinearGradientBrush(gradfrect, bgColor, foreColor, PdfLinearGradientMode.Horizontal);
                        page.DrawPolygon(rl, new PointF[] { lt, rb, lb });

                        PdfLinearGradientBrush ll = new PdfLinearGradientBrush(gradfrect, bgColor, foreColor, PdfLinearGradientMode.Vertical);
                        page.DrawPolygon(ll, new PointF[] { lt, rb, rt });
                        break;
                    }
                // Any other variant draws nothing, but the Restore below still runs.
                default:
                    break;
            }
        }
        // Ends the clip begun by the Save above, on both the center and corner paths.
        page.Restore();
    }

    /// <summary>
    /// RichTextBox subclass that lays out RTF through the native rich edit control and records it
    /// into a metafile.
    /// </summary>
    private class RtfMetadorraRener : RichTextBox
    {
        [DllImport("USER32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Renders the whole text onto the device context of graphics and returns the native result
        /// of the format-range call.
        /// </summary>
        public int RenderToDevice(System.Drawing.Graphics graphics)
        {
            NativeRect range;

            // Set up the range structure
            range.Top = 0;
            // A large fixed extent is used for both the render area and the page area.
            range.Bottom = 16777216;
            range.Left = 0;
            range.Right = 16777216;
            // The HDC stays held until ReleaseHdc below; graphics cannot be used for GDI+ drawing
            // in between.
            var grap = graphics.GetHdc();
            FormatRange fmtRange;
            // Range 0 to TextLength covers every character.
            fmtRange.Range.Max = TextLength;
            fmtRange.Range.Min = 0;
            fmtRange.Hdc = grap;
            // The same DC is both the output and the target device used for measuring.
            fmtRange.HdcTarget = grap;
            fmtRange.RenderArea = range;
            fmtRange.PageArea = range;
            IntPtr res = IntPtr.Zero;
            IntPtr wpar = IntPtr.Zero;
            // A nonzero wParam tells the control to draw, not only measure.
            wpar = new IntPtr(1);
            IntPtr lpar = IntPtr.Zero;
            // The struct is copied into native memory because lParam needs a pointer; that memory
            // is freed right after the call.
            lpar = Marshal.AllocCoTaskMem(Marshal.SizeOf(fmtRange));
            Marshal.StructureToPtr(fmtRange, lpar, false);
            // 1081 is EmFormatRange, WmUser plus 57, the rich edit format-range message.
            res = SendMessage(this.Handle, 1081, wpar, lpar);
            Marshal.FreeCoTaskMem(lpar);
            // Sending it again with a null lParam lets the control free the formatting data it
            // cached.
            SendMessage(this.Handle, 1081, IntPtr.Zero, IntPtr.Zero);
            graphics.ReleaseHdc(grap);
            return (int)res;
        }
        /// <summary>
        /// These constants give names to the message values used as literals above.
        /// </summary>
        private const double HalftoneSize = 14.4;
        private const int WmUser = 1024;
        private const int EmFormatRange = 1081;
        /// <summary>
        /// One instance is shared by every conversion, so its Rtf property is changed only while
        /// the lock is held.
        /// </summary>
        private static readonly RtfMetadorraRener converter = new RtfMetadorraRener();
        /// <summary>
        /// Copies the records of one metafile into another by playing each record while
        /// enumerating.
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
            private void Play()
            {
                // Records are played into a Graphics over target; disposing that Graphics at the
                // end of the using block completes the recording.
                using (Graphics g = Graphics.FromImage(this.target))
                {
                    g.EnumerateMetafile(this.source, Point.Empty, new Graphics.EnumerateMetafileProc(this.OnRecord));
                }
            }
            public static void Replay(Metafile source, Metafile target)
            {
                MetafileReplayer mf = new MetafileReplayer(source, target);
                mf.Play();
            }
            /// <summary>
            /// Called once per source record; it copies the native payload into a managed array
            /// before playing it.
            /// </summary>
            private bool OnRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
            {
                byte[] dataArray = null;
                // Records without a data pointer are replayed with an empty payload.
                if (data != IntPtr.Zero)
                {
                    dataArray = new byte[dataSize];
                    Marshal.Copy(data, dataArray, 0, dataSize);
                    if (recordType == EmfPlusRecordType.EmfExtTextOutA || recordType == EmfPlusRecordType.EmfExtTextOutW)
                    {
                        // Text-out records are played only when the 32-bit value at byte offset 36
                        // of their payload is nonzero; the rest are skipped.
                        int isSimpleEnough = BitConverter.ToInt32(dataArray, 36);
                        if (isSimpleEnough != 0)
                        {
                            source.PlayRecord(recordType, flags, dataSize, dataArray);
                        }
                    }
                    else
                    {
                        source.PlayRecord(recordType, flags, dataSize, dataArray);
                    }
                }
                else
                {
                    // Records with no payload pointer are played with size 0 and a null array.
                    source.PlayRecord(recordType, flags, 0, dataArray);
                }
                // Returning true keeps the enumeration going through all records.
                return true;
            }
        }
        /// <summary>
        /// Sets the RTF on the shared control, renders it into a scratch metafile, copies that into
        /// a second metafile and returns the second.
        /// </summary>
        public static Metafile ConvertRtfToMetafile(string rtf)
        {
            // Monitor.Exit in the finally block releases the lock even when rendering throws.
            Monitor.Enter(converter);
            try
            {
                converter.Rtf = rtf;
                // A 1 by 1 bitmap supplies a reference DC for creating the metafiles; it is not
                // drawn on.
                using (Bitmap b = new Bitmap(1, 1))
                {
                    using (Graphics g = Graphics.FromImage(b))
                    {
                        IntPtr hEMF = g.GetHdc();
                        Metafile mfTransfer = null;
                        Metafile mf2 = null;
                        try
                        {
                            // Both metafiles take their reference from the same DC, which is
                            // released as soon as they exist.
                            mfTransfer = new Metafile(hEMF, EmfType.EmfOnly);
                            mf2 = new Metafile(hEMF, EmfType.EmfOnly);
                        }
                        finally
                        {
                            g.ReleaseHdc(hEMF);
                        }
                        try
                        {
                            // Disposing gMeasure ends the recording of mfTransfer before it is
                            // enumerated.
                            using (Graphics gMeasure = Graphics.FromImage(mfTransfer))
                            {
                                converter.RenderToDevice(gMeasure);
                            }
                            // Only mf2 leaves the method; the caller owns it.
                            MetafileReplayer.Replay(mfTransfer, mf2);
                            return mf2;
                        }
                        finally
                        {
                            // The scratch metafile is disposed whether or not the replay succeeds.
                            mfTransfer.Dispose();
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(converter);
            }
        }
        /// <summary>
        /// Field order matches the native RECT, since StructureToPtr writes fields in declared
        /// order.
        /// </summary>
        internal struct NativeRect
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }
        /// <summary>
        /// Character range given as start and end positions, in native order.
        /// </summary>
        internal struct CharRange
        {
            public int Min;
            public int Max;
        }
        /// <summary>
        /// Field order matches the native format-range structure: the two DCs, the render and page
        /// rectangles, then the character range.
        /// </summary>
        internal struct FormatRange
        {
            public IntPtr Hdc;
            public IntPtr HdcTarget;
            public NativeRect RenderArea;
            public NativeRect PageArea;
            public CharRange Range;
        }
    }
}
