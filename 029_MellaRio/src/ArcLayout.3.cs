using System;
using System.Collections;
using System.Drawing;

internal partial struct ArcLayout
{
    /// <summary>
    /// Builds pixel rows for the given series and, if there is one, the series just before it in
    /// the stacking order for this axis and kind. The rows are handed to DrawTreeLinks, which fills
    /// the returned list.
    /// </summary>
    private static ArrayList BuildRows(Canvas context, PlotContext plot, Cell3 series, Rectangle bounds, float baseY, AxisKind axisKind)
    {
        ArrayList result = new ArrayList();
        TokenKind kind = TokenKind.Default;
        ItemList items = plot.rfm();
        _ = items.Count;
        Cell3 firstSeries = plot.rfm().adge(axisKind, kind);
        // When the plot has no series for this axis and kind, an empty list comes back and nothing
        // is drawn.
        if (firstSeries == null)
        {
            return result;
        }

        AxisScale categoryAxis;
        AxisScale valueAxis;
        ArrayList categories;
        // The axis kind chooses the axis pair (rfh/rfo or rfi/rfp) and the category source (adgd
        // or adgf) together, so the scales and categories always belong to the same axis.
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = plot.rfh();
            valueAxis = plot.rfo();
            categories = Defaults.awsc((IList)plot.rfm().adgd(), plot.__n9f14025af0065b30e47e23eb());
        }
        else
        {
            categoryAxis = plot.rfi();
            valueAxis = plot.rfp();
            categories = Defaults.awsc((IList)plot.rfm().adgf(), plot.__n9f14025af0065b30e47e23eb());
        }

        float baseline;
        // The baseline is where value zero sits: max/(max-min) of the height. For example, max
        // 100, min -50 and height 300 give 200, measured down from bounds.Y, or up from
        // bounds.Bottom when the flag is set.
        if (valueAxis.__n2c624232cdd221771294dfbb())
        {
            baseline = bounds.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
        }
        else
        {
            baseline = bounds.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
        }

        valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        bool seriesFlag = firstSeries.__n9400f1b21cb527d7fa3d3eab();
        ByteStream stream = firstSeries.aqbi();
        int categoryCount = categories.Count;
        ValueScale scale = categoryAxis.__n86e50149658661312a9e0b35();
        int minimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int maximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();

