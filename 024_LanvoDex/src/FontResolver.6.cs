/*
 * Converts System.Drawing drawing settings (colors, font styles, string formats, pens, brushes,
 * line caps, joins, dash styles and matrices) into their Pdf counterparts and draws line caps and
 * hatch-pattern tiles onto a PdfCanvas. The pen and brush converters call out-parameter overloads
 * and then push a transparency setting onto the canvas from GetCanvas(), using the stored stroke,
 * fill and blend values when HasTransparencyState() reports one. DrawDecoratedPath saves the
 * canvas state, moves and rotates the canvas to a path end, draws a scaled cap outline through
 * DrawPath2 and restores the state. The static marker methods each stroke a fixed set of lines
 * inside a tile of the given size.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Graphics;

internal partial class FontResolver : IDisposable
{
    #region Methods

    /// <summary>
    /// Builds a same-length PdfRGBColor array element by element; an empty input gives an empty
    /// array, and a null input throws when Length is read.
    /// </summary>
    internal static PdfRGBColor[] ConvertColors(System.Drawing.Color[] A_0)
    {
        int num2 = A_0.Length;
        PdfRGBColor[] colorArray = new PdfRGBColor[num2];
        for (int counter = 0; counter < num2; counter++)
        {
            Color color = A_0[counter];
            colorArray[counter] = new PdfRGBColor(color);
        }
        return colorArray;
    }

    /// <summary>
    /// Maps Bold, Italic and Bold|Italic to the matching PdfFontStyle name; every other
    /// combination, Regular included, yields string.Empty.
    /// </summary>
    internal string GetFontStyleName(System.Drawing.FontStyle A_0)
    {
        A_0 &= ~FontStyle.Underline | FontStyle.Strikeout;
        switch (A_0)
        {
            case FontStyle.Bold:
                return PdfFontStyle.Bold.ToString();

            case FontStyle.Italic:
                return PdfFontStyle.Italic.ToString();

            case FontStyle.Bold | FontStyle.Italic:
                return PdfFontStyle.BoldItalic.ToString();
        }
        return string.Empty;
    }

    /// <summary>
    /// Prefers the pen's own brush and falls back to a new solid brush in the pen's color when the
    /// pen has none.
    /// </summary>
    private PdfBrush GetBrushFromPen(PdfPen A_0)
    {
        PdfBrush brush = A_0.Brush;
        if (brush == null)
        {
            brush = new PdfSolidBrush(A_0.Color);
        }
        return brush;
    }

    private PdfPen CreatePen(PdfBrush A_0, float A_1)
    {
        // The width is divided by 60, so a width of 120 gives a 2-unit pen.
        return new PdfPen(A_0, (A_1 / 60.0f));
    }

    /// <summary>
    /// A null format gives null. Otherwise the flags, alignment and line alignment are first
    /// written to the canvas as comments, and then a PdfStringFormat is built.
    /// </summary>
    private PdfStringFormat ConvertStringFormat(StringFormat A_0)
    {
        PdfStringFormat result = null;
        if (A_0 != null)
        {
            GetCanvas().WriteComment(string.Concat("|", A_0.FormatFlags, "|", (int)A_0.FormatFlags, "|"));
            GetCanvas().WriteComment(string.Concat("|", A_0.Alignment));
            GetCanvas().WriteComment(string.Concat("|", A_0.LineAlignment));
            result = new PdfStringFormat();
            result.LineLimit = false;
            result.Alignment = ConvertTextAlignment(A_0.Alignment);
            result.LineAlignment = ConvertVerticalAlignment(A_0.LineAlignment);
            float firstTabOffset;
            A_0.GetTabStops(out firstTabOffset);
            // NoClip is always set here, so the LineLimit check below always runs and keeps
            // LineLimit false.
            result.NoClip = true;
            // Only DirectionRightToLeft and, through ConvertWordWrapType, NoWrap are read from the
            // flags.
            result.RightToLeft = (A_0.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0;
            if (result.NoClip)
                result.LineLimit = false;
            result.WordWrap = ConvertWordWrapType(A_0.FormatFlags);
        }
        return result;
    }

    private PdfWordWrapType ConvertWordWrapType(StringFormatFlags A_0)
    {
        // Word wrapping is the default; only an explicit NoWrap flag turns it off.
        if ((A_0 & StringFormatFlags.NoWrap) == 0)
            return PdfWordWrapType.Word;
        return PdfWordWrapType.None;
    }

    /// <summary>
    /// Near, Center and Far map to Top, Middle and Bottom; any other value falls back to Middle.
    /// </summary>
    internal static PdfVerticalAlignment ConvertVerticalAlignment(StringAlignment A_0)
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
        return PdfVerticalAlignment.Middle;
    }

    /// <summary>
    /// Near, Center and Far map to Left, Center and Right; any other value falls back to Left.
    /// </summary>
    internal static PdfTextAlignment ConvertTextAlignment(StringAlignment A_0)
    {
        PdfTextAlignment center = PdfTextAlignment.Left;
        switch (A_0)
        {
            case StringAlignment.Near:
                return PdfTextAlignment.Left;
            case StringAlignment.Center:
                return PdfTextAlignment.Center;
            case StringAlignment.Far:
                return PdfTextAlignment.Right;
        }
        return center;
    }

    private PdfPen ConvertPen(Pen A_0)
    {
        return this.ConvertPenWithOptions(A_0, false);
    }

    /// <summary>
    /// The overload fills num, which is then used as both stroke and fill value. A result of
    /// exactly 0 replaces the converted pen with a white pen and sets no transparency.
    /// </summary>
    private PdfPen ConvertPenWithOptions(Pen A_0, bool A_1)
    {
        float num;
        PdfPen pen = this.ConvertPen(A_0, out num, A_1);
        if (num == 0f)
        {
            pen = new PdfPen(PdfBrushes.White);
        }
        else if (!HasTransparencyState())
        {
            GetCanvas().SetTransparency(num, num, PdfBlendMode.Normal);
        }
        else
        {
            GetCanvas().SetTransparency(GetStrokeAlpha(), GetFillAlpha(), GetBlendMode());
        }
        return pen;
    }

    /// <summary>
    /// Works like the pen path but has no zero-value special case, so the converted brush is always
    /// returned and transparency is always set.
    /// </summary>
    private PdfBrush ConvertBrush(Brush A_0)
    {
        PdfBrush brush;
        float num;
        PdfBlendMode normal = PdfBlendMode.Normal;
        brush = this.ConvertBrush(A_0, out num);
        if (HasTransparencyState())
        {
            GetCanvas().SetTransparency(GetStrokeAlpha(), GetFillAlpha(), GetBlendMode());
        }
        else
        {
            GetCanvas().SetTransparency(num, num, normal);
        }
        return brush;
    }

    private void ClearState()
    {
    }

    private void Dispose3()
    {
        clipChanged = true;
    }

    /// <summary>
    /// Does nothing when A_2 is null. When A_3 is true the cap is placed at the first point, facing
    /// away from the second; otherwise it is placed at the last point, facing away from the one
    /// before it. A_1 needs at least two points.
    /// </summary>
    private void DrawDecoratedPath(Pen A_0, PointF[] A_1, PointF[] A_2, bool A_3)
    {
        if (A_2 != null)
        {
            PdfGraphicsState state = GetCanvas().Save();
            PointF sourcePoint = PointF.Empty;
            PointF tfs2 = PointF.Empty;
            if (!A_3)
            {
                sourcePoint = A_1[A_1.Length - 2];
                tfs2 = A_1[A_1.Length - 1];
            }
            else
            {
                sourcePoint = A_1[1];
                tfs2 = A_1[0];
            }
            float num = (sourcePoint.X - tfs2.X);
            float num2 = (sourcePoint.Y - tfs2.Y);
            // Atan of dy/dx only covers -π/2..π/2, so π is added when dx is negative. For a tip at
            // (0,0) and a neighbour at (-3,4): atan(-4/3) ≈ -0.927 rad, dx/len = -0.6, angle ≈
            // 2.214 rad ≈ 126.9°, and the rotation is ≈ 216.9°. A vertical segment gives an
            // infinite slope, which atan turns into ±π/2.
            float num3 = (float)Math.Sqrt((double)((num * num) + (num2 * num2)));
            float num5 = num2 / num;
            float num6 = (float)Math.Atan((double)num5);
            float num7 = num / num3;
            if (num7 < 0f)
            {
                num6 += 3.1415927f;
            }
            GetCanvas().TranslateTransform(tfs2.X, tfs2.Y);
            // The extra 90° turns the cap's local Y axis to point along the computed direction,
            // after the radians are converted to degrees.
            GetCanvas().RotateTransform(((float)((num6 * 180.0) / 3.1415926535897931)) + 90f);
            PointF[] points = new PointF[A_2.Length];
            GraphicsPath path = new GraphicsPath();
            // Cap X coordinates are scaled by half the pen width and Y by the full width; with
            // width 4, the cap point (1,2) becomes (2,8).
            float num8 = A_0.Width / 2f;
            points[0].X = A_2[0].X * (A_0.Width - num8);
            points[0].Y = A_2[0].Y * A_0.Width;
            // Each cap point is joined to the previous one by a straight line, so a single-point
            // cap yields an empty path.
            for (int i = 1; i < A_2.Length; i++)
            {
                points[i].X = A_2[i].X * (A_0.Width - num8);
                points[i].Y = A_2[i].Y * A_0.Width;
                path.AddLine(points[i - 1], points[i]);
            }
            // The halved width is written back to the caller's Pen before the cap is stroked.
            A_0.Width = num8;
            this.DrawPath2(A_0, path);
            GetCanvas().Restore(state);
        }
    }

    /// <summary>
    /// Returns true when all points share one X, or else all share one Y. Otherwise it compares
    /// each segment's slope with the first segment's slope; for example, (0,0),(1,2),(2,4) gives
    /// slopes 2 and 2 and returns true.
    /// </summary>
    private bool IsAxisAlignedRun(PointF[] A_0)
    {
        int length = A_0.Length;
        float x = A_0[0].X;
        bool flag = false;
        for (int i = 1; i < length; i++)
        {
            flag = false;
            if (A_0[i].X != x)
                break;
            flag = true;
        }
        if (!flag)
        {
            float y = A_0[0].Y;
            for (int i = 1; i < length; i++)
            {
                flag = false;
                if (A_0[i].Y != y)
                    break;
                flag = true;
            }
        }
        if (flag)
        {
            return flag;
        }
        float num3 = A_0[1].X - A_0[0].X;
        float num4 = A_0[1].Y - A_0[0].Y;
        float num5 = num4 / num3;
        for (int index = 2; index < length; index++)
        {
            float num6 = A_0[index].X - A_0[index - 1].X;
            float num7 = A_0[index].Y - A_0[index - 1].Y;
            float num8 = num7 / num6;
            flag = false;
            // Because float.Epsilon is the smallest positive float, this is in effect an exact
            // equality test on the slopes.
            if (Math.Abs((float)(num5 - num8)) > float.Epsilon)
            {
                return flag;
            }
            flag = true;
        }
        return flag;
    }

    /// <summary>
    /// Only Flat, Square and Round have PDF equivalents here; anchor and triangle caps fall back to
    /// Flat.
    /// </summary>
    internal static PdfLineCap ConvertLineCap(LineCap A_0)
    {
        PdfLineCap flat = PdfLineCap.Flat;
        switch (A_0)
        {
            case LineCap.Flat:
                return PdfLineCap.Flat;
            case LineCap.Square:
                return PdfLineCap.Square;
            case LineCap.Round:
                return PdfLineCap.Round;
        }
        return flat;
    }

    /// <summary>
    /// MiterClipped is treated as a plain Miter, and unknown values also become Miter.
    /// </summary>
    internal static PdfLineJoin ConvertLineJoin(LineJoin A_0)
    {
        PdfLineJoin round = PdfLineJoin.Miter;
        switch (A_0)
        {
            case LineJoin.Miter:
            case LineJoin.MiterClipped:
                return PdfLineJoin.Miter;
            case LineJoin.Round:
                return PdfLineJoin.Round;
            case LineJoin.Bevel:
                return PdfLineJoin.Bevel;
        }
        return round;
    }

    /// <summary>
    /// Each System.Drawing dash style maps by name, and an unrecognised value falls back to Solid.
    /// </summary>
    internal static PdfDashStyle ConvertDashStyle(System.Drawing.Drawing2D.DashStyle A_0)
    {
        PdfDashStyle solid = PdfDashStyle.Solid;
        switch (A_0)
        {
            case System.Drawing.Drawing2D.DashStyle.Solid:
                return PdfDashStyle.Solid;
            case System.Drawing.Drawing2D.DashStyle.Dash:
                return PdfDashStyle.Dash;
            case System.Drawing.Drawing2D.DashStyle.Dot:
                return PdfDashStyle.Dot;
            case System.Drawing.Drawing2D.DashStyle.DashDot:
                return PdfDashStyle.DashDot;
            case System.Drawing.Drawing2D.DashStyle.DashDotDot:
                return PdfDashStyle.DashDotDot;
            case System.Drawing.Drawing2D.DashStyle.Custom:
                return PdfDashStyle.Custom;
        }
        return solid;
    }

    /// <summary>
    /// A copy of the given matrix is multiplied between two vertical flips (scale 1, -1).
    /// </summary>
    private static BrushMatrix CreateFlippedMatrix(Matrix A_0)
    {
        BrushMatrix tfm = new BrushMatrix();
        BrushMatrix tfm2 = new BrushMatrix();
        tfm2.Multiply(A_0);
        tfm.Scale(1f, -1f);
        tfm.Multiply(tfm2);
        tfm.Scale(1f, -1f);
        return tfm;
    }

    /// <summary>
    /// Same sandwich as CreateFlippedMatrix, but the first scale also applies A_1 uniformly, so A_1
    /// = 2 adds a factor of 2 on both axes.
    /// </summary>
    private static BrushMatrix CreateScaledMatrix(Matrix A_0, float A_1)
    {
        BrushMatrix tfm = new BrushMatrix();
        BrushMatrix tfm2 = new BrushMatrix();
        tfm2.Multiply(A_0);
        tfm.Scale(A_1, -A_1);
        tfm.Multiply(tfm2);
        tfm.Scale(1f, -1f);
        return tfm;
    }

    /// <summary>
    /// Draws one vertical and one horizontal line through the tile centre.
    /// </summary>
    private static void DrawCrossMarker(PdfCanvas A_0, PdfPen A_1, SizeF A_2)
    {
        float num = A_2.Width / 2f;
        float num2 = A_2.Height / 2f;
        A_0.DrawLine(A_1, num, 0f, num, A_2.Height);
        A_0.DrawLine(A_1, 0f, num2, A_2.Width, num2);
    }

    /// <summary>
    /// After the anti-diagonal across the tile, two short strokes parallel to it are drawn through
    /// the corners (0,0) and (Width,Height).
    /// </summary>
    private static void DrawForwardSlashMarker(PdfCanvas A_0, PdfPen A_1, SizeF A_2)
    {
        A_0.DrawLine(A_1, A_2.Width, 0f, 0f, A_2.Height);
        A_0.DrawLine(A_1, -1f, 1f, 1f, -1f);
        A_0.DrawLine(A_1, A_2.Width - 1f, A_2.Height + 1f, A_2.Width + 1f, A_2.Height - 1f);
    }

    /// <summary>
    /// The main diagonal runs from (0,0) to (Width,Height), with short parallel strokes through the
    /// other two corners.
    /// </summary>
    private static void DrawBackSlashMarker(PdfCanvas A_0, PdfPen A_1, SizeF A_2)
    {
        A_0.DrawLine(A_1, 0f, 0f, A_2.Width, A_2.Height);
        A_0.DrawLine(A_1, -1f, -1f, 1f, 1f);
        A_0.DrawLine(A_1, A_2.Width - 1f, A_2.Height - 1f, A_2.Width + 1f, A_2.Height + 1f);
    }

    /// <summary>
    /// Draws lines at the top, middle and bottom of the tile.
    /// </summary>
    private static void DrawHorizontalLinesMarker(PdfCanvas A_0, PdfPen A_1, SizeF A_2)
    {
        float num = 0f;
        float num2 = A_2.Height / 2f;
        float num3 = A_2.Height;
        A_0.DrawLine(A_1, 0f, num, A_2.Width, num);
        A_0.DrawLine(A_1, 0f, num2, A_2.Width, num2);
        A_0.DrawLine(A_1, 0f, num3, A_2.Width, num3);
    }

    /// <summary>
    /// The three X positions are taken from the tile height: 0, Height/2 and Height.
    /// </summary>
    private static void DrawVerticalLinesMarker(PdfCanvas A_0, PdfPen A_1, SizeF A_2)
    {
        float num = 0f;
        float num2 = A_2.Height / 2f;
        float num3 = A_2.Height;
        A_0.DrawLine(A_1, num, 0f, num, A_2.Height);
        A_0.DrawLine(A_1, num2, 0f, num2, A_2.Height);
        A_0.DrawLine(A_1, num3, 0f, num3, A_2.Height);
    }

    /// <summary>
    /// Adds two half-length lines parallel to the main diagonal, offset by half the tile, plus the
    /// same corner strokes as the back-slash marker.
    /// </summary>
    private static void DrawDiagonalArrowMarker(PdfCanvas A_0, PdfPen A_1, SizeF A_2)
    {
        float num = A_2.Height / 2f;
        float num2 = A_2.Width / 2f;
        A_0.DrawLine(A_1, 0f, 0f, A_2.Width, A_2.Height);
        A_0.DrawLine(A_1, 0f, num, num2, A_2.Height);
        A_0.DrawLine(A_1, num2, 0f, A_2.Width, num);
        A_0.DrawLine(A_1, -1f, -1f, 1f, 1f);
        A_0.DrawLine(A_1, A_2.Width - 1f, A_2.Height - 1f, A_2.Width + 1f, A_2.Height + 1f);
    }

    /// <summary>
    /// Ignores A_2 and draws on fixed coordinates from 0 to 9 after a half-unit shift; the
    /// translation is not undone, so it stays on the canvas.
    /// </summary>
    private void DrawGlyphMarker(PdfCanvas A_0, PdfPen A_1, SizeF A_2)
    {
        A_0.TranslateTransform(-0.5f, -0.5f);
        A_0.DrawLine(A_1, new PointF(0f, 0f), new PointF(0.5f, 0.5f));
        A_0.DrawLine(A_1, new PointF(0f, 1f), new PointF(1f, 0f));
        A_0.DrawLine(A_1, new PointF(0f, 5f), new PointF(5f, 0f));
        A_0.DrawLine(A_1, new PointF(0f, 4f), new PointF(5f, 9f));
        A_0.DrawLine(A_1, new PointF(2.5f, 2.5f), new PointF(9f, 9f));
        A_0.DrawLine(A_1, new PointF(4f, 0f), new PointF(6.5f, 2.5f));
        // The start point is offset from (6.5, 2.5) by √0.125 ≈ 0.354 on each axis.
        A_0.DrawLine(A_1, new PointF((float)(6.5 - Math.Sqrt(0.125)), (float)(2.5 + Math.Sqrt(0.125))), new PointF(9f, 0f));
        A_0.DrawLine(A_1, new PointF(6.5f, 6.5f), new PointF(9f, 4f));
        A_0.DrawLine(A_1, new PointF(2.5f, 6.5f), new PointF(0.5f, 8.5f));
    }

    /// <summary>
    /// The anti-diagonal plus two half-length parallels from (0,H/2) to (W/2,0) and from (W/2,H) to
    /// (W,H/2), with corner strokes at (0,0) and (W,H).
    /// </summary>
    private static void DrawDiamondMarker(PdfCanvas A_0, PdfPen A_1, SizeF A_2)
    {
        float num = A_2.Height / 2f;
        float num2 = A_2.Width / 2f;
        A_0.DrawLine(A_1, A_2.Width, 0f, 0f, A_2.Height);
        A_0.DrawLine(A_1, 0f, num, num2, 0f);
        A_0.DrawLine(A_1, num2, A_2.Height, A_2.Width, num);
        A_0.DrawLine(A_1, -1f, 1f, 1f, -1f);
        A_0.DrawLine(A_1, A_2.Width - 1f, A_2.Height + 1f, A_2.Width + 1f, A_2.Height - 1f);
    }

    #endregion
}
