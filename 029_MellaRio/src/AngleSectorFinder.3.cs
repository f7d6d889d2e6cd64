/*
 * Computes a pie chart's slice geometry and label placement from a series' point values, inside
 * the given rectangle. A first pass turns each value's share of the absolute total into a GDI+ pie
 * path, pushed outward by that point's explode percentage, and hands the path to the point's
 * objects. A second pass recomputes each slice's middle angle to anchor and draw its label, and
 * may draw a connector. Returns early when all values sum to zero.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct AngleSectorFinder
{
    private static void LayoutPieSlices(Canvas A_0, PageRenderer2 A_1, Rectangle A_2, DataSeries2 A_3)
    {
        A_1.Sheets();
        int num3 = A_3.aehv();
        double num4 = 0.0;
        PointCollection spr = A_3.aehh();
        for (int i = 0; i < spr.Count; i++)
        {
            num4 += Math.Abs(spr[i].__n8527a891e224136950ff32ca());
        }
        // Absolute values are summed, so negative points still get a slice, and an all-zero series
        // would divide by zero below.
        if (num4 == 0.0)
        {
            return;
        }
        double num33 = A_2.X + A_2.Width / 2.0;
        double num34 = A_2.Y + A_2.Height / 2.0;
        GraphicsPath path = new GraphicsPath();
        ArrayList quarterRing = new ArrayList();
        double num29 = A_3.__n624b60c58c9d8bfb6ff1886c() - 90f;
        double num30 = 0.0;
        // Two angle trackers move in opposite directions: num29 is the clockwise GDI+ start angle,
        // num24 is its negation in counterclockwise math angles, used with a y-flip.
        double num24 = 90f - A_3.__n624b60c58c9d8bfb6ff1886c();
        // Radius is shrunk so an exploded slice still fits: half the shorter side over (1 + value/100).
        // With a shorter side of 200 and a value of 25, the radius is 100 / 1.25 = 80.
        double num2 = Math.Min(A_2.Width, A_2.Height) / 2.0 / (1f + A_3.__nd59eced1ded07f84c145592f() / 100f);
        for (int num25 = 0; num25 < spr.Count; num25++)
        {
            spr.fxb(num25).aouy();
            num30 = AngleFraction(spr[num25].__n8527a891e224136950ff32ca(), num4);
            // Slice middle in radians: the start minus half the sweep, counterclockwise from the
            // positive x axis.
            double num39 = (num24 - (num30 / 2.0)) * 3.1415926535897931 / 180.0 % 6.2831853071795862;
            DataPoint serie3 = spr.fxb(num25);
            double num38 = serie3.__n785f3ec7eb32f30b90cd0fcf() / 100f;
            double num40 = num2 * num38;
            double num41 = num40 * Math.Cos(num39);
            double num42 = num40 * Math.Sin(num39);
            num41 = num33 + num41;
            // Screen y grows downward, so the sine term is subtracted.
            num42 = num34 - num42;
            Rectangle destRect = new Rectangle((int)(num41 - num2), (int)(num42 - num2), (int)(2.0 * num2), (int)(2.0 * num2));
            // Only the drawn path gets this tiny sweep; the offset above already used the true
            // zero.
            if (num30 == 0.0)
            {
                num30 = 0.001;
            }
            GraphicsPath path2 = new GraphicsPath();
            path2.AddPie(destRect, (float)num29, (float)num30);
            path.AddPath(path2, false);
            quarterRing.Add(path2);
            serie3.aouw().__n5feceb66ffc86f38d952786c(path2);
            serie3.aoux().aeiu(path2);
            num29 += num30;
            num24 -= num30;
        }
        double dot = 90f - A_3.__n624b60c58c9d8bfb6ff1886c();
        // The union bounds are read before the combined path is disposed; the individual slice
        // paths stay alive in the list and the points.
        RectangleF rect = ImageUtil.GetBounds(path);
        path.Dispose();
        for (int j = 0; j < spr.Count; j++)
        {
            DataPoint serie = spr.fxb(j);
            LabelElement serieStyle = serie.aouy();
            double content = Math.Abs(serie.__n8527a891e224136950ff32ca()) / num4;
            num30 = AngleFraction(spr[j].__n8527a891e224136950ff32ca(), num4);
            double num35 = (dot - (num30 / 2.0)) % 360.0;
            double end = num35 * 3.1415926535897931 / 180.0;
            serieStyle.asci = end;
            double num10 = serie.__n785f3ec7eb32f30b90cd0fcf() / 100f;
            // The label anchor sits at (1 + explode) times the radius: with radius 80 and explode
            // 25, that is 100 from the center.
            double barWidthAuto = (1.0 + num10) * num2 * Math.Cos(end);
            double num13 = (1.0 + num10) * num2 * Math.Sin(end);
            barWidthAuto = num33 + barWidthAuto;
            num13 = num34 - num13;
            RectangleF color = serieStyle.ascd;
            A_1.ClampToPage(ref color);
            DrawWrappedCellText(A_0, A_1, num3, j, content, color, 0.0);
            serieStyle.ascf = new PointF((float)barWidthAuto, (float)num13);
            float scale = (float)(num2 * ArcScale);
            if (A_3.__nc2356069e9d1e79ca9243781() && serieStyle.__n7902699be42c8a8e46fbbb45() == LabelPosition4.BestFit)
            {
                DrawConnectorOutline(A_0, rect, quarterRing, A_3.aehm(), color, serieStyle.ascf, scale);
            }
            // Advance to the next slice's start in the same counterclockwise convention as the
            // first pass.
            dot -= num30;
        }
    }
}
