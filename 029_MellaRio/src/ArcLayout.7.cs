internal partial struct ArcLayout
{
    /// <summary>
    /// Builds one row of border points per category at baseY, then one row per series raised by the
    /// series' running absolute total, collects label anchors along the way, and passes all rows to
    /// DrawStackedSeries and the anchors to ComputeBorderPoint.alho.
    /// </summary>
    private static void RenderStackedBands(Canvas context, PlotContext plot, float baseY, double value, bool percent)
    {
        ItemList items = plot.rfm();
        _ = items.Count;
        AxisScale valueAxis = plot.rfo();
        AxisScale categoryAxis = plot.rfh();
        // Both ratios are read as percentages, so a gap of 80 becomes 0.8 and an overlap of 25
        // becomes 0.25.
        float gapRatio = plot.__n535fa30d7e25dd8a49f15367() / 100f;
        float overlapRatio = plot.__nc2356069e9d1e79ca9243781() / 100f;
        float baseline;
        // The two branches mirror each other around the plot area. With the value axis bounds 0
        // and 100, auml 200 and aumi 300, the first branch gives 300 - 200 = 100 and the second
        // gives 100 + 200 = 300.
        if (valueAxis.__n2c624232cdd221771294dfbb())
        {
            baseline = (float)plot.rfs().aumi() - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plot.rfs().auml();
        }
        else
        {
            baseline = (float)(plot.rfs().aumi() - plot.rfs().auml()) + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plot.rfs().auml();
        }
        System.Collections.ArrayList labels = new System.Collections.ArrayList();
        ValueScale scale = categoryAxis.__n86e50149658661312a9e0b35();
        int minimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int maximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        // When this is true, each category sits in the middle of its step, and one extra division
        // is added to leave room for that half step.
        bool betweenTicks = categoryAxis.__n5feceb66ffc86f38d952786c() || plot.__n624b60c58c9d8bfb6ff1886c();
        int divisions;
        if (betweenTicks)
        {
            divisions = Interpolator.alhv(scale, maximum, minimum, plot.__n9f14025af0065b30e47e23eb()) + 1;
        }
        else
        {
            // A zero result is raised to 1 so that the division on the step line below never
            // divides by zero.
            divisions = Interpolator.alhv(scale, maximum, minimum, plot.__n9f14025af0065b30e47e23eb());
            if (divisions == 0)
            {
                divisions = 1;
            }
        }
        // For example, an aumj of 400 over 4 divisions gives a step of 100. A gap of 0.8 and an
        // overlap of 0.25 then give a width of 100 * 0.8 / 1.25 = 64.
        float step = plot.rfs().aumj() / divisions;
        float width = step * gapRatio / (1f + overlapRatio);
        System.Collections.ArrayList categories = Defaults.awsc((System.Collections.IList)plot.rfm().adgd(), plot.__n9f14025af0065b30e47e23eb());
        int count = categories.Count;
        System.Collections.ArrayList columns = new System.Collections.ArrayList();
        System.Collections.ArrayList baseColumn = new System.Collections.ArrayList();
        for (int i = 0; i < count; i++)
        {
            // Each category entry is parsed through ToString, so an entry that does not format as
            // an integer makes int.Parse throw.
            int index = int.Parse(categories[i].ToString());
            index = Interpolator.alht(scale, index, plot.__n9f14025af0065b30e47e23eb());
            int position = Interpolator.alhv(scale, index, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), plot.__n9f14025af0065b30e47e23eb());
            // For example, aumh 50, step 100 and position 2 give x = 250, or 300 when the
            // categories sit between ticks.
            float x = plot.rfs().aumh() + step * position;
            if (betweenTicks)
            {
                x += step / 2f;
            }
            System.Drawing.PointF[] border = CreateBorderPoints(plot, x, width, baseY, context);
            baseColumn.Add(border);
        }
        // The base row is columns[0] and serves as the lower edge for the first series' labels.
        columns.Add(baseColumn);
        System.Collections.IList series = items.adgm();
        DataPoint3[] seriesPoints = new DataPoint3[series.Count];
        System.Collections.ArrayList previous = null;
        float offset = 0f;
        // Each pass builds one row, and previous holds the row directly below it so that labels
        // can be centred between the two.
        for (int k = 0; k < series.Count; k++)
        {
            Cell3 cell = (Cell3)series[k];
            int seriesIndex = cell.aqbt();
            ChannelSet points = cell.aqbf();
            System.Collections.ArrayList column = new System.Collections.ArrayList();
            if (k == 0)
            {
                previous = baseColumn;
            }
            for (int j = 0; j < count; j++)
            {
                int index = int.Parse(categories[j].ToString());
                index = Interpolator.alht(scale, index, plot.__n9f14025af0065b30e47e23eb());
                int position = Interpolator.alhv(scale, index, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), plot.__n9f14025af0065b30e47e23eb());
                float x = plot.rfs().aumh() + step * position;
                if (betweenTicks)
                {
                    x += step / 2f;
                }
                int pointIndex = j;
                if (categoryAxis.__n2c624232cdd221771294dfbb())
                {
                    // When the category axis flag is set, points are read in reverse order: j = 0
                    // reads the last point.
                    pointIndex = count - 1 - j;
                }
                DataPoint3 point = points.iss(pointIndex);
                double stacked = 0d;
                double total = 0d;
                // Stacked is the absolute value of this point plus those at the same index in
                // every earlier series. Null or flagged points are skipped, and negative values
                // stack like positive ones. For example, values 3, -2 and 5 give the third series
                // a stacked value of 10.
                bool hasValue = point != null && !point.__n5feceb66ffc86f38d952786c();
                if (hasValue)
                {
                    seriesPoints[k] = point;
                    stacked = System.Math.Abs(point.__n8527a891e224136950ff32ca());
                    for (int m = 0; m < k; m++)
                    {
                        DataPoint3 below = ((Cell3)series[m]).aqbf().iss(pointIndex);
                        if (below != null && !below.__n5feceb66ffc86f38d952786c())
                        {
                            stacked += System.Math.Abs(below.__n8527a891e224136950ff32ca());
                        }
                    }
                }
                // Total adds the absolute values of all series at this index and is used only in
                // percent mode.
                for (int m = 0; m < series.Count; m++)
                {
                    DataPoint3 other = ((Cell3)series[m]).aqbf().iss(pointIndex);
                    if (other != null && !other.__n5feceb66ffc86f38d952786c())
                    {
                        total += System.Math.Abs(other.__n8527a891e224136950ff32ca());
                    }
                }
                if (percent)
                {
                    offset = 0f;
                    if (total != 0d)
                    {
                        // For example, a stacked value of 5, a total of 20, a value axis range of
                        // 100 and an auml of 200 give 5 * 100 / 20 / 100 * 200 = 50. A zero total
                        // leaves the offset at 0.
                        offset = (float)stacked * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plot.rfs().auml();
                    }
                }
                else
                {
                    // Without percent mode the stacked value is scaled by the axis range alone.
                    // For example, a stacked value of 10, a range of 100 and an auml of 200 give
                    // an offset of 20.
                    offset = (float)stacked / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plot.rfs().auml();
                }
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    // The offset is negated so that the band grows in the direction that matches
                    // the mirrored baseline branch.
                    offset = -offset;
                }
                // A top point is added even when the point has no value, so every row keeps count
                // entries and previous[j] lines up with column[j]. The continue below skips only
                // the labels.
                System.Drawing.PointF[] top = CreateBorderPoints(plot, x, width, baseline - offset, context);
                column.Add(top);
                if (!hasValue)
                {
                    continue;
                }
                if (!cell.aqci() && previous.Count > j)
                {
                    System.Drawing.PointF label = new System.Drawing.PointF(0f, 0f);
                    System.Drawing.PointF[] bottom = (System.Drawing.PointF[])previous[j];
                    // Angles below 90 or from 270 up anchor the label on corner 0 of the border
                    // array; other angles use corner 1. The label sits halfway between this row
                    // and the row below.
                    if (plot.__n785f3ec7eb32f30b90cd0fcf() < 90 || plot.__n785f3ec7eb32f30b90cd0fcf() >= 270)
                    {
                        label.X = top[0].X;
                        label.Y = (bottom[0].Y + top[0].Y) / 2f;
                    }
                    else
                    {
                        label.X = top[1].X;
                        label.Y = (bottom[1].Y + top[1].Y) / 2f;
                    }
                    labels.Add(new object[] { seriesIndex, pointIndex, label });
                }
                // After the last category, and only when there are at least two, one series-level
                // label is placed at the mean of four corners around the middle. With a count of 4
                // it uses indices 1 and 2. With a count of 5 it uses indices 1 and 3, passing over
                // the centre entry at 2.
                if (j == count - 1 && count >= 2)
                {
                    System.Drawing.PointF[] upperLeft = (System.Drawing.PointF[])column[count / 2 - 1];
                    System.Drawing.PointF[] upperRight = (System.Drawing.PointF[])column[count / 2];
                    System.Drawing.PointF[] lowerLeft = (System.Drawing.PointF[])previous[count / 2 - 1];
                    System.Drawing.PointF[] lowerRight = (System.Drawing.PointF[])previous[count / 2];
                    if (count % 2 != 0)
                    {
                        upperRight = (System.Drawing.PointF[])column[count / 2 + 1];
                        lowerRight = (System.Drawing.PointF[])previous[count / 2 + 1];
                    }
                    System.Drawing.PointF center = new System.Drawing.PointF(0f, 0f);
                    if (plot.__n785f3ec7eb32f30b90cd0fcf() < 90 || plot.__n785f3ec7eb32f30b90cd0fcf() >= 270)
                    {
                        center.X = (upperLeft[0].X + lowerLeft[0].X + upperRight[0].X + lowerRight[0].X) / 4f;
                        center.Y = (upperLeft[0].Y + lowerLeft[0].Y + upperRight[0].Y + lowerRight[0].Y) / 4f;
                    }
                    else
                    {
                        center.X = (upperLeft[1].X + lowerLeft[1].X + upperRight[1].X + lowerRight[1].X) / 4f;
                        center.Y = (upperLeft[1].Y + lowerLeft[1].Y + upperRight[1].Y + lowerRight[1].Y) / 4f;
                    }
                    // The series label is stored with point index 0.
                    labels.Add(new object[] { seriesIndex, 0, center });
                }
            }
            previous = column;
            columns.Add(column);
        }
        // Each seriesPoints entry holds the last valued point seen for that series, or null if the
        // series had none.
        DrawStackedSeries(context, plot, seriesPoints, (System.Collections.IList)columns);
        ComputeBorderPoint.alho(context, plot, labels);
    }

    private static void DrawSeriesSides(Canvas context, PlotContext plot, DataPoint3 point, System.Collections.IList columns)
    {
        // Columns are read as pairs of border arrays, so at least two pairs are needed.
        if (columns.Count < 4 || point == null)
        {
            return;
        }
        int num = columns.Count / 2;
        System.Drawing.PointF[] array = new System.Drawing.PointF[num];
        System.Drawing.PointF[] array2 = new System.Drawing.PointF[num];
        System.Drawing.PointF[] array3 = new System.Drawing.PointF[num];
        System.Drawing.PointF[] array4 = new System.Drawing.PointF[num];
        int num2 = 0;
        // Corners 0 and 1 of the first array in each pair go into array and array2, and those of
        // the second go into array3 and array4, giving four polylines with one point per pair.
        while (num2 < columns.Count)
        {
            System.Drawing.PointF[] array5 = (System.Drawing.PointF[])columns[num2];
            System.Drawing.PointF[] array6 = (System.Drawing.PointF[])columns[num2 + 1];
            array[num2 / 2] = array5[0];
            array2[num2 / 2] = array5[1];
            array3[num2 / 2] = array6[0];
            array4[num2 / 2] = array6[1];
            num2 += 2;
        }
        for (int n = 1; n < num; n++)
        {
            System.Drawing.PointF[] faces = new System.Drawing.PointF[8];
            System.Drawing.PointF front;
            // When the array and array3 lines cross inside segment n-1 to n, the segment is split
            // at that crossing and at the matching array2/array4 crossing, and each half is drawn
            // on its own. If the second crossing is not found, nothing is drawn for that segment.
            bool crossed = TryIntersect(array[n - 1], array[n], array3[n - 1], array3[n], out front);
            if (!crossed)
            {
                faces[0] = array[n - 1];
                faces[1] = array[n];
                faces[2] = array2[n];
                faces[3] = array2[n - 1];
                faces[4] = array3[n - 1];
                faces[5] = array3[n];
                faces[6] = array4[n];
                faces[7] = array4[n - 1];
                DrawShadedFaces(context, plot, point, faces);
                continue;
            }
            System.Drawing.PointF back;
            if (!TryIntersect(array2[n - 1], array2[n], array4[n - 1], array4[n], out back))
            {
                continue;
            }
            faces[0] = array[n - 1];
            faces[1] = front;
            faces[2] = back;
            faces[3] = array2[n - 1];
            faces[4] = array3[n - 1];
            faces[5] = front;
            faces[6] = back;
            faces[7] = array4[n - 1];
            DrawShadedFaces(context, plot, point, faces);
            faces[0] = front;
            faces[1] = array[n];
            faces[2] = array2[n];
            faces[3] = back;
            faces[4] = front;
            faces[5] = array3[n];
            faces[6] = array4[n];
            faces[7] = back;
            DrawShadedFaces(context, plot, point, faces);
        }
        // The outer sides are drawn after all the segment faces.
        DrawShadedSides(context, plot, point, array, array2, array3, array4);
    }

    /// <summary>
    /// Treats A_0-A_1 and A_2-A_3 as lines y = m·x + c and returns true only when their crossing
    /// lies strictly inside both x ranges and both segments run the same way in x. For example,
    /// (0,0)-(2,2) and (0,2)-(2,0) have slopes 1 and -1 and offsets 0 and 2, so x = 2 / 2 = 1, y =
    /// 1, and the result is true.
    /// </summary>
    private static bool TryIntersect(System.Drawing.PointF A_0, System.Drawing.PointF A_1, System.Drawing.PointF A_2, System.Drawing.PointF A_3, out System.Drawing.PointF A_4)
    {
        // A_4 is set to (0,0) first, so the early false returns leave it there.
        A_4 = new System.Drawing.PointF(0f, 0f);
        if (A_0.X == A_1.X)
        {
            return false;
        }
        if (A_2.X == A_3.X)
        {
            return false;
        }
        float num = (A_0.Y - A_1.Y) / (A_0.X - A_1.X);
        float num2 = A_0.Y - num * A_0.X;
        float num3 = (A_2.Y - A_3.Y) / (A_2.X - A_3.X);
        float num4 = A_2.Y - num3 * A_2.X;
        // Equal slopes mean parallel lines, which would otherwise cause a division by zero below.
        if (num == num3)
        {
            return false;
        }
        A_4.X = (num4 - num2) / (num - num3);
        A_4.Y = num * A_4.X + num2;
        if (A_0.X < A_4.X && A_1.X > A_4.X && A_2.X < A_4.X && A_3.X > A_4.X)
        {
            return true;
        }
        if (A_0.X > A_4.X && A_1.X < A_4.X && A_2.X > A_4.X && A_3.X < A_4.X)
        {
            return true;
        }
        return false;
    }
}
