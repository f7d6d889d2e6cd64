/*
 * Builds the value lists for chart axes. LayoutLabels steps tick values across a numeric range in
 * three ways: down from the maximum (mode 1), up from the minimum and then reversed (mode 2), or
 * outward from zero in both directions. It can then add or drop an end label, depending on how
 * close the data extremes come to it. LayoutRegions fills category labels and numbers the points
 * of each series, then sets the axis limits. Before it picks a path, it calls CollectLabelValues,
 * which may switch the primary scale to 2 so that LayoutRegions hands off to BuildChartSeries
 * instead.
 */
using System.Globalization;
using System;
using System.Collections;
using System.Drawing;

internal partial class AxisScaleSolver
{
    /// <summary>
    /// Fills labels in descending order in every mode. The list is cleared first, so the caller can
    /// reuse it.
    /// </summary>
    private static void LayoutLabels(ChartLayout layout, int mode, double step, double minimum, double maximum, ArrayList labels, double dataMax, double dataMin, bool adjustMax, bool adjustMin, bool forceTrim)
    {
        ChartView view = layout.Model();
        IsValueToken(layout.Model());
        Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        labels.Clear();
        if (mode == 1)
        {
            double value = maximum;
            int digits = DrawingUtils.CountSignificantDigits(step);
            // Runs one step past the minimum. With maximum 10, minimum 0 and step 3, it yields 10,
            // 7, 4, 1, -2 and stops at -5 because 0 - (-5) = 5 is not below 3.
            while (value >= minimum || minimum - value < step)
            {
                // Rounding to the step's significant digits keeps repeated subtraction from
                // drifting, for example to 0.30000000000000004 with a step of 0.1.
                value = DrawingUtils.RoundToSignificantDigits(value, digits);
                // Without min adjustment, each value below BottomMargin is replaced by
                // BottomMargin, so several trailing entries can be equal.
                if (!adjustMin && value < layout.BottomMargin())
                {
                    labels.Add(layout.BottomMargin());
                }
                else
                {
                    labels.Add(value);
                }
                value -= step;
            }
            if (adjustMin)
            {
                // This sentinel is used only if the loop added nothing.
                double last = 2147483647.0;
                if (labels.Count > 0)
                {
                    last = (double)labels[labels.Count - 1];
                }
                // The last label lies more than a step below the data minimum. If the data covers
                // at most the fixed ratio of the span from maximum to the previous label, the last
                // label is dropped. With maximum 10, labels ending 1, -2 and dataMin 2:
                // (2-10)/(1-10) ≈ 0.889, so -2 is removed. A last label of zero is never touched.
                if (dataMin - last > step && last != 0.0)
                {
                    last += step;
                    if ((dataMin - maximum) / (last - maximum) <= 0.9523809523809523)
                    {
                        labels.RemoveAt(labels.Count - 1);
                    }
                }
                else if ((dataMin - maximum) / (last - maximum) > 0.9523809523809523 && last != 0.0)
                {
                    value = DrawingUtils.RoundToSignificantDigits(last - step, digits);
                    labels.Add(value);
                }
            }
        }
        else if (mode == 2)
        {
            double value = minimum;
            int digits = DrawingUtils.CountSignificantDigits(step);
            // Mirror of the mode 1 loop. It runs upward and ends one label beyond the maximum.
            while (value <= maximum || value < maximum + step)
            {
                value = DrawingUtils.RoundToSignificantDigits(value, digits);
                // Without max adjustment, values above LeftMargin are replaced by LeftMargin.
                if (!adjustMax && value > layout.LeftMargin())
                {
                    labels.Add(layout.LeftMargin());
                }
                else
                {
                    labels.Add(value);
                }
                value += step;
            }
            if (adjustMax)
            {
                double last = -2147483648.0;
                if (labels.Count > 0)
                {
                    last = (double)labels[labels.Count - 1];
                }
                // Same end rules as mode 1, applied to the top end relative to the minimum.
                if (last - dataMax > step && last != 0.0)
                {
                    last -= step;
                    if ((dataMax - minimum) / (last - minimum) <= 0.9523809523809523)
                    {
                        labels.RemoveAt(labels.Count - 1);
                    }
                }
                else if ((dataMax - minimum) / (last - minimum) > 0.9523809523809523 && last != 0.0)
                {
                    value = DrawingUtils.RoundToSignificantDigits(last + step, digits);
                    labels.Add(value);
                }
            }
            // Reversed so that mode 2 produces the same descending order as the other modes.
            labels.Reverse();
        }
        else
        {
            // Zero is included only when the maximum is at or above zero, or above -step.
            double value = 0.0;
            int digits = DrawingUtils.CountSignificantDigits(step);
            while (value <= maximum || value - maximum < step)
            {
                value = DrawingUtils.RoundToSignificantDigits(value, digits);
                labels.Add(value);
                value += step;
            }
            if (adjustMax)
            {
                double last = -2147483648.0;
                if (labels.Count > 0)
                {
                    last = (double)labels[labels.Count - 1];
                }
                // Unlike modes 1 and 2, there is no zero check here, and the ratio is measured
                // from dataMin rather than from the axis minimum.
                if (last - dataMax > step)
                {
                    last -= step;
                    if ((dataMax - dataMin) / (last - dataMin) <= 0.9523809523809523)
                    {
                        labels.RemoveAt(labels.Count - 1);
                    }
                }
                else if ((dataMax - dataMin) / (last - dataMin) > 0.9523809523809523)
                {
                    value = DrawingUtils.RoundToSignificantDigits(last + step, digits);
                    labels.Add(value);
                }
            }
            // After reversal, the positive half runs from high down to zero. The negative half is
            // then appended from -step downward, so the whole list stays descending.
            labels.Reverse();
            value = 0.0 - step;
            while (value >= minimum || minimum - value < step)
            {
                value = DrawingUtils.RoundToSignificantDigits(value, digits);
                labels.Add(value);
                value -= step;
            }
            if (adjustMin)
            {
                double last = 2147483647.0;
                if (labels.Count > 0)
                {
                    last = (double)labels[labels.Count - 1];
                }
                if (dataMin - last > step)
                {
                    last += step;
                    // The bottom-end ratio is measured from dataMax.
                    if ((dataMin - dataMax) / (last - dataMax) <= 0.9523809523809523)
                    {
                        labels.RemoveAt(labels.Count - 1);
                    }
                }
                else if ((dataMin - dataMax) / (last - dataMax) > 0.9523809523809523)
                {
                    value = DrawingUtils.RoundToSignificantDigits(last - step, digits);
                    labels.Add(value);
                }
            }
        }
        // Trimming needs at least two labels. Its extra count check keeps at least three labels
        // after a removal.
        if (labels.Count < 2)
        {
            return;
        }
        // Index 0 is the highest label. It is dropped when it sits at least one step above
        // dataMax, is non-zero, and max adjustment is on.
        if ((forceTrim || IsValueToken(view)) && (double)labels[0] >= dataMax + step && (double)labels[0] != 0.0 && adjustMax && labels.Count > 3)
        {
            labels.RemoveAt(0);
        }
        // The last index is the lowest label, trimmed by the matching rule against dataMin.
        if ((forceTrim || IsValueToken(view)) && (double)labels[labels.Count - 1] <= dataMin - step && (double)labels[labels.Count - 1] != 0.0 && adjustMin && labels.Count > 3)
        {
            labels.RemoveAt(labels.Count - 1);
        }
    }

