/*
 * Static helpers of LabelLayout that work out scale ratios and corner points for column and bar
 * series and pass them on to drawing routines. ComputeLayoutRows reads the series group's
 * data-source kind and derives two ratios from stack totals, the offset A_8 and the element's
 * width value. It then writes the first ratio into the ref A_9, which is read back when a later
 * element's width value is zero, and calls DrawTaperedBar or BuildPetalLayer. GetVertexPoint
 * returns one corner of a four-point outline that turns in 45-degree steps with ShadowSize, and
 * BuildEdgePoints asks it for the same corner at two widths. RenderLayout routes by kind to
 * LayoutConnectorLabels or BuildLeaderPoints with a 1 or 0 flag.
 */
using System;
using System.Drawing;

internal partial struct LabelLayout
{
    /// <summary>
    /// A_9 is left unchanged for ColumnClustered and unhandled kinds, set to 1 for BarClustered and
    /// set to the computed top ratio for the stacked kinds.
    /// </summary>
    private static void ComputeLayoutRows(Canvas A_0
    , ShapeElement A_1
    , ChartView A_2
    , float A_3
    , float A_4
    , float A_5
    , float A_6
    , float A_7
    , double A_8
    , ref double A_9
    )
    {
        // Both ratios start at 1, so the clustered cases draw unscaled. de and de_b are zeroed
        // because the out calls below run only on the stacked or formula path.
        double de = 0, de_b = 0, xelde, xelde_b;

        ChartSeriesGroup seriesGroup;
        seriesGroup = A_1.Owner().GetSeriesGroup();
        xelde = 1;
        xelde_b = 1;
        DataSourceInfo kind = seriesGroup.DataSource();
        switch (kind)
        {
            case DataSourceInfo.ColumnClustered:
                DrawTaperedBar(A_0, A_1, A_2, A_3, A_4, A_5, A_6, A_7, (float)xelde, (float)xelde_b);
                return;

            case DataSourceInfo.BarClustered:
                // A clustered bar resets the carried ratio to 1 before drawing.
                A_9 = xelde;

                BuildPetalLayer(A_0, A_1, A_2, A_3, A_4, A_5, A_6, A_7, (float)xelde, (float)xelde_b);
                return;

            case DataSourceInfo.ColumnStacked:
            case DataSourceInfo.ColumnPercentStacked:
            case DataSourceInfo.BarStacked:
            case DataSourceInfo.BarPercentStacked:
                break;

            default:
                return;
        }

        bool percent = kind == DataSourceInfo.ColumnPercentStacked || kind == DataSourceInfo.BarPercentStacked;
        bool stacked = seriesGroup.IsStackedType();
        // A formula-type group that is not stacked also enters here and uses plain stack totals,
        // because percent totals are chosen only when both flags hold.
        if (stacked || seriesGroup.IsFormulaType())
        {
            if (stacked && percent)
            {
                GetPercentTotals(seriesGroup.GetOwner(), A_1.IndexInParent(), out de, out de_b);
            }
            else
            {
                GetStackTotals(seriesGroup.GetOwner(), A_1.IndexInParent(), out de, out de_b);
            }

            // A zero width value copies the incoming A_9 into both ratios, so this element reuses
            // the ratio carried in by the caller.
            if (A_1.GetWidthValue() == 0)
            {
                xelde = A_9;
                xelde_b = A_9;
            }
            else
            {
                // Positive widths scale against de and negative ones against de_b. A zero total
                // falls back to 1 instead of dividing by zero.
                if (A_1.GetWidthValue() > 0)
                {
                    if (de != 0)
                    {
                        // With de = 10, A_8 = 4 and width 3, xelde = (10 - 4) / 10 = 0.6 and
                        // xelde_b = (10 - (4 - 3)) / 10 = 0.9.
                        xelde = (de - A_8) / de;
                    }
                    else
                    {
                        xelde = 1;
                    }

                    if (de != 0)
                    {
                        xelde_b = (de - (A_8 - A_1.GetWidthValue())) / de;
                    }
                    else
                    {
                        xelde_b = 1;
                    }
                }
                else
                {
                    if (de_b != 0)
                    {
                        // With de_b = -10, A_8 = -4 and width -3, xelde = (-10 + 4) / -10 = 0.6
                        // and xelde_b = (-10 + 1) / -10 = 0.9.
                        xelde = (de_b - A_8) / de_b;
                    }
                    else
                    {
                        xelde = 1;
                    }

                    if (de_b != 0)
                    {
                        xelde_b = (de_b - (A_8 - A_1.GetWidthValue())) / de_b;
                    }
                    else
                    {
                        xelde_b = 1;
                    }
                }
            }
        }
        else if (percent)
        {
            // A percent kind on a group that is neither stacked nor formula takes its top ratio
            // from ComputeOverlapRatio, narrowed to float, and keeps the bottom ratio at 1.
            xelde = (float)ComputeOverlapRatio(A_1);
            xelde_b = 1;
        }
        else
        {
            // Only the top ratio drops to 0 here; xelde_b keeps its initial 1.
            xelde = 0;
        }

        // Every stacked-kind path ends here, so the caller always receives this element's top
        // ratio.
        A_9 = xelde;

        // Column kinds draw through DrawTaperedBar and bar kinds through BuildPetalLayer.
        if (kind == DataSourceInfo.ColumnStacked || kind == DataSourceInfo.ColumnPercentStacked)
        {
            DrawTaperedBar(A_0, A_1, A_2, A_3, A_4, A_5, A_6, A_7, (float)xelde, (float)xelde_b);
        }
        else
        {
            BuildPetalLayer(A_0, A_1, A_2, A_3, A_4, A_5, A_6, A_7, (float)xelde, (float)xelde_b);
        }
    }

