/*
 * Translates System.Drawing inputs (colors, pens, brushes, string formats, line caps, joins, dash
 * styles and matrices) into their Pdf counterparts, and draws custom line ends and small
 * hatch-pattern cells onto a PdfCanvas. The pen and brush converters get an object plus an opacity
 * from ConvertPen or ConvertBrush and push transparency onto the shared Canvas() before returning.
 * So the canvas's transparency reflects the most recently converted pen or brush. While
 * GetRecording() is true, that transparency comes from the stored GetScaleX, GetScaleY and
 * GetBlendMode values instead. DrawCustomLineEnd wraps its transforms in a Canvas Save/Restore
 * pair, but DrawStarburst leaves its translation on the canvas it receives.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Exceptions;
using LanvoDex.Exporting.XPS.Fonts;
using LanvoDex.Exporting.XPS.Merging;
using LanvoDex.Exporting.XPS.Models;
using LanvoDex.General.Paths;
using LanvoDex.Graphics;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

internal partial class FontResolver3 : IDisposable
{
    // Methods
    internal static PdfRGBColor[] ToRgbColors(Color[] A_0)
    {
        // The output has the same length as the input, so an empty array gives an empty array.
        PdfRGBColor[] rgbArray = new PdfRGBColor[A_0.Length];
        for (int i = 0; i < A_0.Length; i++)
        {
            // Each element goes through the assignment conversion from Color to PdfRGBColor, index
            // for index.
            rgbArray[i] = A_0[i];
        }
        return rgbArray;
    }

    internal string ToFontStyleName(FontStyle A_0)
    {
        // The underline bit is cleared first, so Bold|Underline is handled exactly like Bold.
        // Strikeout is not cleared, so Bold|Strikeout reaches the default branch.
        A_0 &= ~FontStyle.Underline;
        switch (A_0)
        {
            case FontStyle.Bold:
            case FontStyle.Italic:
            case (FontStyle.Bold | FontStyle.Italic):
                // Bold, Italic and their combination all return the same string, while Regular
                // returns empty.
                return PdfNamedAction.b("", 18);

            default:
                return string.Empty;
        }
    }

    private PdfBrush GetBrushFromPen(PdfPen A_0)
    {
        PdfBrush brush;
        // The pen's own brush wins. Only a brush-less pen gets a new solid brush built from its
        // color.
        if (A_0.Brush == null)
        {
            brush = new PdfSolidBrush(A_0.Color);
        }
        else
        {
            brush = A_0.Brush;
        }
        return brush;
    }

    private PdfPen CreatePen(PdfBrush A_0, float A_1)
    {
        // The width is divided by 60, so a width of 120 gives a PdfPen of width 2.
        return new PdfPen(A_0, A_1 / 60f);
    }

    private PdfStringFormat ToPdfStringFormat(System.Drawing.StringFormat A_0)
    {
        PdfStringFormat format2;
        if (A_0 == null)
        {
            return null;
        }
        PdfStringFormat format = new PdfStringFormat
        {
            LineLimit = false
        };
        // These three calls pass the flags (by name and as an int), the Alignment and the
        // LineAlignment to Canvas().awwy. They do not change the returned format.
        Canvas().awwy(PdfNamedAction.b("", 2) + A_0.FormatFlags + PdfNamedAction.b("", 2) + ((int)A_0.FormatFlags) + PdfNamedAction.b("", 2));
        Canvas().awwy(PdfNamedAction.b("", 2) + A_0.Alignment);
        Canvas().awwy(PdfNamedAction.b("", 2) + A_0.LineAlignment);
        format.Alignment = ToTextAlignment(A_0.Alignment);
        format.LineAlignment = ToVerticalAlignment(A_0.LineAlignment);
        A_0.GetTabStops(out float num);
        // NoClip is always set to true, so the following check always clears LineLimit.
        format.NoClip = true;
        // Right-to-left is taken only from the DirectionRightToLeft flag. Other format flags
        // affect only word wrap.
        format.RightToLeft = (A_0.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0;
        if (format.NoClip)
        {
            format.LineLimit = false;
        }
        // format2 and format refer to the same object, so setting WordWrap here changes the
        // returned format.
        format2 = format;
        format2.WordWrap = ToWordWrapType(A_0.FormatFlags);
        return format;
    }

    private PdfWordWrapType ToWordWrapType(StringFormatFlags A_0)
    {
        // NoWrap disables wrapping. Any flag combination without it wraps by word.
        if ((A_0 & StringFormatFlags.NoWrap) != 0)
        {
            return PdfWordWrapType.None;
        }
        return PdfWordWrapType.Word;
    }

    internal static PdfVerticalAlignment ToVerticalAlignment(StringAlignment A_0)
    {
        switch (A_0)
        {
            case StringAlignment.Near:
                return PdfVerticalAlignment.Top;

            case StringAlignment.Center:
                return PdfVerticalAlignment.Middle;

            case StringAlignment.Far:
                return PdfVerticalAlignment.Bottom;
        }
        // Values outside Near, Center and Far fall back to Middle.
        return PdfVerticalAlignment.Middle;
    }

    internal static PdfTextAlignment ToTextAlignment(StringAlignment A_0)
    {
        switch (A_0)
        {
            case StringAlignment.Near:
                return PdfTextAlignment.Left;

            case StringAlignment.Center:
                return PdfTextAlignment.Center;

            case StringAlignment.Far:
                return PdfTextAlignment.Right;
        }
        // Values outside Near, Center and Far fall back to Left.
        return PdfTextAlignment.Left;
    }

    private PdfPen ToPdfPen(System.Drawing.Pen A_0)
    {
        return this.ToPdfPenWithOpacity(A_0, false);
    }

    private PdfPen ToPdfPenWithOpacity(System.Drawing.Pen A_0, bool A_1)
    {
        // ConvertPen also reports an opacity in num, and A_1 is forwarded to it unchanged.
        PdfPen white = this.ConvertPen(A_0, out float num, A_1);
        // A nonzero opacity keeps the converted pen and sets canvas transparency. A zero opacity
        // discards the converted pen and returns a plain white pen without touching transparency.
        if (num != 0f)
        {
            if (GetRecording())
            {
                // While recording, the stored scale and blend values replace the pen's own
                // opacity.
                Canvas().SetTransparency(GetScaleX(), GetScaleY(), GetBlendMode());
                return white;
            }
            Canvas().SetTransparency(num, num, PdfBlendMode.Normal);
            return white;
        }
        white = new PdfPen(PdfBrushes.White);

        return white;
    }

    private PdfBrush ToPdfBrush(System.Drawing.Brush A_0)
    {
        PdfBlendMode mode = PdfBlendMode.Normal;
        // Unlike the pen path, transparency is set even when num is 0.
        PdfBrush brush = this.ConvertBrush(A_0, out float num);
        if (GetRecording())
        {
            // While recording, the stored scale and blend values replace the brush's own opacity.
            Canvas().SetTransparency(GetScaleX(), GetScaleY(), GetBlendMode());
            return brush;
        }
        Canvas().SetTransparency(num, num, mode);
        return brush;
    }

    private void ResetState()
    {
    }

    private void MarkDisposed()
    {
        hasContainer = true;
    }

    private void DrawCustomLineEnd(System.Drawing.Pen A_0, System.Drawing.PointF[] A_1, System.Drawing.PointF[] A_2, bool A_3)
    {
        System.Drawing.PointF absPoint;
        System.Drawing.PointF nextPoint;
        if (A_2 == null)
        {
            return;
        }
        // The save and restore bracket the translate and rotate calls so they do not leak into
        // later drawing.
        PdfGraphicsState state = Canvas().Save();
        // A_3 selects the start of the polyline (point 1 toward point 0). Otherwise the last
        // segment is used. A_1 needs at least two points either way.
        if (A_3)
        {
            absPoint = A_1[1];
            nextPoint = A_1[0];
        }
        else
        {
            absPoint = A_1[A_1.Length - 2];
            nextPoint = A_1[A_1.Length - 1];
        }
        // num and num2 form the vector from the end point back toward its neighbour, and num3 is
        // that vector's length.
        float num = absPoint.X - nextPoint.X;
        float num2 = absPoint.Y - nextPoint.Y;
        float num3 = (float)Math.Sqrt((num * num) + (num2 * num2));
        float num12 = num2 / num;
        float num11 = (float)Math.Atan((double)num12);
        float num7 = num / num3;
        // Atan only covers half a turn, so π is added when the vector points left. Example:
        // neighbour (0,0) and end (10,0) give num = -10 and an angle of 0. With π added, the angle
        // becomes 180°, and the rotation is 270° after the 90° offset.
        if (num7 < 0f)
        {
            num11 += 3.1415927f;
        }
        // The origin moves to the end point so the cap shape is drawn in end-local coordinates.
        Canvas().TranslateTransform(nextPoint.X, nextPoint.Y);
        Canvas().RotateTransform((float)(num11 * 180d / Math.PI) + 90f);
        System.Drawing.PointF[] points = new System.Drawing.PointF[A_2.Length];
        GraphicsPath path = new GraphicsPath();
        // Cap X coordinates are scaled by half the pen width (Width minus Width/2) and Y by the
        // full width. A_2 must hold at least one point.
        float width = A_0.Width / 2f;
        points[0].X = A_2[0].X * (A_0.Width - width);
        points[0].Y = A_2[0].Y * A_0.Width;
        // Each point is joined to the previous one. A single-point cap therefore adds no segment.
        for (int num13 = 1; num13 < A_2.Length; num13++)
        {
            points[num13].X = A_2[num13].X * (A_0.Width - width);
            points[num13].Y = A_2[num13].Y * A_0.Width;
            path.AddLine(points[num13 - 1], points[num13]);
        }
        // This narrows the caller's pen object itself, so the halved width stays after the method
        // returns.
        A_0.Width = width;
        this.DrawPathWithPen(A_0, path);
        Canvas().Restore(state);
    }

    private bool HasCrossingSegments(System.Drawing.PointF[] A_0)
    {
        // The result is true when every point shares the first X, or every point shares the first
        // Y. Otherwise it is true only if each segment's slope matches the first segment's within
        // float.Epsilon.
        int length = A_0.Length;
        float x = A_0[0].X;
        bool flag = false;
        for (int i = 1; i < length; i++)
        {
            flag = x == A_0[i].X;
            if (!flag)
            {
                break;
            }
        }
        if (flag)
        {
            return flag;
        }
        float y = A_0[0].Y;
        for (int j = 1; j < length; j++)
        {
            flag = y == A_0[j].Y;
            if (!flag)
            {
                break;
            }
        }
        if (flag)
        {
            return flag;
        }
        // Vertical segments give an infinite or NaN slope here. The check still uses the plain
        // division result.
        float num2 = A_0[1].X - A_0[0].X;
        float num3 = A_0[1].Y - A_0[0].Y;

        float num5 = num3 / num2;
        for (int num4 = 2; num4 < length; num4++)
        {
            num2 = A_0[num4].X - A_0[num4 - 1].X;
            num3 = A_0[num4].Y - A_0[num4 - 1].Y;
            float num6 = num3 / num2;
            flag = Math.Abs((float)(num5 - num6)) <= float.Epsilon;
            if (!flag)
            {
                return flag;
            }
        }
        return flag;
    }

    internal static PdfLineCap ToLineCap(System.Drawing.Drawing2D.LineCap A_0)
    {
        switch (A_0)
        {
            case System.Drawing.Drawing2D.LineCap.Flat:
                return PdfLineCap.Flat;

            case System.Drawing.Drawing2D.LineCap.Square:
                return PdfLineCap.Square;

            case System.Drawing.Drawing2D.LineCap.Round:
                return PdfLineCap.Round;
        }
        // Cap styles other than Flat, Square and Round map to Flat.
        return PdfLineCap.Flat;
    }

    internal static PdfLineJoin ToLineJoin(System.Drawing.Drawing2D.LineJoin A_0)
    {
        switch (A_0)
        {
            case System.Drawing.Drawing2D.LineJoin.Miter:
            case System.Drawing.Drawing2D.LineJoin.MiterClipped:
                return PdfLineJoin.Miter;

            case System.Drawing.Drawing2D.LineJoin.Bevel:
                return PdfLineJoin.Bevel;

            case System.Drawing.Drawing2D.LineJoin.Round:
                return PdfLineJoin.Round;
        }
        // MiterClipped is treated like Miter, and unlisted joins also fall back to Miter.
        return PdfLineJoin.Miter;
    }

    internal static PdfDashStyle ToDashStyle(System.Drawing.Drawing2D.DashStyle A_0)
    {
        switch (A_0)
        {
            case System.Drawing.Drawing2D.DashStyle.Solid:
                return PdfDashStyle.Solid;

            case System.Drawing.Drawing2D.DashStyle.Custom:
                return PdfDashStyle.Custom;

            case System.Drawing.Drawing2D.DashStyle.Dash:
                return PdfDashStyle.Dash;

            case System.Drawing.Drawing2D.DashStyle.Dot:
                return PdfDashStyle.Dot;

            case System.Drawing.Drawing2D.DashStyle.DashDot:
                return PdfDashStyle.DashDot;

            case System.Drawing.Drawing2D.DashStyle.DashDotDot:
                return PdfDashStyle.DashDotDot;
        }
        // Unlisted dash styles map to Solid.
        return PdfDashStyle.Solid;
    }

    private static TransformMatrix CreateFlippedMatrix(System.Drawing.Drawing2D.Matrix A_0)
    {
        TransformMatrix matrix3 = new TransformMatrix();
        TransformMatrix @this = new TransformMatrix();
        // The Drawing2D matrix is first loaded into a separate TransformMatrix. That matrix is
        // then applied to the result between two abxa(1, -1) calls.
        @this.abxa(A_0);
        matrix3.abxa(1f, -1f);
        matrix3.abxa(@this);
        matrix3.abxa(1f, -1f);
        return matrix3;
    }

    private static TransformMatrix CreateScaledMatrix(System.Drawing.Drawing2D.Matrix A_0, float A_1)
    {
        TransformMatrix matrix3 = new TransformMatrix();
        TransformMatrix @this = new TransformMatrix();
        @this.abxa(A_0);
        // This matches CreateFlippedMatrix except that the first call uses (A_1, -A_1) instead of
        // (1, -1).
        matrix3.abxa(A_1, -A_1);
        matrix3.abxa(@this);
        matrix3.abxa(1f, -1f);
        return matrix3;
    }

    private static void DrawCrossMarker(PdfCanvas A_0, PdfPen A_1, System.Drawing.SizeF A_2)
    {
        // One vertical and one horizontal line cross at the cell's center.
        float num = A_2.Width / 2f;
        float num2 = A_2.Height / 2f;
        A_0.DrawLine(A_1, num, 0f, num, A_2.Height);
        A_0.DrawLine(A_1, 0f, num2, A_2.Width, num2);
    }

    private static void DrawAntiDiagonalMarker(PdfCanvas A_0, PdfPen A_1, System.Drawing.SizeF A_2)
    {
        A_0.DrawLine(A_1, A_2.Width, 0f, 0f, A_2.Height);
        // Besides the main diagonal, short strokes of ±1 unit run through both of its ends,
        // extending it past the cell's corners.
        A_0.DrawLine(A_1, -1f, 1f, 1f, -1f);
        A_0.DrawLine(A_1, A_2.Width - 1f, A_2.Height + 1f, A_2.Width + 1f, A_2.Height - 1f);
    }

    private static void DrawDiagonalMarker(PdfCanvas A_0, PdfPen A_1, System.Drawing.SizeF A_2)
    {
        A_0.DrawLine(A_1, 0f, 0f, A_2.Width, A_2.Height);
        // Short ±1 strokes through the top-left and bottom-right corners extend the diagonal past
        // the cell edges.
        A_0.DrawLine(A_1, -1f, -1f, 1f, 1f);
        A_0.DrawLine(A_1, A_2.Width - 1f, A_2.Height - 1f, A_2.Width + 1f, A_2.Height + 1f);
    }

    private static void DrawHorizontalLines(PdfCanvas A_0, PdfPen A_1, System.Drawing.SizeF A_2)
    {
        // Three horizontal lines are drawn: at the top, at mid-height and at the bottom.
        float num = 0f;
        float num2 = A_2.Height / 2f;
        float num3 = A_2.Height;
        A_0.DrawLine(A_1, 0f, num, A_2.Width, num);
        A_0.DrawLine(A_1, 0f, num2, A_2.Width, num2);
        A_0.DrawLine(A_1, 0f, num3, A_2.Width, num3);
    }

    private static void DrawVerticalLines(PdfCanvas A_0, PdfPen A_1, System.Drawing.SizeF A_2)
    {
        // The x positions 0, half and full are all derived from Height, not Width.
        float num = 0f;
        float num2 = A_2.Height / 2f;
        float num3 = A_2.Height;
        A_0.DrawLine(A_1, num, 0f, num, A_2.Height);
        A_0.DrawLine(A_1, num2, 0f, num2, A_2.Height);
        A_0.DrawLine(A_1, num3, 0f, num3, A_2.Height);
    }

    private static void DrawDiagonalMarkerSet(PdfCanvas A_0, PdfPen A_1, System.Drawing.SizeF A_2)
    {
        // Besides the main diagonal, two parallel lines offset by half the cell are drawn, plus
        // corner extension strokes.
        float num = A_2.Height / 2f;
        float num2 = A_2.Width / 2f;
        A_0.DrawLine(A_1, 0f, 0f, A_2.Width, A_2.Height);
        A_0.DrawLine(A_1, 0f, num, num2, A_2.Height);
        A_0.DrawLine(A_1, num2, 0f, A_2.Width, num);
        A_0.DrawLine(A_1, -1f, -1f, 1f, 1f);
        A_0.DrawLine(A_1, A_2.Width - 1f, A_2.Height - 1f, A_2.Width + 1f, A_2.Height + 1f);
    }

    private void DrawStarburst(PdfCanvas A_0, PdfPen A_1, System.Drawing.SizeF A_2)
    {
        // This shift stays on A_0 after return. A_2 is unused, and all coordinates are fixed
        // within about a 9-unit cell.
        A_0.TranslateTransform(-0.5f, -0.5f);
        A_0.DrawLine(A_1, new PointF(0f, 0f), new PointF(0.5f, 0.5f));
        A_0.DrawLine(A_1, new PointF(0f, 1f), new PointF(1f, 0f));
        A_0.DrawLine(A_1, new PointF(0f, 5f), new PointF(5f, 0f));
        A_0.DrawLine(A_1, new PointF(0f, 4f), new PointF(5f, 9f));
        A_0.DrawLine(A_1, new PointF(2.5f, 2.5f), new PointF(9f, 9f));
        A_0.DrawLine(A_1, new PointF(4f, 0f), new PointF(6.5f, 2.5f));
        // Sqrt(0.125) is about 0.354, so this line starts near (6.15, 2.85) and runs to (9, 0).
        A_0.DrawLine(A_1, new PointF((float)(6.5 - Math.Sqrt(0.125)), (float)(2.5 + Math.Sqrt(0.125))), new PointF(9f, 0f));
        A_0.DrawLine(A_1, new PointF(6.5f, 6.5f), new PointF(9f, 4f));
        A_0.DrawLine(A_1, new PointF(2.5f, 6.5f), new PointF(0.5f, 8.5f));
    }

    private static void DrawDiamondMarker(PdfCanvas A_0, PdfPen A_1, System.Drawing.SizeF A_2)
    {
        // The anti-diagonal is drawn together with two parallel lines offset by half the cell and
        // short corner extension strokes.
        float num = A_2.Height / 2f;
        float num2 = A_2.Width / 2f;
        A_0.DrawLine(A_1, A_2.Width, 0f, 0f, A_2.Height);
        A_0.DrawLine(A_1, 0f, num, num2, 0f);
        A_0.DrawLine(A_1, num2, A_2.Height, A_2.Width, num);
        A_0.DrawLine(A_1, -1f, 1f, 1f, -1f);
        A_0.DrawLine(A_1, A_2.Width - 1f, A_2.Height + 1f, A_2.Width + 1f, A_2.Height - 1f);
    }

    private static void DrawCenterDiagonal(PdfCanvas A_0, PdfPen A_1, System.Drawing.SizeF A_2)
    {
        float num = A_2.Width / 2f;
        float num2 = A_2.Height / 2f;
        // Only one segment is drawn, from the cell's center to its bottom-right corner.
        A_0.DrawLine(A_1, num, num2, A_2.Width, A_2.Height);
    }

}