    /// <summary>
    /// The count from GetLargestCount sets how many category labels are produced.
    /// </summary>
    internal static void LayoutRegions(Canvas canvas, ChartLayout layout, ArrayList labels, Rectangle bounds, PatternKind2 kind, ElementList series, bool flag)
    {
        labels.Clear();
        ChartView view = layout.Model();
        int count = GetLargestCount(series.InnerElements());
        // For these kinds, when not printing, the extremes are computed and the column layout of
        // the first series is used. Labels then stay empty of categories.
        if (IsDigitOrNewlineCode(kind) && !layout.isPrinting)
        {
            layout.CenterVertically();
            layout.PrintComments();
            double minimum;
            double maximum;
            bool hasValues = ComputeExtremes(series.InnerElements(), out minimum, out maximum, layout);
            LayoutColumn(canvas, layout, maximum, minimum, hasValues, labels, kind, bounds, true, series.ElementAt(0));
            return;
        }
        ElementList secondary = new ElementList(view);
        ElementList primary = new ElementList(view);
        double limit = 0.0;
        // When printing, groups with base type 60 are separated out. The ceiling of their maximum
        // becomes limit, which can stretch the numbering past count.
        if (layout.isPrinting)
        {
            foreach (ChartSeriesGroup group in series)
            {
                if (group.GetBaseType() != (PatternKind2)60)
                {
                    primary.AttachElement(group);
                }
                else
                {
                    secondary.AttachElement(group);
                }
            }
            layout.CenterVertically();
            layout.PrintComments();
            double lower;
            ComputeExtremes(secondary.InnerElements(), out lower, out limit, layout);
            limit = Math.Ceiling(limit);
        }
        else
        {
            primary = series;
        }
        // Must run before the PrimaryScale check, because it may set the scale to 2 and route the
        // layout to BuildChartSeries.
        CollectLabelValues(layout);
        if (layout.PrimaryScale() == (Orientation2)2)
        {
            BuildChartSeries(canvas, layout, bounds, kind, primary, flag);
            return;
        }
        ArrayList groups;
        // Connection selects the same group list that CollectLabelValues examined.
        if (layout.Connection() != 0)
        {
            groups = view.GetDataSeries().SecondGroups();
        }
        else
        {
            groups = view.GetDataSeries().FirstGroups();
        }
        if (groups.Count > 0)
        {
            // Takes at most count group values, even if more groups exist.
            for (int index = 0; index < groups.Count && index < count; index++)
            {
                TreeNode3 node = (TreeNode3)groups[index];
                labels.Add(node.Value);
            }
            for (int seriesIndex = 0; seriesIndex < primary.Count; seriesIndex++)
            {
                ChartSeriesGroup group = primary.ElementAt(seriesIndex);
                for (int pointIndex = 0; pointIndex < group.lcu().Count; pointIndex++)
                {
                    // Each point gets a 1-based weight equal to its position, which matches the
                    // category numbering.
                    group.lcu().ncx(pointIndex).Weight((pointIndex + 1));
                }
            }
        }
        else if (kind != (PatternKind2)44)
        {
            // With no named groups, categories are numbered 1 to count. Matching nodes are
            // appended to the list returned by the data series.
            for (int value = 1; value <= count; value++)
            {
                labels.Add(value);
                groups.Add(new TreeNode3(null, value));
            }
            if (layout.isPrinting)
            {
                // With count 5 and limit 8, labels 6, 7 and 8 are added too.
                for (int value = count + 1; value <= limit; value++)
                {
                    labels.Add(value);
                    groups.Add(new TreeNode3(null, value));
                }
            }
            for (int seriesIndex = 0; seriesIndex < primary.Count; seriesIndex++)
            {
                ChartSeriesGroup group = primary.ElementAt(seriesIndex);
                for (int pointIndex = 0; pointIndex < group.lcu().Count; pointIndex++)
                {
                    group.lcu().ncx(pointIndex).Weight((pointIndex + 1));
                }
            }
        }
        else
        {
            // For kind 44, the numbering follows the point count of the element found by
            // FindFirstByTag(0). No weights are assigned.
            for (int value = 1; value <= primary.FindFirstByTag(0).PointsRef().Count; value++)
            {
                labels.Add(value);
                groups.Add(new TreeNode3(null, value));
            }
        }
        layout.UpperLimit(1.0);
        if (layout.isPrinting)
        {
            // The lower limit is the larger of the category count and the printing limit.
            layout.LowerLimit(count > limit ? count : limit);
        }
        else
        {
            layout.LowerLimit(count);
        }
        layout.LowerBound(1.0);
        layout.UpperBound(layout.TopMargin() / 2.0);
    }

