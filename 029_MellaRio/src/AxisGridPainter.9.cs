/*
 * Draws the labels around a radial axis, one per category, spaced evenly on a circle just outside
 * the plot. It returns early when the bounds check passes, when the scale check fails, or when the
 * orientation is acfe. For each label it formats the text and picks a colour. It then measures the
 * text and shifts the box so it sits outside the ring before drawing it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;

internal partial struct AxisGridPainter
{
	internal static void DrawRadialLabels2(Canvas context, SegmentCollection segments, AxisScale3 scale, Rectangle bounds)
	{
        if (GeometryHelper2.acfq(bounds))
        {
            return;
        }
        if (!scale.__n19581e27de7ced00ff1ce50b())
        {
            return;
        }
        bool isRadial = scale.__n6f4b6612125fb3a0daecd279() != Orientation.acfe;
        if (!isRadial)
        {
            return;
        }
        PageRenderer2 c = scale.Renderer();
        LabelStyle s3 = scale.__ne7f6c011776e8db7cd330b54();
        segments.mzn(0);
        ArrayList da;
        // A nonzero aoxr reads the label list from mzm, otherwise from mzk; each branch then makes
        // its own second call on the sheets.
        if (scale.aoxr() != 0)
        {
            da = c.Sheets().mzm();
            c.Sheets().mzn();
        }
        else
        {
            da = c.Sheets().mzk();
            c.Sheets().mzo();
        }
        float radius = scale.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
        int p = LayoutSolver.MaxChildCount(segments.mzs());
        // Angular step between labels; for example p = 4 gives π/2, or 90 degrees.
        double angel = 2.0 * Math.PI / p;
        double centerX = bounds.X + (bounds.Width / 2.0);
        double centerY = bounds.Y + (bounds.Height / 2.0);
        // Starts one step past the top because the loop subtracts before use, so the first label
        // lands at π/2 (top) and later ones go clockwise.
        double startDegree = Math.PI / 2 + angel;
        // Width / 2 is integer division, so an odd width drops half a pixel.
        double halfLenth = bounds.Width / 2;
        int j = 0;
        while (j < p)
        {
            startDegree -= angel;
            string text = "";
            Color cl = s3.__n6b86b273ff34fce19d6b804e();
            SizeF maxSize = new SizeF(scale.aowp, scale.aowq);
            if (s3.__n4e07408562bedb8b60ce05c1() && da.Count > 0)
            {
                // Indexes beyond the list fall back to an empty name and a false flag.
                string name = j < da.Count ? ((LabelItem)da[j]).__nd4735e3a265e16eee03f5971() : "";
                bool flag = j < da.Count ? ((LabelItem)da[j]).__n6b86b273ff34fce19d6b804e() : false;
                text = CellTextRenderer.FormatValue(c.PrintOptions(), scale.aowv[j], name, flag);
                cl = CellTextRenderer.ChooseTextColor(scale.aowv[j], name, cl);
            }
            else
            {
                text = FormatCellValue(scale, scale.aowv[j]);
                cl = CellTextRenderer.ChooseTextColor(scale.aowv[j], s3.__nd4735e3a265e16eee03f5971(), cl);
            }
            Font font = s3.__n19581e27de7ced00ff1ce50b();
            int width = s3.__nef2d127de37b942baad06145();
            Size size = TextMeasurer2.aedy(scale.Renderer().__nd59eced1ded07f84c145592f(), text, width, font, maxSize, Alignment4.S, Alignment4.S);
            double x = (halfLenth + radius) * Math.Cos(startDegree);
            double y = (halfLenth + radius) * Math.Sin(startDegree);
            // In degrees, dBeta runs from 90 down toward -270 as labels go clockwise.
            double dBeta = startDegree / Math.PI * 180.0;
            // Slides the box sideways so its edge faces the circle: at -90 (bottom) the shift is
            // (-90 + 45) * w / 90 = -w/2, centring it; at -180 (left) the full width is
            // subtracted.
            if (dBeta >= -135.0 && dBeta <= -45.0)
            {
                x = (float)(x + (dBeta + 45.0) * size.Width / 90.0);
            }
            else if (dBeta <= -225.0 && dBeta >= -270.0)
            {
                x = (float)(x - (dBeta + 315.0) * size.Width / 90.0);
            }
            else if (dBeta <= 90.0 && dBeta >= 45.0)
            {
                x = (float)(x - (dBeta - 45.0) * size.Width / 90.0);
            }
            else if (dBeta <= -135.0 && dBeta >= -225.0)
            {
                x -= size.Width;
            }
            // Works in math coordinates where up is positive: at 0 degrees y gains h/2, which
            // centres the box after the flip; top labels gain full height so they sit above the
            // point.
            if (dBeta >= -225.0 && dBeta <= -135.0)
            {
                y = (float)(y - (dBeta + 135.0) * size.Height / 90.0);
            }
            else if (dBeta >= -45.0 && dBeta <= 45.0)
            {
                y = (float)(y + (dBeta + 45.0) * size.Height / 90.0);
            }
            else if ((dBeta <= -225.0 && dBeta >= -270.0) || (dBeta <= 90.0 && dBeta >= 45.0))
            {
                y += size.Height;
            }
            x = centerX + x;
            // Screen y grows downward, so the offset is subtracted from the centre.
            y = centerY - y;
            Rectangle rect = new Rectangle((int)x, (int)y, size.Width, size.Height);
            DrawRotatedText(context, rect, text, width, font, cl, Alignment4.S, Alignment4.S);
            j++;
        }
    }
}
