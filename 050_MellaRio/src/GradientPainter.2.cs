/*
 * Paints gradient cell backgrounds onto a PdfCanvas and turns RTF text into an EMF metafile.
 * DrawGradientFill reads the gradient from a CellStyle. Plain and diagonal styles go to
 * DrawGradient, and the diagonal ones are first wrapped in a clip and a rotation. Corner and
 * center styles go to DrawStyledGradient, which builds the fill from triangles and radial-brush
 * lines. GetRtfMetafile hands RTF to a shared hidden RichTextBox, which renders it through
 * EM_FORMATRANGE into a recording metafile; the records are then replayed into a second metafile,
 * leaving out text records that hold no characters.
 */
#pragma warning disable 1591

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using LanvoDex.Graphics;
using MellaRio;
using MellaRio.Core;

internal class GradientPainter
{
    /// <summary>
    /// Returns a new Metafile that the caller owns and must dispose; concurrent calls wait on the
    /// lock held by RtfMetafileBox.
    /// </summary>
    public static Metafile GetRtfMetafile(string rtf)
    {
        return RtfMetafileBox.RenderRtfToMetafile(rtf);
    }

    /// <summary>
    /// Fills rect with a two-color linear gradient. Only Horizontal keeps its mode; every other
    /// gStyle, including both diagonals, is drawn with Vertical mode, and gStyle otherwise only
    /// picks how ShadingStyle3 splits the rect.
    /// </summary>
    private void DrawGradient(PdfCanvas canvas, RectangleF worldRect, Color sColor, Color bColor, GradientVariantsType gVariant, PdfLinearGradientMode gStyle)
    {
        PdfLinearGradientMode mode = gStyle == PdfLinearGradientMode.Horizontal ? PdfLinearGradientMode.Horizontal : PdfLinearGradientMode.Vertical;
        RectangleF drawPart;
        RectangleF clientPart;
        PdfBrush brush;

        switch (gVariant)
        {
            // ShadingStyle2 is the default fill with the colors reversed, running from bColor to
            // sColor.
            case GradientVariantsType.ShadingStyle2:
                brush = new PdfLinearGradientBrush(worldRect, bColor, sColor, mode);
                canvas.DrawRectangle(brush, worldRect);
                break;
            // ShadingStyle3 splits the rect in two and mirrors the gradient: the first half runs
            // sColor to bColor, the second bColor to sColor.
            case GradientVariantsType.ShadingStyle3:
                drawPart = RectangleF.Empty;
                clientPart = RectangleF.Empty;
                switch (gStyle)
                {
                    case PdfLinearGradientMode.BackwardDiagonal:
                    case PdfLinearGradientMode.ForwardDiagonal:
                        // Diagonal modes split by height, each half one unit taller than half, so
                        // they overlap by two units; with Height 100, drawPart spans Top to Top+51
                        // and clientPart Top+49 to Top+100.
                        drawPart = new RectangleF(worldRect.Left, worldRect.Top, worldRect.Width, worldRect.Height / 2 + 1);
                        clientPart = new RectangleF(worldRect.Left, worldRect.Top + worldRect.Height / 2 - 1, worldRect.Width, worldRect.Height / 2 + 1);
                        break;
                    case PdfLinearGradientMode.Horizontal:
                        drawPart = new RectangleF(worldRect.Left, worldRect.Top, worldRect.Width / 2, worldRect.Height);
                        clientPart = new RectangleF(worldRect.Left + worldRect.Width / 2, worldRect.Top, worldRect.Width / 2, worldRect.Height);
                        break;
                    case PdfLinearGradientMode.Vertical:
                        drawPart = new RectangleF(worldRect.Left, worldRect.Top, worldRect.Width, worldRect.Height / 2);
                        clientPart = new RectangleF(worldRect.Left, worldRect.Top + worldRect.Height / 2, worldRect.Width, worldRect.Height / 2);
                        break;
                    // Any other gStyle leaves both parts as RectangleF.Empty, and the brushes and
                    // rectangles below are built from those empty rectangles.
                    default:
                        break;
                }

                brush = new PdfLinearGradientBrush(drawPart, sColor, bColor, mode);
                canvas.DrawRectangle(brush, drawPart);
                brush = new PdfLinearGradientBrush(clientPart, bColor, sColor, mode);
                canvas.DrawRectangle(brush, clientPart);
                break;
            default:
                // Every variant other than ShadingStyle2 and ShadingStyle3 fills the whole rect
                // from sColor to bColor.
                brush = new PdfLinearGradientBrush(worldRect, sColor, bColor, mode);
                canvas.DrawRectangle(brush, worldRect);
                break;
        }
    }