    /// <summary>
    /// Returns corner A_4 of the outline, centred at X = Zoom + OffsetY / 2 and Y = A_1. A_4
    /// outside 0 to 3 throws IndexOutOfRangeException.
    /// </summary>
    internal static PointF GetVertexPoint(ChartView A_0
    , float A_1
    , float A_2
    , float A_3
    , int A_4
    )
    {
        float dw_width, dw_height;
        int tunNum;
        float ry_width, ry_height;
        PointF pointCenter;
        PointF[] c;
        int revAngle;
        pointCenter = new PointF(A_0.GetGridStyle().Zoom() + A_0.GetGridStyle().OffsetY() / 2f, A_1);

        // This folds the angle into 0 to 45. ShadowSize 130 gives 130 % 90 = 40, while 60 gives 90
        // - 60 = 30.
        revAngle = A_0.ShadowSize() % 90;

        if (revAngle >= 45)
        {
            revAngle = 90 - revAngle;
        }

        // tunNum is the 45-degree sector, for example 130 / 45 = 2. Sectors 0, 3, 4, 7 and 8 keep
        // A_2 as the width, and all others swap A_2 and A_3.
        tunNum = A_0.ShadowSize() / 45;
        switch (tunNum)
        {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                dw_width = A_2;
                dw_height = A_3;
                break;
            default:
                dw_width = A_3;
                dw_height = A_2;
                break;
        }

        // ry_width is the horizontal skew from the folded angle, and ry_height is the vertical
        // skew from GetLegendWidth taken as degrees. Both scale dw_height.
        ry_width = dw_height * (float)Math.Sin(revAngle * Math.PI / 180);
        ry_height = dw_height * (float)Math.Sin(A_0.GetLegendWidth() * Math.PI / 180);
        c = new PointF[4];
        // Each sector offsets its corners from the centre by half of dw_width + ry_width. Sectors
        // 4 to 7 start on the right and subtract. A tunNum outside 0 to 8 matches no case and
        // leaves every corner at (0, 0).
        switch (tunNum)
        {
            case 0:
            case 8:
                // With centre X 100, dw_width 40 and ry_width 10, the X values are 75, 115, 125
                // and 85.
                c[0].X = pointCenter.X - (dw_width + ry_width) / 2;
                c[1].X = c[0].X + dw_width;
                c[2].X = c[1].X + ry_width;
                c[3].X = c[0].X + ry_width;
                c[0].Y = pointCenter.Y + ry_height / 2;
                c[1].Y = c[0].Y;
                c[2].Y = c[1].Y - ry_height;
                c[3].Y = c[2].Y;
                break;
            case 1:
                c[0].X = pointCenter.X - (dw_width + ry_width) / 2;
                c[1].X = c[0].X + ry_width;
                c[2].X = c[1].X + dw_width;
                c[3].X = c[0].X + dw_width;
                c[0].Y = pointCenter.Y - ry_height / 2;
                c[1].Y = c[0].Y + ry_height;
                c[2].Y = c[1].Y;
                c[3].Y = c[0].Y;

                break;
            case 2:
                c[1].X = pointCenter.X - (dw_width + ry_width) / 2;
                c[0].X = c[1].X + ry_width;
                c[2].X = c[1].X + dw_width;
                c[3].X = c[0].X + dw_width;
                c[0].Y = pointCenter.Y - ry_height / 2;
                c[1].Y = c[0].Y + ry_height;
                c[2].Y = c[1].Y;
                c[3].Y = c[0].Y;

                break;
            case 3:
                c[1].X = pointCenter.X - (dw_width + ry_width) / 2;
                c[0].X = c[1].X + dw_width;
                c[2].X = c[1].X + ry_width;
                c[3].X = c[2].X + dw_width;
                c[0].Y = pointCenter.Y - ry_height / 2;
                c[1].Y = c[0].Y;
                c[2].Y = c[1].Y + ry_height;
                c[3].Y = c[2].Y;
                break;
            case 4:
                c[0].X = pointCenter.X + (dw_width + ry_width) / 2;
                c[1].X = c[0].X - dw_width;
                c[2].X = c[1].X - ry_width;
                c[3].X = c[2].X + dw_width;
                c[0].Y = pointCenter.Y - ry_height / 2;
                c[1].Y = c[0].Y;
                c[2].Y = c[1].Y + ry_height;
                c[3].Y = c[2].Y;
                break;
            case 5:
                c[0].X = pointCenter.X + (dw_width + ry_width) / 2;
                c[1].X = c[0].X - ry_width;
                c[2].X = c[1].X - dw_width;
                c[3].X = c[0].X - dw_width;
                c[0].Y = pointCenter.Y + ry_height / 2;
                c[1].Y = c[0].Y - ry_height;
                c[2].Y = c[1].Y;
                c[3].Y = c[0].Y;

                break;
            case 6:
                c[1].X = pointCenter.X + (dw_width + ry_width) / 2;
                c[0].X = c[1].X - ry_width;
                c[2].X = c[1].X - dw_width;
                c[3].X = c[0].X - dw_width;
                c[0].Y = pointCenter.Y + ry_height / 2;
                c[1].Y = c[0].Y - ry_height;
                c[2].Y = c[1].Y;
                c[3].Y = c[0].Y;
                break;
            case 7:
                c[1].X = pointCenter.X + (dw_width + ry_width) / 2;
                c[0].X = c[1].X - dw_width;
                c[2].X = c[1].X - ry_width;
                c[3].X = c[2].X - dw_width;
                c[0].Y = pointCenter.Y + ry_height / 2;
                c[1].Y = c[0].Y;
                c[2].Y = c[1].Y - ry_height;
                c[3].Y = c[2].Y;
                break;
        }
        return c[A_4];
    }

