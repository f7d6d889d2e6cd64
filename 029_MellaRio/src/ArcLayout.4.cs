/*
 * Computes screen points for one series of a percent-stacked chart. It picks the primary or
 * secondary axis pair, hands time-category axes to another overload, and otherwise places each
 * point at an x slot and at a y given by its running stacked value as a share of the absolute
 * total across all stacked series. It works through a short chain made of the stacked series just
 * below this one, if there is one, and then this series, collecting one row of points per chain
 * entry. A missing value falls back to a point from an earlier row at the same x, or to the
 * baseline. Rows and chain then go to DrawTreeLinks, which fills the list that is returned.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ArcLayout
{
    internal static ArrayList BuildSeriesPoints(Canvas context, PlotContext plot, Cell3 series, Rectangle bounds, float baseline, int pointCount)
    {
        ArrayList result = new ArrayList();
        // Fewer than two points gives an empty result, with no drawing pass.
        if (pointCount < 2)
        {
            return result;
        }

        AxisKind axisKind = series.aqbq();
        TokenKind stackKind = TokenKind.PercentStacked;
        AxisScale categoryAxis;
        AxisScale valueAxis;
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = plot.rfh();
            valueAxis = plot.rfo();
        }
        else
        {
            categoryAxis = plot.rfi();
            valueAxis = plot.rfp();
        }

        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Orientation.Time)
        {
            return BuildSeriesPoints(context, plot, series, bounds, baseline, axisKind);
        }

        float origin;
        if (valueAxis.__n2c624232cdd221771294dfbb())
        {
            // Ratio of the first axis value to the span between the two axis values. With values
            // 100 and 0 the ratio is 1, so origin lands on the top edge here and on the bottom
            // edge in the other branch. With 100 and -100 it lands at mid-height.
            origin = bounds.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
        }
        else
        {
            origin = bounds.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
        }

        ItemList items = plot.rfm();
        bool seriesFlag = series.__n9400f1b21cb527d7fa3d3eab();
        ByteStream seriesStyle = series.aqbi();

        int categoryCount = pointCount;
        if (categoryAxis.ageh)
        {
            categoryCount = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        }

        int slotCount;
        // Centred layout gives one slot per category; otherwise points sit on slot edges, so 5
        // categories make 4 gaps. One category would make 0 gaps, so it is raised to 1 to keep the
        // division below valid.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || plot.__n624b60c58c9d8bfb6ff1886c())
        {
            slotCount = categoryCount;
        }
        else
        {
            slotCount = categoryCount - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotWidth = (double)bounds.Width / (double)slotCount;
        ArrayList rows = new ArrayList();
        // chain lists the lower stacked neighbour first, so rows built below line up with chain
        // and rows[level - 1] is always the row beneath the current one.
        IList stackedSeries = items.adge(axisKind, new TokenKind[] { stackKind });
        ArrayList chain = new ArrayList();
        int seriesIndex = items.adge(series, axisKind, new TokenKind[] { stackKind });
        Cell3 previous = null;
        if (seriesIndex > 0)
        {
            previous = items.adge(seriesIndex - 1, axisKind, new TokenKind[] { stackKind });
        }
        if (previous != null)
        {
            chain.Add(previous);
        }
        chain.Add(series);

        for (int chainIndex = 0; chainIndex < chain.Count; chainIndex++)
        {
            Cell3 current = (Cell3)chain[chainIndex];
            int currentIndex = items.adge(current, axisKind, new TokenKind[] { stackKind });
            ArrayList points = new ArrayList();
            ChannelSet values = items.adgg(current.aqbt()).aqbf();

            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                DataPoint3 point = values.iss(pointIndex);
                // With width 400 and 4 slots, point 2 starts at 201, or 251 when centred. The
                // mirrored branch measures that distance back from the right edge.
                double left = (float)slotWidth * pointIndex + 1f;
                if (categoryAxis.__n5feceb66ffc86f38d952786c() || plot.__n624b60c58c9d8bfb6ff1886c())
                {
                    left += (float)(slotWidth / 2d);
                }
                if (categoryAxis.__n2c624232cdd221771294dfbb())
                {
                    left = bounds.X + bounds.Width - left;
                }
                else
                {
                    left = bounds.X + left;
                }

                // Missing or flagged points take the first point found at the same x in an earlier
                // row, searching downward. If none is found they sit on the baseline, so the
                // outline stays continuous.
                if (point == null || point.__n5feceb66ffc86f38d952786c())
                {
                    PointF fallback = new PointF((float)left, baseline);
                    int level = chainIndex;
                    while (level > 0)
                    {
                        object below = FindByX((ArrayList)rows[level - 1], (float)left);
                        if (below != null)
                        {
                            fallback = (PointF)below;
                            break;
                        }
                        level--;
                    }
                    InsertByX(fallback, points);
                    continue;
                }

                double value = point.__n8527a891e224136950ff32ca();
                // stacked adds the values of every series below this one in the stack to this
                // point's value; total sums absolute values across all stacked series at this
                // index.
                double stacked = value;
                double total = 0d;
                for (int lowerIndex = 0; lowerIndex < currentIndex; lowerIndex++)
                {
                    DataPoint3 lower = ((Cell3)stackedSeries[lowerIndex]).aqbf().iss(pointIndex);
                    if (lower != null)
                    {
                        stacked += lower.__n8527a891e224136950ff32ca();
                    }
                }
                for (int otherIndex = 0; otherIndex < stackedSeries.Count; otherIndex++)
                {
                    DataPoint3 other = ((Cell3)stackedSeries[otherIndex]).aqbf().iss(pointIndex);
                    if (other != null)
                    {
                        total += Math.Abs(other.__n8527a891e224136950ff32ca());
                    }
                }

                float offset = 0f;
                if (total != 0d)
                {
                    // Converts the stacked share to a percentage, then to pixels. Values 30 and 70
                    // give 100% for the upper series; with an axis span of 100 and height 200 the
                    // offset is 200. A zero total leaves the point on the origin.
                    offset = (float)Math.Abs(stacked) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
                }

                float top;
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    // The sign of the stacked value picks the side of the origin, and the mirrored
                    // axis flips that side.
                    top = !(stacked <= 0d) ? origin + offset : origin - offset;
                }
                else
                {
                    top = !(stacked <= 0d) ? origin - offset : origin + offset;
                }

                PointF location = new PointF((float)left, (float)top);
                InsertByX(location, points);

                // Error bars apply only to the requested series, not to its lower neighbour in the
                // chain.
                if (!current.Equals((object)series))
                {
                    continue;
                }

                BarSegment errorBar = series.aqaz();
                if (errorBar == null)
                {
                    continue;
                }

                double plus = 0d;
                double minus = 0d;
                switch (errorBar.__ne7f6c011776e8db7cd330b54())
                {
                    case SeriesKind.Custom:
                        // Custom lists shorter than the point index give 0 for that side.
                        plus = errorBar.__n4b227777d4dd1fc61c6f884f().Count > pointIndex ? errorBar.auno(errorBar.__n4b227777d4dd1fc61c6f884f()[pointIndex]) : 0d;
                        minus = errorBar.__nef2d127de37b942baad06145().Count > pointIndex ? errorBar.auno(errorBar.__nef2d127de37b942baad06145()[pointIndex]) : 0d;
                        break;
                    case SeriesKind.Fixed:
                        plus = errorBar.__nd4735e3a265e16eee03f5971();
                        minus = plus;
                        break;
                    case SeriesKind.Percentage:
                        plus = errorBar.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
                        minus = plus;
                        break;
                }

                // Error amounts are rescaled by the same total as the point itself; with a zero
                // total they are dropped.
                if (total != 0d)
                {
                    minus = minus * 100d / total;
                    plus = plus * 100d / total;
                }
                else
                {
                    minus = 0d;
                    plus = 0d;
                }
                float plusHeight = (float)plus / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
                float minusHeight = (float)minus / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
                errorBar.auno(location, plusHeight, minusHeight);
            }

            // Rows are stored in chain order, which the fallback lookup above relies on.
            rows.Add(points);
        }

        DrawTreeLinks(context, chain, rows, baseline, seriesFlag, seriesStyle, result, categoryAxis, bounds);
        return result;
    }
}
