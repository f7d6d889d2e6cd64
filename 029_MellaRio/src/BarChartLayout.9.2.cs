/*
 * Draws one bar as a prism-like solid on a Canvas. DrawTube first computes eight corner points:
 * four at the bar's start value A_6 and four at the end value A_6 + A_7. It then fills and
 * outlines the faces that are visible for the sign of A_7. Each face's colour comes from the data
 * point's ColorSwatch at a different scale.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BarChartLayout
{
    /// <summary>
    /// A_9 scales the cross-section at the start value and A_8 at the end value. A_4 is the full
    /// depth, so both scales shrink the depth and the A_5-based width.
    /// </summary>
    private static void DrawTube(Canvas A_0, DataPoint3 A_1, ChartData A_2, float A_3, float A_4, float A_5, float A_6, float A_7, float A_8, float A_9)
    {
        // Indices 0–3 are base corners and 4–7 are the same corners raised by the scaled depth.
        // Index k+4 always sits above index k.
        PointF[] pointF_0 = new PointF[8];
        float num3 = A_2.GetHeader().gab();
        float num4 = A_6;
        // The first pass (i=0, num5=3) fills slots 0, 3, 4 and 7. The second pass (i=1, num5=1)
        // fills slots 1, 2, 5 and 6.
        int num5 = 3;
        float num8 = A_5 * A_9;
        float num9 = A_4 * A_9;
        // Shifts the start so the scaled depth stays centred. For example, A_3=100, A_4=20 and
        // A_9=0.5 give num10=95 and a depth of 10.
        float num10 = A_3 - A_4 * (1f - A_9) / 2f;
        for (int i = 0; i < 2; i++)
        {
            // Values at or below A_2's gab() use ayir corner codes 0 and 3 with distance
            // 2·(gab−value). Values above it use codes 1 and 2 with 2·(value−gab).
            if (num4 <= num3)
            {
                float num11 = 2f * (num3 - num4);
                pointF_0[i] = ChartPainter2.ayir(A_2, num10, num11, num8, 0);
                pointF_0[i + 4].X = pointF_0[i].X;
                pointF_0[i + 4].Y = pointF_0[i].Y - num9;
                pointF_0[i + num5] = ChartPainter2.ayir(A_2, num10, num11, num8, 3);
                pointF_0[i + num5 + 4].X = pointF_0[i + num5].X;
                pointF_0[i + num5 + 4].Y = pointF_0[i + num5].Y - num9;
            }
            else
            {
                float num12 = 2f * (num4 - num3);
                pointF_0[i] = ChartPainter2.ayir(A_2, num10, num12, num8, 1);
                pointF_0[i + 4].X = pointF_0[i].X;
                pointF_0[i + 4].Y = pointF_0[i].Y - num9;
                pointF_0[i + num5] = ChartPainter2.ayir(A_2, num10, num12, num8, 2);
                pointF_0[i + num5 + 4].X = pointF_0[i + num5].X;
                pointF_0[i + num5 + 4].Y = pointF_0[i + num5].Y - num9;
            }
            // The second pass moves to the end value and switches to the A_8 scale.
            num5 = 1;
            num4 += A_7;
            num10 = A_3 - A_4 * (1f - A_8) / 2f;
            num8 = A_5 * A_8;
            num9 = A_4 * A_8;
        }
        ColorSwatch swatch = A_1.vuj();
        using (Pen pen = LineStyleRenderer.CreatePen(A_1.vuk()))
        {
            // A zero-length bar skips the side and top faces and draws only the end face below.
            if (A_7 != 0f)
            {
                GraphicsPath path = new GraphicsPath();
                path.AddPolygon(new PointF[]
                {
                    pointF_0[0],
                    pointF_0[1],
                    pointF_0[5],
                    pointF_0[4]
                });
                using (Brush brush = BrushFactory2.CreateBrush(swatch, ImageUtil.GetBounds(path)))
                {
                    A_0.FillPath(brush, path);
                }
                GraphicsPath path2 = new GraphicsPath();
                path2.AddPolygon(new PointF[]
                {
                    pointF_0[4],
                    pointF_0[5],
                    pointF_0[6],
                    pointF_0[7]
                });
                // The top face (4,5,6,7) gets a 2/3-scaled brush, and the front face gets the
                // unscaled brush.
                using (Brush brush2 = BrushFactory2.CreateBrushScaled(swatch, ImageUtil.GetBounds(path2), 0.666666627f))
                {
                    A_0.FillPath(brush2, path2);
                }
                A_0.DrawPath(pen, path);
                A_0.DrawPath(pen, path2);
            }
            // Growing bars show the end face at the end value (1,2,6,5). Shrinking or zero bars
            // show the start-value face (0,3,7,4), with a 0 scale when A_7 is negative and 0.5
            // when it is zero.
            if (A_7 > 0f)
            {
                GraphicsPath path3 = new GraphicsPath();
                path3.AddPolygon(new PointF[]
                {
                    pointF_0[1],
                    pointF_0[2],
                    pointF_0[6],
                    pointF_0[5]
                });
                using (Brush brush3 = BrushFactory2.CreateBrushScaled(swatch, ImageUtil.GetBounds(path3), 0.5f))
                {
                    A_0.FillPath(brush3, path3);
                }
                A_0.DrawPath(pen, path3);
            }
            else if (A_7 < 0f)
            {
                GraphicsPath path4 = new GraphicsPath();
                path4.AddPolygon(new PointF[]
                {
                    pointF_0[0],
                    pointF_0[3],
                    pointF_0[7],
                    pointF_0[4]
                });
                using (Brush brush4 = BrushFactory2.CreateBrushScaled(swatch, ImageUtil.GetBounds(path4), 0f))
                {
                    A_0.FillPath(brush4, path4);
                }
                A_0.DrawPath(pen, path4);
            }
            else
            {
                GraphicsPath path5 = new GraphicsPath();
                path5.AddPolygon(new PointF[]
                {
                    pointF_0[0],
                    pointF_0[3],
                    pointF_0[7],
                    pointF_0[4]
                });
                using (Brush brush5 = BrushFactory2.CreateBrushScaled(swatch, ImageUtil.GetBounds(path5), 0.5f))
                {
                    A_0.FillPath(brush5, path5);
                }
                A_0.DrawPath(pen, path5);
            }
        }
    }
}
