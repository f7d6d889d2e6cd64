internal partial struct LabelLayout
{
    /// <summary>
    /// Finds the anchor point for a bar's data label. The ShadowSize() bucket sets how far to shift
    /// along the bar and how far back from the bar's height. The label's slot relative to the
    /// middle of count sets the depth distance passed to GetVertexPoint. Which side of the grid
    /// baseline the position falls on picks the vertex selector.
    /// </summary>
    private static System.Drawing.PointF ComputeBarAnchor(ChartView view, float left, float width, float position, float barSize, float height, int index, int count)
    {
        // Integer division puts the size into 45-unit buckets, e.g. 100 / 45 = 2, which takes case
        // 2: offset = barSize and inset = height / 2. Values outside 0..8 match no case and leave
        // both at zero.
        int angleIndex = view.ShadowSize() / 45;
        float offset = 0f;
        float inset = 0f;
        switch (angleIndex)
        {
            case 0:
            case 7:
            case 8:
                offset = barSize / 2f;
                break;
            case 1:
            case 2:
                offset = barSize;
                inset = height / 2f;
                break;
            case 3:
            case 4:
                offset = barSize / 2f;
                inset = height;
                break;
            case 5:
            case 6:
                offset = 0f;
                inset = height / 2f;
                break;
        }

        float baseline = view.GetGridStyle().OffsetX();
        position += offset;
        // Halving width makes left + width the horizontal centre that every GetVertexPoint call
        // below uses.
        width /= 2f;
        ChartLayout layout = view.GetDataLabels();
        float zoomOffset = height * view.ZoomHeight() / 100f;
        float step = view.GetGridStyle().PageWidth() / count;
        float middle = count / 2f;

        // Mirrors the index, e.g. count 4 turns index 1 into 4. Because the next test excludes
        // FitToPage, a mirrored index always takes the second branch.
        if (layout.FitToPage())
        {
            index = count + 1 - index;
        }

        float distance;
        if (index <= middle && !layout.FitToPage())
        {
            // Example: count 4 gives middle 2, and index 1 gives ((2 - 1) * step + zoomOffset / 2
            // + height - inset) * 2. The result is doubled, like the baseline distance passed
            // beside it.
            distance = ((middle - index) * step + zoomOffset / 2f + height - inset) * 2f;
            if (position <= baseline)
            {
                // Slots up to the middle use selectors 0 and 1. Slots past it use 3 and 2,
                // matching the near and far pairs used in DrawTaperedBar.
                return GetVertexPoint(view, left + width, 2f * (baseline - position), distance, 0);
            }
            return GetVertexPoint(view, left + width, 2f * (position - baseline), distance, 1);
        }

        // Here the zoom and height terms are subtracted, so distance can go negative when index is
        // only just past middle.
        distance = ((index - middle) * step - zoomOffset / 2f - height + inset) * 2f;
        if (position <= baseline)
        {
            return GetVertexPoint(view, left + width, 2f * (baseline - position), distance, 3);
        }
        return GetVertexPoint(view, left + width, 2f * (position - baseline), distance, 2);
    }

    /// <summary>
    /// Scans every point of every series for the largest distance above and below the title box's
    /// effective zoom level. It returns the share of that span the shape's value leaves unused,
    /// e.g. reference 0, maxAbove 10, value 4 gives (10 - 4) / 10 = 0.6. The extreme value itself
    /// gives 0.
    /// </summary>
    internal static double ComputeValueRatio(ShapeElement shape)
    {
        double maxAbove = 0.0;
        double maxBelow = 0.0;
        ChartLayout layout = shape.Workbook().GetTitleBox();
        double reference = layout.EffectiveZoomLevel();
        ElementList series = shape.Workbook().GetDataSeries();
        int pointCount = series.MaxChildCount();

        for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
        {
            for (int seriesIndex = 0; seriesIndex < series.Count; seriesIndex++)
            {
                ShapeElement point = series.ElementAt(seriesIndex).GetPoints().GetPointAt(pointIndex);
                // MaxChildCount is the longest series, so shorter series return null past their
                // end and are skipped.
                if (point == null)
                {
                    continue;
                }

                double value = point.GetWidthValue();
                if (value > reference && maxAbove < value - reference)
                {
                    maxAbove = value - reference;
                }
                if (value < reference && maxBelow < reference - value)
                {
                    maxBelow = reference - value;
                }
            }
        }

        // The branch is chosen on the raw value, but only the clamped value enters the ratio.
        double clamped = layout.ClampToRange(shape.GetWidthValue());
        if (shape.GetWidthValue() >= reference)
        {
            // When no point lies on this side of the reference, 1.0 is returned, which also avoids
            // dividing by zero.
            if (maxAbove == 0.0)
            {
                return 1.0;
            }
            return (maxAbove - (clamped - reference)) / maxAbove;
        }

        if (maxBelow == 0.0)
        {
            return 1.0;
        }
        return (maxBelow - (reference - clamped)) / maxBelow;
    }

    /// <summary>
    /// Zero values count in neither total, and negativeTotal stays at or below zero.
    /// </summary>
    internal static void SumStackedValues(ElementList groups, int index, out double positiveTotal, out double negativeTotal)
    {
        positiveTotal = 0.0;
        negativeTotal = 0.0;
        for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
        {
            ChartSeriesGroup group = groups.ElementAt(groupIndex);
            double value = group.GetPoints().GetPoint(index).GetWidthValue();
            if (value > 0.0)
            {
                positiveTotal += value;
            }
            if (value < 0.0)
            {
                negativeTotal += value;
            }
        }
    }

    /// <summary>
    /// Both results start at zero, so maxPositive is never negative and minNegative never positive,
    /// even when all stacks share one sign.
    /// </summary>
    internal static void GetStackedExtremes(ElementList groups, int index, out double maxPositive, out double minNegative)
    {
        maxPositive = 0.0;
        minNegative = 0.0;
        int pointCount = groups.MaxChildCount();
        for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
        {
            double positive;
            double negative;
            SumStackedValues(groups, pointIndex, out positive, out negative);
            if (positive > maxPositive)
            {
                maxPositive = positive;
            }
            if (negative < minNegative)
            {
                minNegative = negative;
            }
        }
    }

    /// <summary>
    /// Builds eight corners: 0-3 for the lower face, and 4-7 for the upper face shifted down by
    /// yOffset. The first pass uses the left edge and fills 0, 3, 4 and 7. With opposite set to 1,
    /// the second pass uses the right edge and fills 1, 2, 5 and 6.
    /// </summary>
    private static void DrawTaperedBar(Canvas canvas, ShapeElement shape, ChartView view, float start, float width, float depth, float position, float yOffset, float upperScale, float lowerScale)
    {
        System.Drawing.PointF[] points = new System.Drawing.PointF[8];
        float baseline = view.GetGridStyle().OffsetX();
        int opposite = 3;
        System.Drawing.PointF vertex = System.Drawing.PointF.Empty;
        // Centres the scaled width inside the full width, e.g. width 20 and scale 0.5 give start +
        // 5. Adding width * scale after the first pass then gives start + 15.
        float upperEdge = start + width * (1f - upperScale) / 2f;
        float lowerEdge = start + width * (1f - lowerScale) / 2f;

        for (int side = 0; side < 2; side++)
        {
            float distance;
            if (lowerEdge <= baseline)
            {
                distance = 2f * (baseline - lowerEdge);
                points[side] = GetVertexPoint(view, position, distance, depth * lowerScale, 0);
                points[side + opposite] = GetVertexPoint(view, position, distance, depth * lowerScale, 3);
            }
            else
            {
                distance = 2f * (lowerEdge - baseline);
                points[side] = GetVertexPoint(view, position, distance, depth * lowerScale, 1);
                points[side + opposite] = GetVertexPoint(view, position, distance, depth * lowerScale, 2);
            }

            if (upperEdge <= baseline)
            {
                distance = 2f * (baseline - upperEdge);
                vertex = GetVertexPoint(view, position, distance, depth * upperScale, 0);
                points[side + 4].X = vertex.X;
                points[side + 4].Y = vertex.Y + yOffset;
                vertex = GetVertexPoint(view, position, distance, depth * upperScale, 3);
                points[side + opposite + 4].X = vertex.X;
                points[side + opposite + 4].Y = vertex.Y + yOffset;
            }
            else
            {
                distance = 2f * (upperEdge - baseline);
                vertex = GetVertexPoint(view, position, distance, depth * upperScale, 1);
                points[side + 4].X = vertex.X;
                points[side + 4].Y = vertex.Y + yOffset;
                vertex = GetVertexPoint(view, position, distance, depth * upperScale, 2);
                points[side + opposite + 4].X = vertex.X;
                points[side + opposite + 4].Y = vertex.Y + yOffset;
            }

            opposite = 1;
            lowerEdge += width * lowerScale;
            upperEdge += width * upperScale;
        }

        // The faces are drawn only after both passes have filled all eight corners.
        DrawCubeFaces(canvas, view, shape, points, yOffset);
    }
}