    /// <summary>
    /// Paints worldRect with the gradient of res, passing BackColor as the start color and
    /// ForeColor as the end color. Styles not handled below draw nothing.
    /// </summary>
    public void DrawGradientFill(CellStyle res, RectangleF worldRect, PdfCanvas pdfcontent)
    {
        double rotateAngle;
        float rTranX;
        float rTranY;
        RectangleF drawRect;
        IGradient gradient = res.GetGradient();
        Color sColor = gradient.BackColor;
        Color bColor = gradient.ForeColor;
        GradientStyleType gStyle = gradient.GradientStyle;
        switch (gStyle)
        {
            // Style names and modes are crossed: a Horizontal style is drawn with Vertical mode
            // and a Vertical style with Horizontal mode.
            case GradientStyleType.Horizontal: //horizontal gradient
                this.DrawGradient(pdfcontent, worldRect, sColor, bColor, gradient.GradientVariant, PdfLinearGradientMode.Vertical);
                break;
            case GradientStyleType.Vertical: //vertical gradient
                this.DrawGradient(pdfcontent, worldRect, sColor, bColor, gradient.GradientVariant, PdfLinearGradientMode.Horizontal);
                break;
            case GradientStyleType.DiagonalUp:
            case GradientStyleType.DiagonalDown:
                // The angle is that of the rect's diagonal; with Width 4 and Height 3 it is about
                // 36.87 degrees, cos 0.8, sin 0.6. A zero width with positive height makes the
                // float quotient infinite, giving 90 degrees.
                rotateAngle = Math.Atan(worldRect.Height / worldRect.Width);
                double cosAngle = Math.Cos(rotateAngle);
                double sinAngle = Math.Sin(rotateAngle);
                // These are the sides of the box that bounds the rect once turned by the angle, so
                // the rotated drawRect still spans the whole cell; for 4 by 3 they are 5.0 and
                // 4.8.
                float newWidth = (float)(worldRect.Width * cosAngle + worldRect.Height * sinAngle);
                float newHeight = (float)(worldRect.Width * sinAngle + worldRect.Height * cosAngle);
                // The height's projections on the two axes (1.8 and 2.4 for 4 by 3), used to shift
                // the rotated box back over the cell for DiagonalUp and DiagonalDown respectively.
                rTranX = (float)(worldRect.Height * sinAngle);
                rTranY = (float)(worldRect.Height * cosAngle);
                drawRect = new RectangleF(0, 0, newWidth, newHeight);

                rotateAngle = rotateAngle / Math.PI * 180;
                // Save and the matching Restore keep the clip and both transforms from carrying
                // over to later drawing; the clip trims the oversized drawRect back to worldRect.
                pdfcontent.Save();
                pdfcontent.SetClip(worldRect);
                pdfcontent.TranslateTransform(worldRect.X, worldRect.Y);
                if (gradient.GradientStyle == GradientStyleType.DiagonalUp)
                {
                    // DiagonalUp turns by the negative angle, DiagonalDown by the positive one;
                    // the diagonal mode passed on makes ShadingStyle3 split drawRect by height.
                    pdfcontent.RotateTransform(-(float)rotateAngle);
                    pdfcontent.TranslateTransform(-rTranX, 0);
                    this.DrawGradient(pdfcontent, drawRect, sColor, bColor, gradient.GradientVariant, PdfLinearGradientMode.ForwardDiagonal);
                }
                else
                {
                    pdfcontent.RotateTransform((float)rotateAngle);
                    pdfcontent.TranslateTransform(0, -rTranY);
                    this.DrawGradient(pdfcontent, drawRect, sColor, bColor, gradient.GradientVariant, PdfLinearGradientMode.BackwardDiagonal);
                }
                pdfcontent.Restore();
                break;
            // DrawStyledGradient receives the colors in this order but swaps them before drawing.
            case GradientStyleType.FromCorner:
            case GradientStyleType.FromCenter:
                this.DrawStyledGradient(pdfcontent, worldRect, gradient.GradientStyle, gradient.GradientVariant, sColor, bColor);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// FromCenter is painted as four triangles meeting at the center, FromCorner as two triangles
    /// split along a diagonal chosen by gVariant. All shapes are laid out on a rect grown by one
    /// unit per side and clipped to worldRect, so their outer edges fall outside the clip.
    /// </summary>
    public void DrawStyledGradient(PdfCanvas canvas, RectangleF worldRect, GradientStyleType gStyle, GradientVariantsType gVariant, Color sColor, Color bColor)
    {
        // After the swap, when called from DrawGradientFill, sColor is the gradient's ForeColor
        // and bColor its BackColor.
        Color tColor = sColor;
        sColor = bColor;
        bColor = tColor;
        // Both circles of every radial brush below use this radius, and every stroked line uses
        // penWidth.
        float radius = 2f;
        float penWidth = 1f;

        canvas.Save();
        canvas.SetClip(worldRect);
        RectangleF expandRect = new RectangleF(worldRect.Left - 1, worldRect.Top - 1, worldRect.Width + 2, worldRect.Height + 2);
        if (gStyle == GradientStyleType.FromCenter)
        {
            RectangleF leftPart = new RectangleF(expandRect.Left, expandRect.Top, expandRect.Width / 2, expandRect.Height);
            RectangleF topPart = new RectangleF(expandRect.Left, expandRect.Top, expandRect.Width, expandRect.Height / 2);
            RectangleF rightPart = new RectangleF(expandRect.Left + expandRect.Width / 2, expandRect.Top, expandRect.Width / 2, expandRect.Height);
            RectangleF bottomPart = new RectangleF(expandRect.Left, expandRect.Top + expandRect.Height / 2, expandRect.Width, expandRect.Height / 2);

            // Corners run clockwise from top-left: first top-left, second top-right, third
            // bottom-right, fouth bottom-left; center is the middle of expandRect.
            PointF center = new PointF(rightPart.Left, topPart.Bottom);
            PointF first = leftPart.Location;
            PointF second = new PointF(topPart.Right, topPart.Top);
            PointF third = new PointF(rightPart.Right, rightPart.Bottom);
            PointF fouth = new PointF(bottomPart.Left, bottomPart.Bottom);

            // Before the triangles are filled, a line from each corner to the center is stroked
            // with a radial brush between a circle at the corner and one at the center.
            PdfRadialGradientBrush eBrush = new PdfRadialGradientBrush(first, radius, center, radius, sColor, bColor);
            canvas.DrawLine(new PdfPen(eBrush, penWidth), first, center);
            eBrush = new PdfRadialGradientBrush(second, radius, center, radius, sColor, bColor);
            canvas.DrawLine(new PdfPen(eBrush, penWidth), second, center);
            eBrush = new PdfRadialGradientBrush(third, radius, center, radius, sColor, bColor);
            canvas.DrawLine(new PdfPen(eBrush, penWidth), third, center);
            eBrush = new PdfRadialGradientBrush(fouth, radius, center, radius, sColor, bColor);
            canvas.DrawLine(new PdfPen(eBrush, penWidth), fouth, center);

            // Each triangle takes its gradient from the half of expandRect that holds it; the
            // right and bottom halves reverse the color order of the left and top, so opposite
            // fills mirror each other.
            PdfLinearGradientBrush brush = new PdfLinearGradientBrush(leftPart, sColor, bColor, PdfLinearGradientMode.Horizontal);
            canvas.DrawPolygon(brush, new PointF[]
            {
                center,
                first,
                fouth
            });

            brush = new PdfLinearGradientBrush(topPart, sColor, bColor, PdfLinearGradientMode.Vertical);
            canvas.DrawPolygon(brush, new PointF[]
            {
                center,
                first,
                second
            });

            brush = new PdfLinearGradientBrush(rightPart, bColor, sColor, PdfLinearGradientMode.Horizontal);
            canvas.DrawPolygon(brush, new PointF[]
            {
                center,
                second,
                third
            });

            brush = new PdfLinearGradientBrush(bottomPart, bColor, sColor, PdfLinearGradientMode.Vertical);
            canvas.DrawPolygon(brush, new PointF[]
            {
                center,
                third,
                fouth
            });
        }
        else
        {
            // Each variant strokes one diagonal of expandRect, then fills the triangles on either
            // side with gradients over the whole expandRect. Any other variant paints nothing.
            switch (gVariant)
            {
                case GradientVariantsType.ShadingStyle1:
                    // These locals are declared here but scoped to the whole switch block, so
                    // later sections only assign them; removing this section stops the others
                    // compiling.
                    PointF first = expandRect.Location;
                    PointF second = new PointF(expandRect.Right, expandRect.Top);
                    PointF third = new PointF(expandRect.Right, expandRect.Bottom);
                    PointF fouth = new PointF(expandRect.Left, expandRect.Bottom);

                    // ShadingStyle1 splits along top-left to bottom-right; upper-right triangle
                    // Horizontal, lower-left Vertical, both bColor to sColor.
                    PdfRadialGradientBrush eBrush = new PdfRadialGradientBrush(third, radius, first, radius, sColor, bColor);
                    canvas.DrawLine(new PdfPen(eBrush, penWidth), third, first);

                    PdfLinearGradientBrush threePartBrush = new PdfLinearGradientBrush(expandRect, bColor, sColor, PdfLinearGradientMode.Horizontal);
                    canvas.DrawPolygon(threePartBrush, new PointF[]
                    {
                        first,
                        second,
                        third
                    });

                    threePartBrush = new PdfLinearGradientBrush(expandRect, bColor, sColor, PdfLinearGradientMode.Vertical);
                    canvas.DrawPolygon(threePartBrush, new PointF[]
                    {
                        first,
                        third,
                        fouth
                    });
                    break;
                case GradientVariantsType.ShadingStyle2:
                    first = expandRect.Location;
                    second = new PointF(expandRect.Right, expandRect.Top);
                    third = new PointF(expandRect.Right, expandRect.Bottom);
                    fouth = new PointF(expandRect.Left, expandRect.Bottom);

                    // ShadingStyle2 splits along bottom-left to top-right; upper-left Horizontal
                    // sColor to bColor, lower-right Vertical bColor to sColor.
                    eBrush = new PdfRadialGradientBrush(fouth, radius, second, radius, sColor, bColor);
                    canvas.DrawLine(new PdfPen(eBrush, penWidth), fouth, second);

                    threePartBrush = new PdfLinearGradientBrush(expandRect, sColor, bColor, PdfLinearGradientMode.Horizontal);
                    canvas.DrawPolygon(threePartBrush, new PointF[]
                    {
                        first,
                        second,
                        fouth
                    });

                    threePartBrush = new PdfLinearGradientBrush(expandRect, bColor, sColor, PdfLinearGradientMode.Vertical);
                    canvas.DrawPolygon(threePartBrush, new PointF[]
                    {
                        second,
                        third,
                        fouth
                    });
                    break;
                case GradientVariantsType.ShadingStyle3:
                    first = expandRect.Location;
                    second = new PointF(expandRect.Right, expandRect.Top);
                    third = new PointF(expandRect.Right, expandRect.Bottom);
                    fouth = new PointF(expandRect.Left, expandRect.Bottom);

                    // ShadingStyle3 uses the same diagonal and triangles as ShadingStyle2 with the
                    // modes swapped.
                    eBrush = new PdfRadialGradientBrush(second, radius, fouth, radius, sColor, bColor);
                    canvas.DrawLine(new PdfPen(eBrush, penWidth), second, fouth);

                    threePartBrush = new PdfLinearGradientBrush(expandRect, sColor, bColor, PdfLinearGradientMode.Vertical);
                    canvas.DrawPolygon(threePartBrush, new PointF[]
                    {
                        first,
                        second,
                        fouth
                    });

                    threePartBrush = new PdfLinearGradientBrush(expandRect, bColor, sColor, PdfLinearGradientMode.Horizontal);
                    canvas.DrawPolygon(threePartBrush, new PointF[]
                    {
                        second,
                        third,
                        fouth
                    });
                    break;
                case GradientVariantsType.ShadingStyle4:
                    first = expandRect.Location;
                    second = new PointF(expandRect.Right, expandRect.Top);
                    third = new PointF(expandRect.Right, expandRect.Bottom);
                    fouth = new PointF(expandRect.Left, expandRect.Bottom);

                    // ShadingStyle4 splits like ShadingStyle1, both triangles sColor to bColor:
                    // lower-left Horizontal, upper-right Vertical.
                    eBrush = new PdfRadialGradientBrush(first, radius, third, radius, sColor, bColor);
                    canvas.DrawLine(new PdfPen(eBrush, penWidth), first, third);

                    threePartBrush = new PdfLinearGradientBrush(expandRect, sColor, bColor, PdfLinearGradientMode.Horizontal);
                    canvas.DrawPolygon(threePartBrush, new PointF[]
                    {
                        first,
                        third,
                        fouth
                    });

                    threePartBrush = new PdfLinearGradientBrush(expandRect, sColor, bColor, PdfLinearGradientMode.Vertical);
                    canvas.DrawPolygon(threePartBrush, new PointF[]
                    {
                        first,
                        third,
                        second
                    });
                    break;
                default:
                    break;
            }
        }
        canvas.Restore();
    }

    /// <summary>
    /// A RichTextBox used off screen as an RTF layout engine; one static Instance, made by the
    /// static constructor, does all rendering.
    /// </summary>
    private class RtfMetafileBox : RichTextBox
    {
        private const double AnInch = 14.4;
        private const int WM_USER = 1024;
        /// <summary>
        /// 1081 equals WM_USER plus 57; the rich edit control answers it by laying out and drawing
        /// a character range into a device context.
        /// </summary>
        private const int EM_FORMATRANGE = 1081;

        /// <summary>
        /// Shared by every RenderRtfToMetafile call and guarded by locking on it, because each call
        /// replaces its Rtf before drawing.
        /// </summary>
        private static readonly RtfMetafileBox Instance;

        static RtfMetafileBox()
        {
            Instance = new RtfMetafileBox();
        }

        public RtfMetafileBox()
        {
        }

        [DllImport("USER32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Draws the whole current text into graphics and returns the index of the first character
        /// that did not fit, TextLength when all fit. Reading Handle creates the control's window
        /// if needed.
        /// </summary>
        public int RenderToGraphics(Graphics graphics)
        {
            FormatRange formatRange = default(FormatRange);
            RectangleBounds bounds = default(RectangleBounds);
            bounds.Top = 0;
            // 16777216 twips is about 11,650 inches on each side, far larger than any page, so the
            // bounds do not cut the text.
            bounds.Bottom = 16777216;
            bounds.Left = 0;
            bounds.Right = 16777216;

            // The same HDC is both render and target device, so layout is measured on the device
            // drawn to; it is released before returning.
            IntPtr hdc = graphics.GetHdc();
            formatRange.Range.EndPosition = this.TextLength;
            formatRange.Range.StartPosition = 0;
            formatRange.DeviceContext = hdc;
            formatRange.TargetContext = hdc;
            formatRange.PageBounds = bounds;
            formatRange.PrintBounds = bounds;

            IntPtr result = IntPtr.Zero;
            // A nonzero wParam makes the control draw rather than only measure.
            IntPtr wParam = new IntPtr(1);
            // The message takes a pointer, so the struct is copied into unmanaged memory, freed
            // after both messages.
            IntPtr lParam = Marshal.AllocCoTaskMem(Marshal.SizeOf(formatRange));
            Marshal.StructureToPtr(formatRange, lParam, false);
            result = SendMessage(this.Handle, EM_FORMATRANGE, wParam, lParam);
            // Sending the message again with a null lParam lets the control free formatting data
            // it cached.
            SendMessage(this.Handle, EM_FORMATRANGE, IntPtr.Zero, IntPtr.Zero);
            Marshal.FreeCoTaskMem(lParam);
            graphics.ReleaseHdc(hdc);
            return result.ToInt32();
        }

        /// <summary>
        /// A 1x1 bitmap supplies a reference HDC for both metafiles; it is released before any
        /// Graphics is used again, since Graphics calls fail while its HDC is held.
        /// </summary>
        public static Metafile RenderRtfToMetafile(string rtf)
        {
            lock (Instance)
            {
                Instance.Rtf = rtf;
                using (Bitmap bitmap = new Bitmap(1, 1))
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
                        graphics.ReleaseHdc(hdc);
                    }

                    try
                    {
                        // Disposing this Graphics ends the recording, which must happen before
                        // source is enumerated.
                        using (Graphics metafileGraphics = Graphics.FromImage(source))
                        {
                            Instance.RenderToGraphics(metafileGraphics);
                        }
                        MetafileRecordCopier.CopyMetafile(source, result);
                        return result;
                    }
                    finally
                    {
                        // source is disposed whether or not copying succeeds.
                        source.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Replays the records of one metafile into another through a Graphics on the target, so
        /// the copy can leave records out.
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

            private void Copy()
            {
                using (Graphics graphics = Graphics.FromImage(this.target))
                {
                    // Records played from inside the PlayRecord callback draw into this Graphics
                    // and so are recorded in target.
                    graphics.EnumerateMetafile(this.source, Point.Empty, new Graphics.EnumerateMetafileProc(this.PlayRecord));
                }
            }

            public static void CopyMetafile(Metafile source, Metafile target)
            {
                MetafileRecordCopier copier = new MetafileRecordCopier(source, target);
                copier.Copy();
            }

            private bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
            {
                // Records whose data pointer is null are replayed without data. True is always
                // returned so that enumeration continues to the end.
                if (data != IntPtr.Zero)
                {
                    byte[] buffer = new byte[dataSize];
                    Marshal.Copy(data, buffer, 0, dataSize);
                    if (recordType == EmfPlusRecordType.EmfExtTextOutA || recordType == EmfPlusRecordType.EmfExtTextOutW)
                    {
                        // The 32-bit value at byte 36 of the record data is read as the character
                        // count; records with zero are dropped. Data under 40 bytes makes
                        // BitConverter throw.
                        int charCount = BitConverter.ToInt32(buffer, 36);
                        if (charCount != 0)
                        {
                            this.source.PlayRecord(recordType, flags, dataSize, buffer);
                        }
                    }
                    else
                    {
                        this.source.PlayRecord(recordType, flags, dataSize, buffer);
                    }
                }
                else
                {
                    this.source.PlayRecord(recordType, flags, 0, null);
                }
                return true;
            }
        }

        /// <summary>
        /// Marshalled as a Win32 RECT; C# structs are sequential by default, so the field order
        /// must not change.
        /// </summary>
        internal struct RectangleBounds
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        /// <summary>
        /// Start and end character positions of the range passed with the format request.
        /// </summary>
        internal struct CharRange
        {
            public int StartPosition;
            public int EndPosition;
        }

        /// <summary>
        /// Marshalled in declaration order as the EM_FORMATRANGE parameter; RenderToGraphics gives
        /// both rectangle fields the same bounds.
        /// </summary>
        internal struct FormatRange
        {
            public IntPtr DeviceContext;
            public IntPtr TargetContext;
            public RectangleBounds PageBounds;
            public RectangleBounds PrintBounds;
            public CharRange Range;
        }
    }
}
