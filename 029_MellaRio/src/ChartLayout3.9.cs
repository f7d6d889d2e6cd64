internal partial struct ChartLayout3 {
    /// <summary>
    /// Lays out one series of a percent-stacked column chart and returns one label entry per
    /// visible, non-hidden point. Each entry is an object[5] holding the series number, point
    /// index, unclipped bounds, category axis and above-baseline flag. Along the way it adds
    /// error-bar shapes to the series' error bars and, through BuildSegmentPoints, series-line
    /// segments between neighbouring bars.
    /// </summary>
    internal static System.Collections.ArrayList LayoutSeries(Canvas context, DataSeries2 series, System.Drawing.Rectangle plotArea, int pointCount) {
        PageRenderer2 chart = series.Chart();
        AxisKind axisKind = series.AxisGroup();
        TokenKind5 chartType = TokenKind5.PercentStackedColumn;
        SegmentCollection sheets = chart.Sheets();
        AxisScale3 categoryAxis;
        AxisScale3 valueAxis;
        int seriesCount;
        // Any axis group other than Primary uses the RightMargin/BottomMargin axes and counts only
        // secondary percent-stacked column series. The count sets how many bars share each
        // category slot.
        if (axisKind != AxisKind.Primary) {
            categoryAxis = chart.RightMargin();
            valueAxis = chart.BottomMargin();
            seriesCount = sheets.CountSeries(AxisKind.Secondary, chartType);
        } else {
            categoryAxis = chart.LeftMargin();
            valueAxis = chart.TopMargin();
            seriesCount = sheets.CountSeries(AxisKind.Primary, chartType);
        }
        // A vertical category axis is handed to BuildLayout, so the rest of this method covers
        // only the horizontal case.
        if (categoryAxis.Orientation() == Orientation2.Vertical) {
            return BuildLayout(context, series, plotArea);
        }
        float baseline;
        // The baseline is the pixel y of value zero. For example, with an axis of 0..100,
        // plotArea.Y 10 and height 200, the unreversed baseline is 10 + 100/100*200 = 210, the
        // plot bottom. Reversed, it becomes Bottom - 200, the plot top.
        if (valueAxis.IsReversed()) {
            baseline = plotArea.Bottom - (float) valueAxis.Maximum() / (float) (valueAxis.Maximum() - valueAxis.Minimum()) * plotArea.Height;
        } else {
            baseline = plotArea.Y + (float) valueAxis.Maximum() / (float) (valueAxis.Maximum() - valueAxis.Minimum()) * plotArea.Height;
        }
        // Overlap and gap width are stored as percentages and become fractions of one bar width
        // here.
        float overlap = series.Overlap() / 100f;
        float gapWidth = series.GapWidth() / 100f;
        System.Collections.ArrayList labels = new System.Collections.ArrayList();
        int categoryCount = pointCount;
        if (categoryAxis.IsMaximumSet) {
            categoryCount = (int) categoryAxis.Maximum();
        }
        int divisions;
        // When bars sit between tick marks, or the layout is dirty, each category gets a full
        // slot. Otherwise points sit on the ticks, so there is one fewer division, floored at 1 to
        // avoid dividing by zero. For 5 categories over 400 pixels, that gives 80 or 100 pixels
        // per slot.
        if (categoryAxis.IsCrossBetween() || chart.IsLayoutDirty()) {
            divisions = categoryCount;
        } else {
            divisions = categoryCount - 1;
            if (divisions == 0) {
                divisions = 1;
            }
        }
        double categoryWidth = (double) plotArea.Width / (double) divisions;
        System.Collections.IList groupSeries = sheets.GetSeries(axisKind, new TokenKind5[] { chartType });
        int seriesIndex = sheets.IndexOf(series, axisKind, new TokenKind5[] { chartType });
        // A series that is not found in its own group gets no bars and an empty label list.
        if (seriesIndex == -1) {
            return labels;
        }
        int seriesNumber = series.Index();
        PointCollection points = series.Points();
        // Holds the clipped bounds and isAbove flag of the last bar that produced series-line
        // data. BuildSegmentPoints replaces it through ref.
        System.Collections.ArrayList previous = new System.Collections.ArrayList();
        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++) {
            DataPoint point = points.GetPoint(pointIndex);
            // The slot holds seriesCount bars, minus the overlapped parts, plus one gap. For
            // example, a 100-pixel slot with 2 series, 0 overlap and 1.5 gap gives 100/3.5 ≈
            // 28.57. The gap is then 42.86, split evenly on both sides, and series index 1 is
            // offset by 28.57.
            float barWidth = (float) categoryWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth);
            float overlapWidth = barWidth * overlap;
            float gapSpace = barWidth * gapWidth;
            float offset = seriesIndex * (barWidth - overlapWidth);
            float left = (float) categoryWidth * pointIndex + gapSpace / 2f + offset;
            // When points sit on tick marks, the slot is centred on the tick by shifting it left
            // half a category.
            if (!categoryAxis.IsCrossBetween() && !chart.IsLayoutDirty()) {
                left -= (float) (categoryWidth / 2d);
            }
            // A reversed category axis mirrors the bar within the plot width, so its left edge is
            // measured from the right.
            if (!categoryAxis.IsReversed()) {
                left = plotArea.X + left;
            } else {
                left = plotArea.X + plotArea.Width - left - barWidth;
            }
            System.Collections.ArrayList current = new System.Collections.ArrayList();
            if (point != null) {
                double value = point.Value();
                double total = value;
                double sum = 0d;
                // total becomes the cumulative stack height up to and including this series. It
                // counts only earlier series whose values share this point's sign, so positive and
                // negative values stack separately from the baseline.
                if (value >= 0d) {
                    for (int k = 0; k < seriesIndex; k++) {
                        DataPoint other = ((DataSeries2) groupSeries[k]).Points().GetPoint(pointIndex);
                        if (other == null) {
                            continue;
                        }
                        double otherValue = other.Value();
                        if (otherValue > 0d) {
                            total += otherValue;
                        }
                    }
                } else {
                    for (int k = 0; k < seriesIndex; k++) {
                        DataPoint other = ((DataSeries2) groupSeries[k]).Points().GetPoint(pointIndex);
                        if (other == null) {
                            continue;
                        }
                        double otherValue = other.Value();
                        if (otherValue <= 0d) {
                            total += otherValue;
                        }
                    }
                }
                // sum is the absolute total of every series in the group at this category and is
                // the denominator of the percentage. When it is zero, the point is skipped without
                // calling BuildSegmentPoints, so the previous bar is kept.
                for (int k = 0; k < groupSeries.Count; k++) {
                    DataPoint other = ((DataSeries2) groupSeries[k]).Points().GetPoint(pointIndex);
                    if (other != null) {
                        sum += System.Math.Abs(other.Value());
                    }
                }
                if (sum == 0d) {
                    continue;
                }
                // Both values are percentages of sum scaled to the value-axis range. For example,
                // with values 30 and 70, an axis of 0..100 and a height of 200, the second series
                // gets height 140 and top offset 200, the whole stack.
                float height = (float) System.Math.Abs(value) * 100f / (float) sum / (float) (valueAxis.Maximum() - valueAxis.Minimum()) * plotArea.Height;
                float top = (float) System.Math.Abs(total) * 100f / (float) sum / (float) (valueAxis.Maximum() - valueAxis.Minimum()) * plotArea.Height;
                bool isZeroHeight = height == 0f;
                DrawingSurface errorBars = series.ErrorBars();
                // The error bar is anchored at the bar's horizontal centre, then moved from the
                // baseline to the stack's outer end in the direction of the value's sign.
                if (errorBars != null && errorBars.Mode() != LabelPosition3.Horizontal) {
                    System.Drawing.PointF anchor = new System.Drawing.PointF(left + barWidth / 2f, baseline);
                    double plus = 0d;
                    double minus = 0d;
                    switch (errorBars.Tool()) {
                    case LabelPosition.Custom:
                        plus = errorBars.Items().Count > pointIndex ? errorBars.ConvertToDouble(errorBars.Items()[pointIndex]) : 0d;
                        minus = errorBars.MinusItems().Count > pointIndex ? errorBars.ConvertToDouble(errorBars.MinusItems()[pointIndex]) : 0d;
                        break;
                    case LabelPosition.Fixed:
                        plus = errorBars.Scale();
                        minus = plus;
                        break;
                    case LabelPosition.Percentage:
                        plus = errorBars.Scale() * System.Math.Abs(value) / 100d;
                        minus = plus;
                        break;
                    }
                    // Error amounts are turned into percentages of the same sum, so they scale
                    // like the bars.
                    minus = minus * 100d / sum;
                    plus = plus * 100d / sum;
                    float plusLength = (float) plus / (float) (valueAxis.Maximum() - valueAxis.Minimum()) * plotArea.Height;
                    float minusLength = (float) minus / (float) (valueAxis.Maximum() - valueAxis.Minimum()) * plotArea.Height;
                    if (valueAxis.IsReversed()) {
                        if (!(value < 0d)) {
                            anchor.Y += top;
                        } else {
                            anchor.Y -= top;
                        }
                    } else {
                        if (!(value < 0d)) {
                            anchor.Y -= top;
                        } else {
                            anchor.Y += top;
                        }
                    }
                    errorBars.AddShape(anchor, plusLength, minusLength);
                }
                // Converts the stack offset into a pixel y for the bar's upper edge. For positive
                // values in an unreversed axis, the stack end is the top. For negative values, the
                // bar ends at baseline + top, so its upper edge is that point minus height.
                if (valueAxis.IsReversed()) {
                    if (!(value < 0d)) {
                        top = baseline + top - height;
                    } else {
                        top = baseline - top;
                    }
                } else {
                    if (!(value < 0d)) {
                        top = baseline - top;
                    } else {
                        top = baseline + top - height;
                    }
                }
                // A visible border takes one pixel off the height, which the +1 below adds back.
                // Without a border, the rectangle is one pixel taller than the computed height.
                if (point.Border().IsVisible()) {
                    height--;
                }
                System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(left, top, barWidth, height + 1f);
                // The unclipped rectangle is kept for the label entry, while bounds is clipped to
                // the plot area. The bottom edge may overrun by one pixel before clipping applies.
                System.Drawing.RectangleF originalBounds = new System.Drawing.RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                if (bounds.Y < plotArea.Y) {
                    bounds.Height -= plotArea.Y - bounds.Y;
                    bounds.Y = (float) plotArea.Y;
                }
                if (bounds.Bottom > plotArea.Bottom + 1) {
                    bounds.Height -= bounds.Bottom - plotArea.Bottom;
                }
                // Bars wholly outside the plot horizontally produce no label or series-line data.
                // Only one side is clipped, the left taking precedence.
                if (bounds.Right >= plotArea.X && bounds.Left <= plotArea.Right) {
                    if (bounds.X < plotArea.X) {
                        bounds.Width -= plotArea.X - bounds.X;
                        bounds.X = (float) plotArea.X;
                    } else if (bounds.Right > plotArea.Right) {
                        bounds.Width -= bounds.Right - plotArea.Right;
                    }
                    // Bars clipped to less than about a third of their width are dropped. For
                    // example, a width of 28 needs width + 1 >= 9.
                    if (bounds.Width + 1f >= (barWidth - 1f) / 3f) {
                        if (!isZeroHeight) {
                            FitLabelToBounds(context, point, bounds, baseline, valueAxis, plotArea);
                        }
                        object[] labelInfo = new object[5];
                        bool isAbove;
                        // A bar whose centre lies above the baseline counts as above. A zero-value
                        // bar counts as above unless the value axis is reversed.
                        if (bounds.Y + bounds.Height / 2f < baseline) {
                            isAbove = true;
                        } else if (value == 0d) {
                            isAbove = !valueAxis.IsReversed();
                        } else {
                            isAbove = false;
                        }
                        labelInfo[0] = (object) seriesNumber;
                        labelInfo[1] = (object) pointIndex;
                        labelInfo[2] = (object) originalBounds;
                        labelInfo[3] = categoryAxis;
                        labelInfo[4] = (object) isAbove;
                        // Hidden points still contribute series-line data but no label.
                        if (!point.IsHidden()) {
                            labels.Add((object) labelInfo);
                        }
                        if (series.HasSeriesLines()) {
                            current.Add((object) bounds);
                            current.Add((object) isAbove);
                        }
                    }
                }
            }
            // Called for every point, including ones with no data, so the previous bar carries
            // across gaps.
            BuildSegmentPoints(context, series, ref previous, current);
        }
        return labels;
    }

    /// <summary>
    /// Adds a series-line segment joining the previous bar to the current one, using each bar's top
    /// edge when it is above the baseline and its bottom edge otherwise. Each list holds [bounds,
    /// isAbove].
    /// </summary>
    private static void BuildSegmentPoints(Canvas context, DataSeries2 series, ref System.Collections.ArrayList previous, System.Collections.ArrayList current) {
        if (previous.Count > 0 && current.Count > 0 && series.HasSeriesLines()) {
            System.Drawing.RectangleF previousBounds = (System.Drawing.RectangleF) previous[0];
            bool previousAbove = (bool) previous[1];
            System.Drawing.RectangleF currentBounds = (System.Drawing.RectangleF) current[0];
            bool currentAbove = (bool) current[1];
            System.Drawing.PointF start;
            System.Drawing.PointF end;
            // If the previous bar lies to the left, the line runs from its right edge to the
            // current bar's left edge. With a reversed axis, the edges swap.
            if (previousBounds.X < currentBounds.X) {
                start = previousAbove
                    ? new System.Drawing.PointF(previousBounds.Right, previousBounds.Top)
                    : new System.Drawing.PointF(previousBounds.Right, previousBounds.Bottom);
                end = currentAbove
                    ? new System.Drawing.PointF(currentBounds.Left, currentBounds.Top)
                    : new System.Drawing.PointF(currentBounds.Left, currentBounds.Bottom);
            } else {
                start = previousAbove
                    ? new System.Drawing.PointF(previousBounds.Left, previousBounds.Top)
                    : new System.Drawing.PointF(previousBounds.Left, previousBounds.Bottom);
                end = currentAbove
                    ? new System.Drawing.PointF(currentBounds.Right, currentBounds.Top)
                    : new System.Drawing.PointF(currentBounds.Right, currentBounds.Bottom);
            }
            series.SeriesLines().Add(start, end);
        }
        // An empty current list leaves previous unchanged, so the next drawn bar connects back
        // across skipped or clipped points.
        if (current.Count > 0) {
            previous = current;
        }
    }
}