    /// <summary>
    /// Returns two copies of one outline corner whose widths differ by 2 * A_5. Column A_6 out of
    /// A_7, together with the side of A_4, chooses the corner.
    /// </summary>
    internal static PointF[] BuildEdgePoints(Canvas A_0
    , ChartView A_1
    , float A_2
    , float A_3
    , float A_4
    , float A_5
    , int A_6
    , int A_7
    )
    {
        // alignY is A_5 scaled by ZoomHeight as a percentage.
        float alignY = A_5 * A_1.ZoomHeight() / 100f;
        PointF[] c = new PointF[2];
        float pageRight = A_1.GetGridStyle().CenterX();
        ChartLayout layout = A_1.GetDataLabels();

        float w = A_1.GetGridStyle().OffsetY() / A_7;
        float middleCol = A_7 / 2f;

        if (layout.FitToPage())
        {
            // FitToPage mirrors the column index, so A_7 = 5 and A_6 = 2 give 4. The same flag
            // also forces the right-half branch below.
            A_6 = A_7 + 1 - A_6;
        }

        float aera_X;
        float angle;
        if (A_6 > middleCol || layout.FitToPage())
        {
            // With A_6 = 4, A_7 = 5, w = 10, alignY = 2 and A_5 = 1, the width is ((4 - 2.5) * 10
            // - 1 - 1) * 2 = 26. The second point then uses 28.
            aera_X = (((A_6 - middleCol) * w) - alignY / 2 - A_5) * 2;

            if (A_4 <= pageRight)
            {
                // angle is twice the distance of A_4 from CenterX. The left side uses corner 3
                // here and corner 0 in the left-half branch; the right side uses corner 2 and
                // corner 1.
                angle = 2 * (pageRight - A_4);

                c[0] = GetVertexPoint(A_1, A_2 + A_3, angle, aera_X, 3);
                aera_X = aera_X + A_5 * 2;
                c[1] = GetVertexPoint(A_1, A_2 + A_3, angle, aera_X, 3);
            }
            else
            {
                angle = 2 * (A_4 - pageRight);

                c[0] = GetVertexPoint(A_1, A_2 + A_3, angle, aera_X, 2);
                aera_X = aera_X + A_5 * 2;
                c[1] = GetVertexPoint(A_1, A_2 + A_3, angle, aera_X, 2);
            }
        }
        else
        {
            // Left-half columns add half of alignY and A_5 instead, then shrink the width by 2 *
            // A_5 for the second point.
            aera_X = (((middleCol - A_6) * w) + alignY / 2 + A_5) * 2;

            if (A_4 <= pageRight)
            {
                angle = 2 * (pageRight - A_4);

                c[0] = GetVertexPoint(A_1, A_2 + A_3, angle, aera_X, 0);
                aera_X = aera_X - A_5 * 2;
                c[1] = GetVertexPoint(A_1, A_2 + A_3, angle, aera_X, 0);
            }
            else
            {
                angle = 2 * (A_4 - pageRight);

                c[0] = GetVertexPoint(A_1, A_2 + A_3, angle, aera_X, 1);
                aera_X = aera_X - A_5 * 2;
                c[1] = GetVertexPoint(A_1, A_2 + A_3, angle, aera_X, 1);
            }
        }

        return c;
    }