    /// <summary>
    /// Switches the primary scale to 2 when every category value is a plain number, boolean or
    /// date.
    /// </summary>
    private static void CollectLabelValues(ChartLayout layout)
    {
        // Acts only when the scale is still 0.
        if (layout.PrimaryScale() != 0)
        {
            return;
        }
        ChartView view = layout.Model();
        ArrayList groups;
        ArrayList[] buckets;
        if (layout.Connection() != 0)
        {
            groups = view.GetDataSeries().SecondGroups();
            buckets = view.GetDataSeries().SecondBuckets();
        }
        else
        {
            groups = view.GetDataSeries().FirstGroups();
            buckets = view.GetDataSeries().FirstBuckets();
        }
        // Bucketed data keeps its scale.
        if (buckets != null)
        {
            return;
        }
        if (groups.Count <= 0)
        {
            return;
        }
        TreeNode3 first = (TreeNode3)groups[0];
        // The first node must have a value and a name accepted by MatchesCriteriaText. Its own
        // value is not type-checked, because the loop starts at index 1.
        if (!first.HasValue() || !MatchesCriteriaText(first.GetName()))
        {
            return;
        }
        bool allNumeric = true;
        for (int index = 1; index < groups.Count; index++)
        {
            TreeNode3 node = (TreeNode3)groups[index];
            // Locked nodes do not affect the decision.
            if (node.IsLocked())
            {
                continue;
            }
            object value = node.Value;
            // A single null or empty-string value keeps the current scale.
            bool isEmpty = value == null || value.Equals("");
            if (isEmpty)
            {
                allNumeric = false;
                break;
            }
            TypeCode typeCode = Type.GetTypeCode(value.GetType());
            // Only these four type codes pass. An Int64, a Decimal or the string "5" fails.
            bool isNumber = typeCode == TypeCode.Boolean
                || typeCode == TypeCode.Int32
                || typeCode == TypeCode.Double
                || typeCode == TypeCode.DateTime;
            if (!isNumber)
            {
                allNumeric = false;
                break;
            }
        }
        if (allNumeric)
        {
            layout.PrimaryScale((Orientation2)2);
        }
    }
}