        int slotCount;
        // When either flag is set, one extra slot is added. Otherwise the count is raised to at
        // least 1 so that slotWidth below never divides by zero.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || plot.__n624b60c58c9d8bfb6ff1886c())
        {
            slotCount = Interpolator.alhv(scale, maximum, minimum, plot.__n9f14025af0065b30e47e23eb()) + 1;
        }
        else
        {
            slotCount = Interpolator.alhv(scale, maximum, minimum, plot.__n9f14025af0065b30e47e23eb());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // For example, width 600 and 4 slots give slots 150 pixels wide.
        double slotWidth = (double)bounds.Width / (double)slotCount;
        ArrayList rows = new ArrayList();
        IList seriesList = items.adge(axisKind, new TokenKind[] { kind });
        ArrayList stack = new ArrayList();
        // The previous series goes into the stack first, so its row is built first and can serve
        // as the lower edge for the target series.
        int seriesIndex = items.adge(series, axisKind, new TokenKind[] { kind });
        Cell3 previousSeries = null;
        if (seriesIndex > 0)
        {
            previousSeries = items.adge(seriesIndex - 1, axisKind, new TokenKind[] { kind });
        }

        if (previousSeries != null)
        {
            stack.Add(previousSeries);
        }

        stack.Add(series);

        // Each pass builds one row, so rows[row] always matches stack[row] when both reach
        // DrawTreeLinks.
        for (int row = 0; row < stack.Count; row++)
        {
            Cell3 current = (Cell3)stack[row];
            int currentIndex = items.adge(current, axisKind, new TokenKind[] { kind });
            int currentPosition = current.aqbt();
            ArrayList points = new ArrayList();

            for (int column = 0; column < categoryCount; column++)
            {
                DataPoint3 dataPoint = items.adgg(currentPosition).aqbf().iss(column);
                // Categories are parsed as integers from their text, so an entry that is not
                // numeric throws a FormatException here.
                int category = int.Parse(categories[column].ToString());
                category = Interpolator.alht(scale, category, plot.__n9f14025af0065b30e47e23eb());
                int slot = Interpolator.alhv(scale, category, minimum, plot.__n9f14025af0065b30e47e23eb());
                // With slotWidth 150 and slot 2 the offset is 300. The half-slot shift below makes
                // it 375, the middle of the slot.
                float offset = (float)(slotWidth * slot);
                Interpolator.alhv(scale, Interpolator.alht(categoryAxis.__n86e50149658661312a9e0b35(), categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), category, plot.__n9f14025af0065b30e47e23eb()), category, plot.__n9f14025af0065b30e47e23eb());
                if (categoryAxis.__n5feceb66ffc86f38d952786c() || plot.__n624b60c58c9d8bfb6ff1886c())
                {
                    offset += (float)(slotWidth / 2.0);
                }

                float x;
                // The offset is measured from the left edge, or from the right edge when the
                // category axis flag is set.
                if (!categoryAxis.__n2c624232cdd221771294dfbb())
                {
                    x = bounds.X + offset;
                }
                else
                {
                    x = bounds.X + bounds.Width - offset;
                }

                // A missing or flagged point takes the point with the same x from the nearest
                // earlier row, so the row follows the series below it. If none matches, or on the
                // first row, it falls back to baseY.
                if (dataPoint == null || dataPoint.__n5feceb66ffc86f38d952786c())
                {
                    PointF lowerPoint = new PointF(x, baseY);
                    int lowerRow = row;
                    while (lowerRow > 0)
                    {
                        object lowerMatch = FindByX((ArrayList)rows[lowerRow - 1], x);
                        if (lowerMatch != null)
                        {
                            lowerPoint = (PointF)lowerMatch;
                            break;
                        }

                        lowerRow--;
                    }

                    if (row == 0)
                    {
                        lowerPoint = new PointF(x, baseY);
                    }

                    InsertByX(lowerPoint, points);
                    continue;
                }

                // Values are stacked by adding those of every series before this one in seriesList
                // at the same column, skipping nulls. For example, 5 over 3 and 2 gives a total of
                // 10.
                double value = dataPoint.__n8527a891e224136950ff32ca();
                double total = value;
                for (int i = 0; i < currentIndex; i++)
                {
                    DataPoint3 below = ((Cell3)seriesList[i]).aqbf().iss(column);
                    if (below != null)
                    {
                        total += below.__n8527a891e224136950ff32ca();
                    }
                }

                // The distance from the baseline scales |total| by the value range. A total of 10
                // over range 150 and height 300 gives 20 pixels. Positive totals go up and others
                // go down, and the flag swaps these directions.
                float y = (float)Math.Abs(total) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    y = !(total <= 0.0) ? baseline + y : baseline - y;
                }
                else
                {
                    y = !(total <= 0.0) ? baseline - y : baseline + y;
                }

                PointF point = new PointF(x, y);
                InsertByX(point, points);

                // Error bars are only worked out for the target series, never for the previous
                // row.
                if (!current.Equals(series))
                {
                    continue;
                }

                BarSegment errorBars = series.aqaz();
                double plus = 0.0;
                double minus = 0.0;
                float plusHeight = 0f;
                float minusHeight = 0f;
                if (errorBars == null)
                {
                    continue;
                }

                // Custom reads per-column lists and uses 0 when a list is shorter than the column.
                // Fixed uses one amount for both sides. Percentage takes a percent of the point's
                // own value, not of the stacked total, so 10% of 5 is 0.5. Any other kind leaves
                // both at 0.
                switch (errorBars.__ne7f6c011776e8db7cd330b54())
                {
                    case SeriesKind.Custom:
                        plus = errorBars.__n4b227777d4dd1fc61c6f884f().Count > column
                            ? errorBars.auno(errorBars.__n4b227777d4dd1fc61c6f884f()[column])
                            : 0.0;
                        minus = errorBars.__nef2d127de37b942baad06145().Count > column
                            ? errorBars.auno(errorBars.__nef2d127de37b942baad06145()[column])
                            : 0.0;
                        break;
                    case SeriesKind.Fixed:
                        plus = errorBars.__nd4735e3a265e16eee03f5971();
                        minus = plus;
                        break;
                    case SeriesKind.Percentage:
                        plus = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100.0;
                        minus = plus;
                        break;
                }

                // Error amounts are turned into pixels with the same scale as y before being
                // passed with the point to errorBars.auno.
                plusHeight = (float)plus / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
                minusHeight = (float)minus / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
                errorBars.auno(point, plusHeight, minusHeight);
            }

            // A row is added even when no categories produced points, keeping rows aligned with
            // stack.
            rows.Add(points);
        }

        DrawTreeLinks(context, (IList)stack, (IList)rows, baseY, seriesFlag, stream, result, categoryAxis, bounds);
        return result;
    }

    /// <summary>
    /// Linear scan that returns the first point whose X exactly equals x, or null. The exact float
    /// match holds because the same column produces x through the same arithmetic in every row.
    /// </summary>
    private static object FindByX(ArrayList row, float x)
    {
        foreach (PointF candidate in row)
        {
            if (candidate.X == x)
            {
                return candidate;
            }
        }

        return null;
    }
}
