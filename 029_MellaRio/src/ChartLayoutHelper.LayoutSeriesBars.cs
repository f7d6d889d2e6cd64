internal partial struct ChartLayoutHelper
{
    /// <summary>
    /// Lays out one bar series as horizontal bars and returns an ArrayList of object[4] entries:
    /// series index, point index, clipped RectangleF and a bool telling which side of the baseline
    /// the bar lies on. Each bar's width is its value's share of the value axis span. Its far end
    /// sits at the signed sum of this series and earlier same-sign series in the group. Error bars
    /// and corner points are fed along the way.
    /// </summary>
    private static System.Collections.ArrayList LayoutSeriesBars(Canvas canvas, PagePreview preview, ChartSeries2 series, System.Drawing.Rectangle plotArea, float baseline)
    {
        AxisKind axisKind = series.Visibility();
        PatternKind2 pattern = PatternKind2.Bar;
        SegmentCollection segments = preview.PageListHost();
        _ = segments.Count;

        LogarithmicAxis categoryAxis;
        LogarithmicAxis valueAxis;
        int groupCount;
        System.Collections.ArrayList categories;
        // The series' axis decides which pair of axes, which category list and which group of bar
        // series are used; everything below works the same on either pair.
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = preview.HorizontalBar();
            valueAxis = preview.RulerTopHost();
            groupCount = segments.CountByKeyAndMarker(AxisKind.Primary, pattern);
            categories = ArrayConstantReader.FlattenNodes(preview.PageListHost().PrimaryList, preview.IsDirty());
        }
        else
        {
            categoryAxis = preview.VerticalBar();
            valueAxis = preview.RulerLeftHost();
            groupCount = segments.CountByKeyAndMarker(AxisKind.Secondary, pattern);
            categories = ArrayConstantReader.FlattenNodes(preview.PageListHost().SecondaryList, preview.IsDirty());
        }

        valueAxis.BottomMargin();
        valueAxis.LeftMargin();
        // Overlap and gap width arrive as percentages, so 100 becomes 1.0 bar height.
        float overlap = series.Overlap() / 100f;
        float gapWidth = series.GapWidth() / 100f;
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        int categoryCount = categories.Count;
        ValueRange range = categoryAxis.Kind();
        int rangeStart = (int)categoryAxis.BottomMargin();
        int rangeEnd = (int)categoryAxis.LeftMargin();

        int slotCount;
        // The unit difference is one higher when bars sit between categories or when printing. A
        // difference of 4 gives 5 slots there, 4 otherwise. Zero is raised to 1 so the division
        // below never divides by zero.
        if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
        {
            slotCount = LabelRenderer.GetUnitDifference(range, rangeEnd, rangeStart, preview.IsDirty()) + 1;
        }
        else
        {
            slotCount = LabelRenderer.GetUnitDifference(range, rangeEnd, rangeStart, preview.IsDirty());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // Each category owns one slot of this height along the plot's vertical extent.
        double slotHeight = (double)plotArea.Height / slotCount;
        System.Collections.ArrayList cornerPoints = new System.Collections.ArrayList();
        for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
        {
            LayoutNode point = series.Points().GetSample(pointIndex);
            // A slot holds groupCount bars, each overlapping the next by overlap, plus one gap.
            // With slotHeight 100, three series, overlap 0 and gap 1.5, a bar is 100 / 4.5 ≈ 22.2
            // high; overlap 0.5 raises that to 100 / 3.5 ≈ 28.6.
            float barHeight = (float)(slotHeight / (groupCount - overlap * (groupCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            // Categories are read back as integers from their string form; int.Parse throws if a
            // category is not an integer.
            int category = int.Parse(categories[pointIndex].ToString());
            category = LabelRenderer.TruncateToUnit(range, category, preview.IsDirty());
            // The slot index counts units from the axis range start, so categories before
            // rangeStart give negative offsets and are later clipped.
            int slot = LabelRenderer.GetUnitDifference(range, category, rangeStart, preview.IsDirty());
            float slotOffset = (float)(slotHeight * slot);
            // Outside the between-categories and printing cases, the bar is pulled back half a
            // slot so it centres on the category's tick.
            if (!categoryAxis.IsBetweenCategories() && !preview.IsPrinting())
            {
                slotOffset -= (float)(slotHeight / 2d);
            }

            float top;
            // Without FitToPage slots are counted upward from the plot bottom, otherwise downward
            // from its top; half the gap insets the bar in its slot either way.
            if (!categoryAxis.FitToPage())
            {
                top = plotArea.Y + plotArea.Height - barHeight - slotOffset - gapHeight / 2f;
            }
            else
            {
                top = (float)(plotArea.Y + slotOffset + gapHeight / 2f);
            }

            // The series' position among same-axis bar series sets both its vertical offset and
            // which earlier series it stacks on.
            System.Collections.IList groupSeries = segments.FilterByKeyAndMarkers(axisKind, new PatternKind2[] { pattern });
            int seriesPosition = segments.IndexOfFiltered(series, axisKind, new PatternKind2[] { pattern });
            // A series missing from its own group yields an empty list, discarding bars already
            // laid out.
            if (seriesPosition == -1)
            {
                return new System.Collections.ArrayList();
            }

            int seriesIndex = series.SeriesIndex();
            // Each earlier series moves this bar one bar height less the overlap, in the direction
            // the slots run.
            if (!categoryAxis.FitToPage())
            {
                top -= seriesPosition * (barHeight - overlapHeight);
            }
            else
            {
                top += seriesPosition * (barHeight - overlapHeight);
            }

            System.Collections.ArrayList leaderPoints = new System.Collections.ArrayList();
            if (point != null)
            {
                double value = point.GetWidthValue();
                double stacked = value;
                // Stacking keeps signs apart: a positive value adds only earlier positive values,
                // a negative one only earlier non-positive values. With earlier values 5 and -2
                // and this value 3, stacked is 8. Stacked includes the bar's own value, so it
                // measures to the bar's far end.
                if (value >= 0d)
                {
                    for (int previous = 0; previous < seriesPosition; previous++)
                    {
                        LayoutNode other = ((ChartSeries2)groupSeries[previous]).Points().GetSample(pointIndex);
                        if (other == null)
                        {
                            continue;
                        }
                        double otherValue = other.GetWidthValue();
                        if (otherValue > 0d)
                        {
                            stacked += otherValue;
                        }
                    }
                }
                else
                {
                    for (int previous = 0; previous < seriesPosition; previous++)
                    {
                        LayoutNode other = ((ChartSeries2)groupSeries[previous]).Points().GetSample(pointIndex);
                        if (other == null)
                        {
                            continue;
                        }
                        double otherValue = other.GetWidthValue();
                        if (otherValue <= 0d)
                        {
                            stacked += otherValue;
                        }
                    }
                }

                // Values map linearly onto plot width over the axis span. With span 50 and width
                // 400, value 10 gives 80 pixels.
                float barWidth = (float)System.Math.Abs(value) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Width;
                float barStart = (float)System.Math.Abs(stacked) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Width;
                bool isEmpty = barWidth == 0f;

                ChartSeries4 errorBars = series.FillFormat();
                if (errorBars != null)
                {
                    // The error bar is anchored at the bar's vertical centre, starting at the
                    // baseline and moved below to the bar's far end.
                    System.Drawing.PointF anchor = new System.Drawing.PointF(baseline, top + barHeight / 2f);
                    double plusValue = 0d;
                    double minusValue = 0d;
                    // Custom takes per-point plus and minus values, using 0 where a list is too
                    // short; Fixed uses the weight both ways; Percentage takes weight percent of
                    // |value|, so weight 10 on 40 gives 4.
                    switch (errorBars.Bounds())
                    {
                        case StepKind2.Custom:
                            plusValue = errorBars.Items().Count > pointIndex ? errorBars.ConvertToDouble(errorBars.Items()[pointIndex]) : 0d;
                            minusValue = errorBars.Values().Count > pointIndex ? errorBars.ConvertToDouble(errorBars.Values()[pointIndex]) : 0d;
                            break;
                        case StepKind2.Fixed:
                            plusValue = errorBars.Weight();
                            minusValue = plusValue;
                            break;
                        case StepKind2.Percentage:
                            plusValue = errorBars.Weight() * System.Math.Abs(value) / 100d;
                            minusValue = plusValue;
                            break;
                    }

                    float plusLength = (float)plusValue / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Width;
                    float minusLength = (float)minusValue / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Width;
                    // A value axis with FitToPage runs right to left, so positive values move left
                    // of the baseline.
                    if (valueAxis.FitToPage())
                    {
                        if (value < 0d)
                        {
                            anchor.X += barStart;
                        }
                        else
                        {
                            anchor.X -= barStart;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            anchor.X -= barStart;
                        }
                        else
                        {
                            anchor.X += barStart;
                        }
                    }
                    errorBars.AddPoint(anchor, plusLength, minusLength);
                }

                // barStart turns from a distance into the bar's left edge. Without FitToPage,
                // baseline 100, stacked distance 80 and width 30 give a bar from 150 to 180.
                if (valueAxis.FitToPage())
                {
                    if (value >= 0d)
                    {
                        barStart = baseline - barStart;
                    }
                    else
                    {
                        barStart = baseline + barStart - barWidth;
                    }
                }
                else
                {
                    if (value >= 0d)
                    {
                        barStart = baseline + barStart - barWidth;
                    }
                    else
                    {
                        barStart = baseline - barStart;
                    }
                }

                System.Drawing.RectangleF barBounds = new System.Drawing.RectangleF(barStart, top, barWidth, barHeight);
                // Vertical clipping to the plot; the bottom allows one pixel of overhang before
                // trimming.
                if (barBounds.Y < plotArea.Y)
                {
                    barBounds.Height -= plotArea.Y - barBounds.Y;
                    barBounds.Y = plotArea.Y;
                }
                if (barBounds.Bottom > plotArea.Bottom + 1)
                {
                    barBounds.Height -= barBounds.Bottom - plotArea.Bottom;
                }

                // Bars lying wholly left or right of the plot are skipped; the rest are trimmed to
                // its horizontal extent.
                if (barBounds.Right >= plotArea.X && barBounds.Left <= plotArea.Right)
                {
                    if (barBounds.X < plotArea.X)
                    {
                        barBounds.Width -= plotArea.X - barBounds.X;
                        barBounds.X = plotArea.X;
                    }
                    if (barBounds.Right > plotArea.Right)
                    {
                        barBounds.Width -= barBounds.Right - plotArea.Right;
                    }

                    // A bar clipped to under about a third of its height is dropped. With
                    // barHeight 22 it needs a clipped height of at least 6.
                    if (barBounds.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isEmpty)
                        {
                            FitCellBounds(canvas, point, barBounds, baseline, valueAxis);
                        }

                        object[] entry = new object[4];
                        bool pointsForward;
                        // A bar centred left of the baseline faces back. Any other nonzero bar
                        // faces forward. A zero bar follows the value axis direction.
                        if (barBounds.X + barBounds.Width / 2f < baseline)
                        {
                            pointsForward = false;
                        }
                        else if (value != 0d)
                        {
                            pointsForward = true;
                        }
                        else
                        {
                            pointsForward = !valueAxis.FitToPage();
                        }

                        entry[0] = seriesIndex;
                        entry[1] = pointIndex;
                        entry[2] = barBounds;
                        entry[3] = pointsForward;
                        // Zero-width bars are left out of the result but still give leader points.
                        if (!isEmpty)
                        {
                            result.Add(entry);
                        }

                        if (series.ShowLeaderLines())
                        {
                            leaderPoints.Add(barBounds);
                            leaderPoints.Add(pointsForward);
                        }
                    }
                }
            }

            // Runs once per category even when leaderPoints is empty; cornerPoints builds up
            // across every category through the ref parameter.
            CollectCornerPoints(canvas, series, ref cornerPoints, leaderPoints);
        }

        return result;
    }
}