    private static void RenderLayout(Canvas A_0
    , ShapeElement A_1
    , ChartView A_2
    , float A_3
    , float A_4
    , float A_5
    , float A_6
    , float A_7
    , int A_8
    , int A_9
    )
    {
        ChartSeriesGroup seriesGroup;
        seriesGroup = A_1.Owner().GetSeriesGroup();
        // The final argument is 1 for clustered kinds and 0 for stacked ones.
        // ColumnPercentStacked, BarPercentStacked and any other kind draw nothing here.
        switch (seriesGroup.DataSource())
        {
            case DataSourceInfo.ColumnClustered:
            LayoutConnectorLabels(A_0, A_1, A_2, A_3, A_4, A_5, A_6, A_7, A_8, A_9, 1f);
            break;

            case DataSourceInfo.ColumnStacked:
            LayoutConnectorLabels(A_0, A_1, A_2, A_3, A_4, A_5, A_6, A_7, A_8, A_9, 0f);
            break;

            case DataSourceInfo.ColumnPercentStacked:
            break;

            case DataSourceInfo.BarClustered:
            BuildLeaderPoints(A_0, A_1, A_2, A_3, A_4, A_5, A_6, A_7, A_8, A_9, 1f);
            break;

            case DataSourceInfo.BarStacked:
            BuildLeaderPoints(A_0, A_1, A_2, A_3, A_4, A_5, A_6, A_7, A_8, A_9, 0f);
            break;
        }
    }
}
