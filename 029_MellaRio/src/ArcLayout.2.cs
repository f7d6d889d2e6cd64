/*
 * Turns one area series into screen points. Each data point's stacked value is mapped into the
 * plot bounds, and points sit in evenly spaced category slots. The rows of points are handed to
 * DrawTreeLinks, which fills the returned list. The series just below it in the area stack is laid
 * out first, so its row can fill gaps in the current series. Error bars are placed for the
 * requested series only, and a Scienctific category orientation goes to BuildRows instead.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ArcLayout
{
    internal static ArrayList BuildPlotPoints(Canvas context, PlotContext plot, Cell3 series, Rectangle bounds, float baseLine, int pointCount)
    {
        ArrayList result = new ArrayList();
        // With fewer than two points there is nothing to connect, so an empty list comes back
        // without touching the scales.
        if (pointCount < 2)
        {
            return result;
        }

        AxisKind axisKind = series.aqbq();
        TokenKind tokenKind = TokenKind.Area;
        AxisScale categoryScale;
        AxisScale valueScale;
        // Primary-axis series use one pair of category and value scales; any other axis kind uses
        // the second pair.
        if (axisKind == AxisKind.Primary)
        {
            categoryScale = plot.rfh();
            valueScale = plot.rfo();
        }
        else
        {
            categoryScale = plot.rfi();
            valueScale = plot.rfp();
        }

        if (categoryScale.__n4e07408562bedb8b60ce05c1() == Orientation.Scienctific)
        {
            return BuildRows(context, plot, series, bounds, baseLine, axisKind);
        }

        // Origin is the pixel row for value zero. It lies A/(A−B) of the height from the top,
        // where A is __nb17… and B is __nf5ca…; when __n2c62… is set it is measured from the
        // bottom. Example: A=100, B=0, Y=10, Height=200 gives 10+1·200 = 210, the bottom edge.
        float origin = 0f;
        if (valueScale.__n2c624232cdd221771294dfbb())
        {
            origin = bounds.Bottom - (float)valueScale.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueScale.__nb17ef6d19c7a5b1ee83b907c() - valueScale.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
        }
        else
        {
            origin = bounds.Y + (float)valueScale.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueScale.__nb17ef6d19c7a5b1ee83b907c() - valueScale.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
        }

        ItemList items = plot.rfm();
        _ = items.Count;
        valueScale.__nf5ca38f748a1d6eaf726b8a4();
        valueScale.__nb17ef6d19c7a5b1ee83b907c();
        bool linked = series.__n9400f1b21cb527d7fa3d3eab();
        ByteStream stream = series.aqbi();
        int slotCount = 0;
        int categoryCount = pointCount;
        // When ageh is set, the slot count follows the category scale's own value (truncated)
        // rather than the number of points.
        if (categoryScale.ageh)
        {
            categoryCount = (int)categoryScale.__nb17ef6d19c7a5b1ee83b907c();
        }
        // If either flag is set, each category gets a whole slot and points are centred in it.
        // Otherwise points sit on slot boundaries, so n categories need n−1 gaps, kept at least 1
        // to avoid dividing by zero for one category.
        if (categoryScale.__n5feceb66ffc86f38d952786c() || plot.__n624b60c58c9d8bfb6ff1886c())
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

        // Example: 5 points on a 400-pixel width with no flag gives 4 slots of 100, so x runs 1,
        // 101 … 401. With a flag it gives 5 slots of 80, and each x gains 40.
        double slotWidth = (double)bounds.Width / (double)slotCount;
        ArrayList rows = new ArrayList();
        // Stacked holds the area series on this axis in stack order; seriesIndex is this series'
        // position in it.
        IList stacked = items.adge(axisKind, new TokenKind[] { tokenKind });
        ArrayList seriesList = new ArrayList();
        int seriesIndex = items.adge(series, axisKind, new TokenKind[] { tokenKind });
        Cell3 previous = null;
        if (seriesIndex > 0)
        {
            previous = items.adge(seriesIndex - 1, axisKind, new TokenKind[] { tokenKind });
        }
        if (previous != null)
        {
            seriesList.Add(previous);
        }
        // Order matters: the lower series is row 0, so its points are ready when gaps in this
        // series look back at it.
        seriesList.Add(series);

        for (int seriesNumber = 0; seriesNumber < seriesList.Count; seriesNumber++)
        {
            Cell3 current = (Cell3)seriesList[seriesNumber];
            int stackIndex = items.adge(current, axisKind, new TokenKind[] { tokenKind });
            int currentIndex = current.aqbt();
            ArrayList points = new ArrayList();
            ChannelSet values = items.adgg(currentIndex).aqbf();

            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                DataPoint3 point = values.iss(pointIndex);
                double x = (float)slotWidth * pointIndex + 1f;
                if (categoryScale.__n5feceb66ffc86f38d952786c() || plot.__n624b60c58c9d8bfb6ff1886c())
                {
                    x += (float)(slotWidth / 2d);
                }
                // With __n2c62… set on the category scale, x is measured leftward from the right
                // edge.
                if (!categoryScale.__n2c624232cdd221771294dfbb())
                {
                    x = bounds.X + x;
                }
                else
                {
                    x = bounds.X + bounds.Width - x;
                }

                // A missing point takes the earlier row's point at the same x, searching further
                // back if none is found. Otherwise, and always for the first row, it drops to the
                // baseline, which keeps the outline closed.
                if (point == null || point.__n5feceb66ffc86f38d952786c())
                {
                    PointF anchor = new PointF((float)x, baseLine);
                    int row = seriesNumber;
                    while (row > 0)
                    {
                        object lower = FindByX((ArrayList)rows[row - 1], (float)x);
                        if (lower == null)
                        {
                            row--;
                            continue;
                        }
                        anchor = (PointF)lower;
                        break;
                    }
                    if (seriesNumber == 0)
                    {
                        anchor = new PointF((float)x, baseLine);
                    }
                    InsertByX(anchor, points);
                    continue;
                }

                double value = point.__n8527a891e224136950ff32ca();
                double total = value;
                // The drawn height is this value plus the values of every series below it in the
                // stack at the same index; absent points add nothing.
                for (int below = 0; below < stackIndex; below++)
                {
                    DataPoint3 belowPoint = ((Cell3)stacked[below]).aqbf().iss(pointIndex);
                    if (belowPoint != null)
                    {
                        double belowValue = belowPoint.__n8527a891e224136950ff32ca();
                        total += belowValue;
                    }
                }

                // Example: total 30, scale span 100, height 200 gives 60 pixels. From origin 210,
                // a positive total normally moves up to 150; negative totals go the other way, and
                // the set flag swaps both directions.
                float y = (float)Math.Abs(total) / (float)(valueScale.__nb17ef6d19c7a5b1ee83b907c() - valueScale.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
                if (valueScale.__n2c624232cdd221771294dfbb())
                {
                    if (!(total <= 0d))
                    {
                        y = origin + y;
                    }
                    else
                    {
                        y = origin - y;
                    }
                }
                else
                {
                    if (!(total <= 0d))
                    {
                        y = origin - y;
                    }
                    else
                    {
                        y = origin + y;
                    }
                }

                PointF location = new PointF((float)x, (float)y);
                InsertByX(location, points);
                // Only the requested series places error bars; the lower series serves just as a
                // fill reference.
                if (!current.Equals(series))
                {
                    continue;
                }

                BarSegment errorBar = series.aqaz();
                double plus = 0d;
                double minus = 0d;
                float plusHeight = 0f;
                float minusHeight = 0f;
                if (errorBar != null)
                {
                    switch (errorBar.__ne7f6c011776e8db7cd330b54())
                    {
                        // Factor reads per-point amounts from the two lists, using 0 once a list
                        // is shorter than the point index.
                        case SeriesKind.Factor:
                            double plusValue = errorBar.__n4b227777d4dd1fc61c6f884f().Count > pointIndex
                                ? errorBar.auno(errorBar.__n4b227777d4dd1fc61c6f884f()[pointIndex])
                                : 0d;
                            plus = plusValue;
                            double minusValue = errorBar.__nef2d127de37b942baad06145().Count > pointIndex
                                ? errorBar.auno(errorBar.__nef2d127de37b942baad06145()[pointIndex])
                                : 0d;
                            minus = minusValue;
                            break;
                        case SeriesKind.Value:
                            plus = errorBar.__nd4735e3a265e16eee03f5971();
                            minus = plus;
                            break;
                        // Steps treats the setting as a percentage of the point's own unstacked
                        // value: 10 on a value of −50 gives 5 each way.
                        case SeriesKind.Steps:
                            plus = errorBar.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }
                    // Error amounts use the same pixels-per-unit ratio as the point heights.
                    plusHeight = (float)plus / (float)(valueScale.__nb17ef6d19c7a5b1ee83b907c() - valueScale.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
                    minusHeight = (float)minus / (float)(valueScale.__nb17ef6d19c7a5b1ee83b907c() - valueScale.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
                    errorBar.auno(location, plusHeight, minusHeight);
                }
            }

            // Rows stay indexed by seriesNumber, which the gap lookback relies on.
            rows.Add(points);
        }

        DrawTreeLinks(context, seriesList, rows, baseLine, linked, stream, result, categoryScale, bounds);
        return result;
    }
}
