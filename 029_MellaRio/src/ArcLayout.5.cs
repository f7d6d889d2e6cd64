/*
 * Computes and draws one series of a percent-stacked area chart, with error bars on its points.
 * BuildSeriesPoints converts each category value into a running share of that category's absolute
 * total and maps it to pixels. It fills one point list for the series and one for its lower
 * neighbour in stack order, keeping each list sorted by x with InsertByX, then hands both lists to
 * DrawTreeLinks together with a shared label list. DrawSeries fills the region between a point
 * list and the baseline, using GetBounds to size the brush, and records where data labels go.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ArcLayout
{
    /// <summary>
    /// 计算百分比堆积系列的数据点和误差线，并绘制系列
    /// </summary>
    private static ArrayList BuildSeriesPoints(Canvas context, PlotContext chart, Cell3 serie, Rectangle rect, float baseLine, AxisKind axisKind)
    {
        // Returned empty, with nothing drawn, when the chart has no series of this kind on the
        // requested axis.
        ArrayList labels = new ArrayList();
        TokenKind kind = TokenKind.SEL_ERROR_BAR;
        ItemList seriesList = chart.rfm();
        int seriesCount = seriesList.Count;
        Cell3 firstSerie = chart.rfm().adge(axisKind, kind);
        if (firstSerie == null)
        {
            return labels;
        }

        AxisScale categoryAxis;
        AxisScale valueAxis;
        ArrayList categories;
        // The secondary axis kind reads a different pair of axes and category source. Every other
        // kind uses the primary pair.
        if (axisKind != AxisKind.Secondary)
        {
            categoryAxis = chart.rfi();
            valueAxis = chart.rfp();
            categories = Defaults.awsc(chart.rfm().adgf(), chart.__n9f14025af0065b30e47e23eb());
        }
        else
        {
            categoryAxis = chart.rfh();
            valueAxis = chart.rfo();
            categories = Defaults.awsc(chart.rfm().adgd(), chart.__n9f14025af0065b30e47e23eb());
        }

        float zeroY;
        // The flag decides whether the zero line is measured up from the bottom edge or down from
        // the top edge. The fraction is the axis value read into maximum for the category axis,
        // divided by the span between that value and the one read into minimum.
        if (valueAxis.__n2c624232cdd221771294dfbb())
        {
            zeroY = rect.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * rect.Height;
        }
        else
        {
            zeroY = rect.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * rect.Height;
        }
        valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        valueAxis.__nb17ef6d19c7a5b1ee83b907c();

        bool dropLines = firstSerie.__n9400f1b21cb527d7fa3d3eab();
        ByteStream dropLineStyle = firstSerie.aqbi();
        int categoryCount = categories.Count;
        ValueScale scale = categoryAxis.__n86e50149658661312a9e0b35();
        int minimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int maximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        // Centering points between ticks needs one extra slot. Otherwise the count is raised to at
        // least 1 so that slotWidth never divides by zero.
        bool betweenTicks = categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c();
        int slotCount;
        if (betweenTicks)
        {
            slotCount = Interpolator.alhv(scale, maximum, minimum, chart.__n9f14025af0065b30e47e23eb()) + 1;
        }
        else
        {
            slotCount = Interpolator.alhv(scale, maximum, minimum, chart.__n9f14025af0065b30e47e23eb());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // Example: 5 slots across 500 px gives 100 px. A point at position 2 then sits at offset
        // 200, or 250 when centred between ticks.
        double slotWidth = (double)rect.Width / (double)slotCount;
        ArrayList stackedPoints = new ArrayList();
        IList stackSeries = seriesList.adge(axisKind, new TokenKind[] { kind });
        ArrayList drawnSeries = new ArrayList();
        // The lower neighbour in stack order is computed as well. It is drawnSeries[0], so the
        // target series (index 1) can fall back on its points when a value is empty.
        int serieIndex = seriesList.adge(serie, axisKind, new TokenKind[] { kind });
        Cell3 previousSerie = null;
        if (serieIndex > 0)
        {
            previousSerie = seriesList.adge(serieIndex - 1, axisKind, new TokenKind[] { kind });
        }
        if (previousSerie != null)
        {
            drawnSeries.Add(previousSerie);
        }
        drawnSeries.Add(serie);

        for (int i = 0; i < drawnSeries.Count; i++)
        {
            Cell3 current = (Cell3)drawnSeries[i];
            int stackIndex = seriesList.adge(current, axisKind, new TokenKind[] { kind });
            int dataIndex = current.aqbt();
            ArrayList points = new ArrayList();
            for (int j = 0; j < categoryCount; j++)
            {
                DataPoint3 dataPoint = seriesList.adgg(dataIndex).aqbf().iss(j);
                // Categories must render as integers, because int.Parse throws a FormatException
                // on any other text.
                int category = int.Parse(categories[j].ToString());
                category = Interpolator.alht(scale, category, chart.__n9f14025af0065b30e47e23eb());
                int position = Interpolator.alhv(scale, category, minimum, chart.__n9f14025af0065b30e47e23eb());
                float offset = (float)(slotWidth * position);
                Interpolator.alhv(scale, Interpolator.alht(categoryAxis.__n86e50149658661312a9e0b35(), categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), category, chart.__n9f14025af0065b30e47e23eb()), category, chart.__n9f14025af0065b30e47e23eb());
                if (betweenTicks)
                {
                    offset += (float)(slotWidth / 2d);
                }

                float x;
                // When the category-axis flag is set, x is measured leftward from the right edge,
                // which mirrors the layout.
                if (!categoryAxis.__n2c624232cdd221771294dfbb())
                {
                    x = rect.X + offset;
                }
                else
                {
                    x = rect.X + rect.Width - offset;
                }

                // An empty or missing point is placed on the nearest lower series' point in the
                // same category, or on the baseline. This keeps the point count per series equal
                // to the category count, so every series in stackedPoints has a point at this x.
                if (dataPoint == null || dataPoint.__n5feceb66ffc86f38d952786c())
                {
                    PointF basePoint = new PointF(x, baseLine);
                    for (int lower = i; lower > 0; lower--)
                    {
                        object below = FindByX((ArrayList)stackedPoints[lower - 1], x);
                        if (below != null)
                        {
                            basePoint = (PointF)below;
                            break;
                        }
                    }
                    InsertByX(basePoint, points);
                    continue;
                }

                double value = dataPoint.__n8527a891e224136950ff32ca();
                double stackedValue = value;
                double total = 0d;
                // Stacking adds the signed values of every series before this one in stack order.
                // Null points add nothing.
                for (int k = 0; k < stackIndex; k++)
                {
                    DataPoint3 belowPoint = ((Cell3)stackSeries[k]).aqbf().iss(j);
                    if (belowPoint != null)
                    {
                        stackedValue += belowPoint.__n8527a891e224136950ff32ca();
                    }
                }
                // The divisor sums absolute values across the whole stack, so the share stays
                // between 0 and 100 however the signs are mixed.
                for (int k = 0; k < stackSeries.Count; k++)
                {
                    DataPoint3 item = ((Cell3)stackSeries[k]).aqbf().iss(j);
                    if (item != null)
                    {
                        total += Math.Abs(item.__n8527a891e224136950ff32ca());
                    }
                }

                float y = 0f;
                // Example: values 20, 30, 50 with this series second gives stackedValue 50 and
                // total 100, so 50 %. With an axis span of 100 and a height of 200, that is 100 px
                // from zeroY. A total of zero leaves the point on zeroY.
                if (total != 0d)
                {
                    y = (float)Math.Abs(stackedValue) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * rect.Height;
                }
                // A stacked value of zero or less is placed on the opposite side of zeroY from a
                // positive one. The axis flag swaps which side is which.
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    y = stackedValue <= 0d ? zeroY - y : zeroY + y;
                }
                else
                {
                    y = stackedValue <= 0d ? zeroY + y : zeroY - y;
                }

                PointF point = new PointF(x, y);
                InsertByX(point, points);
                // Only the requested series gets error bars. The neighbour is laid out only so
                // that it can be drawn and used as a fallback.
                if (!current.Equals(serie))
                {
                    continue;
                }

                BarSegment errorBar = serie.aqaz();
                if (errorBar == null)
                {
                    continue;
                }
                double minusValue = 0d;
                double plusValue = 0d;
                // Custom reads per-category minus and plus entries and uses 0 past the end of
                // either list. FixedValue uses the same amount in both directions. Percentage
                // takes that amount as a percent of the point's absolute raw value.
                switch (errorBar.__ne7f6c011776e8db7cd330b54())
                {
                    case SeriesKind.Custom:
                        minusValue = errorBar.__n4b227777d4dd1fc61c6f884f().Count > j ? errorBar.auno(errorBar.__n4b227777d4dd1fc61c6f884f()[j]) : 0d;
                        plusValue = errorBar.__nef2d127de37b942baad06145().Count > j ? errorBar.auno(errorBar.__nef2d127de37b942baad06145()[j]) : 0d;
                        break;
                    case SeriesKind.FixedValue:
                        minusValue = errorBar.__nd4735e3a265e16eee03f5971();
                        plusValue = minusValue;
                        break;
                    case SeriesKind.Percentage:
                        minusValue = errorBar.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
                        plusValue = minusValue;
                        break;
                }
                // Error amounts are raw values, so they are rescaled to percent of the category
                // total. Example: a fixed 10 against a total of 200 gives 5. With a span of 100
                // and a height of 200, that becomes 10 px each way.
                plusValue = total != 0d ? plusValue * 100d / total : 0d;
                minusValue = total != 0d ? minusValue * 100d / total : 0d;
                float minusHeight = (float)minusValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * rect.Height;
                float plusHeight = (float)plusValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * rect.Height;
                errorBar.auno(point, minusHeight, plusHeight);
            }
            stackedPoints.Add(points);
        }

        DrawTreeLinks(context, drawnSeries, stackedPoints, baseLine, dropLines, dropLineStyle, labels, categoryAxis, rect);
        return labels;
    }

    /// <summary>
    /// 添加点到列表按照升序
    /// </summary>
    private static void InsertByX(PointF point, IList list)
    {
        int index;
        // Null entries are skipped. The point goes before the first entry whose x is greater, so a
        // point with an equal x lands after the existing ones. Example: inserting x=3 into [1, 3,
        // 5] gives [1, 3, 3, 5].
        for (index = 0; index < list.Count; index++)
        {
            if (list[index] == null)
            {
                continue;
            }
            PointF pointF = (PointF)list[index];
            if (point.X < pointF.X)
            {
                break;
            }
        }
        list.Insert(index, point);
    }

    /// <summary>
    /// 根据点数组得到一个外接矩形
    /// </summary>
    internal static RectangleF GetBounds(PointF[] points)
    {
        float minX;
        float maxX;
        float minY;
        float maxY;
        // An empty array yields a zero-size rectangle at the origin instead of throwing.
        if (points.Length <= 0)
        {
            minX = (maxX = (minY = (maxY = 0f)));
        }
        else
        {
            minX = (maxX = points[0].X);
            minY = (maxY = points[0].Y);
            // Starts from the first point and widens the four extremes with each later point.
            // Width and height are therefore never negative.
            for (int i = 1; i < points.Length; i++)
            {
                PointF pointF = points[i];
                if (pointF.X < minX)
                {
                    minX = pointF.X;
                }
                if (pointF.X > maxX)
                {
                    maxX = pointF.X;
                }
                if (pointF.Y < minY)
                {
                    minY = pointF.Y;
                }
                if (pointF.Y > maxY)
                {
                    maxY = pointF.Y;
                }
            }
        }
        return new RectangleF(minX, minY, maxX - minX, maxY - minY);
    }

    /// <summary>
    /// 绘制一组点与基线之间的填充区域，并收集数据标签的位置
    /// </summary>
    private static void DrawSeries(Canvas context, Cell3 serie, IList points, ArrayList emptyIndexes, float baseLine, bool showDropLines, ByteStream dropLineStyle, ArrayList labels, AxisScale categoryAxis, Rectangle rect, int serieIndex)
    {
        // A single point cannot enclose an area, so nothing is drawn and no labels are added.
        if (points.Count < 2)
        {
            return;
        }
        // The clip starts one pixel lower and is two pixels wider than the plot rectangle. The
        // graphics state is saved first and restored at the end, so the clip does not leak to
        // later drawing.
        Rectangle clip = new Rectangle(rect.X, rect.Y + 1, rect.Width + 2, rect.Height);
        GraphicsState graphicsState = context.Save();
        context.__ne7f6c011776e8db7cd330b54();
        context.__n4e07408562bedb8b60ce05c1(clip);

        // When this flag is set, the series gets a single label at the middle of its points
        // instead of one label per point.
        if (serie.aqci())
        {
            PointF labelPoint = PointF.Empty;
            // Example: 5 points use index 2. 4 points average indexes 1 and 2. The label y is
            // halfway between the point and the baseline.
            if (points.Count % 2 != 0)
            {
                PointF middle = (PointF)points[points.Count / 2];
                labelPoint = new PointF(middle.X, (middle.Y + baseLine) / 2f);
            }
            else
            {
                PointF middle = (PointF)points[points.Count / 2];
                PointF middle2 = (PointF)points[points.Count / 2 - 1];
                labelPoint.X = (middle.X + middle2.X) / 2f;
                labelPoint.Y = ((middle.Y + baseLine) / 2f + (middle2.Y + baseLine) / 2f) / 2f;
            }
            if (serie.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(0) != null)
            {
                // Each label entry holds the series' aqbt() value, the point index, the label
                // position and the category axis, in that order.
                labels.Add(new object[] { serie.aqbt(), 0, labelPoint, categoryAxis });
            }
        }
        else
        {
            for (int i = 0; i < points.Count; i++)
            {
                PointF point = (PointF)points[i];
                // Empty points, and points the series has no label entry for, get no label.
                if (Contains(i, emptyIndexes) || serie.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(i) == null)
                {
                    continue;
                }
                labels.Add(new object[] { serie.aqbt(), i, new PointF(point.X, (point.Y + baseLine) / 2f), categoryAxis });
            }
        }

        ArrayList segment = new ArrayList();
        // Points are split into runs at each empty index, and each run of at least two points
        // becomes its own filled area. The empty point itself is left out, and reaching the last
        // point closes the final run.
        for (int i = 0; i < points.Count; i++)
        {
            PointF point = (PointF)points[i];
            bool isEmpty = Contains(i, emptyIndexes);
            if (!isEmpty && i != points.Count - 1)
            {
                segment.Add(point);
                continue;
            }
            if (!isEmpty)
            {
                segment.Add(point);
            }

            if (segment.Count > 1)
            {
                PointF[] polygon = new PointF[2 * segment.Count];
                // The run goes forward and its baseline projections go backward, which closes the
                // shape. Example: 3 points give p0, p1, p2, then (p2.x, base), (p1.x, base),
                // (p0.x, base).
                for (int k = 0; k < segment.Count; k++)
                {
                    PointF current = (PointF)segment[k];
                    polygon[k] = current;
                    polygon[polygon.Length - 1 - k] = new PointF(current.X, baseLine);
                }
                RectangleF bounds = GetBounds(polygon);
                // The brush is sized to the polygon's bounds. It is disposed in the finally block
                // even if filling or outlining throws.
                Brush brush = BrushFactory.CreateBrush(serie.aqbc(), bounds);
                try
                {
                    context.FillPolygon(brush, polygon);
                    using (Pen pen = LineStyles.CreateStylePen(serie.aqbb()))
                    {
                        context.DrawPolygon(pen, polygon);
                    }
                }
                finally
                {
                    if (brush != null)
                    {
                        brush.Dispose();
                    }
                }
                PointF first = polygon[0];
                // A vertical edge is drawn from the run's first point down to the baseline, using
                // the series line style.
                LineStyles.DrawSegment(context, first.X, first.Y, first.X, baseLine, serie.aqbb());
            }
            segment = new ArrayList();
        }

        if (showDropLines)
        {
            // Drop lines skip the first and last points as well as empty ones, so they appear only
            // at interior data points.
            for (int i = 1; i < points.Count - 1; i++)
            {
                PointF point = (PointF)points[i];
                if (!Contains(i, emptyIndexes))
                {
                    LineStyles.DrawSegment(context, point.X, point.Y, point.X, baseLine, dropLineStyle);
                }
            }
        }

        serie.__n3d914f9348c9cc0ff8a79716();
        context.Restore(graphicsState);
    }
}
