/*
 * Computes the minimum and maximum axis values for a list of chart series groups. ComputeBounds
 * sorts the list in place and then branches on the first group's type. Numeric types sum values
 * per data index, either as a running total or as separate positive and negative sums. Formula
 * types turn per-index sums into whole-number percentages of the absolute total, and every other
 * type takes a plain minimum and maximum over all samples. ClassifyRows supplies the sign pattern
 * that the non-bool numeric branch uses to seed its bounds. ComputeExtremes widens each group's
 * range by per-entry extents and lets the layout replace either end.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class AxisScaleSolver
{
    /// <summary>
    /// Requires a non-empty list, because charts[0] is read after sorting. The sort reorders the
    /// caller's ArrayList, so the caller sees the new order. Returns true once a numeric or formula
    /// first group is found, or once the plain branch meets any sample it does not skip.
    /// </summary>
    private static bool ComputeBounds(ArrayList charts, out double minValue, out double maxValue, ChartLayout rectangle)
    {
        bool hasBounds = false;
        RowOrderComparer chartComparer = new RowOrderComparer();
        charts.Sort(chartComparer);
        // Out parameters must be set on every path. These zeros remain the result when no value
        // ever replaces them.
        minValue = 0.0;
        maxValue = 0.0;
        ChartSeriesGroup mainChart = (ChartSeriesGroup)charts[0];
        if (mainChart.IsNumericType())
        {
            hasBounds = true;
            if (mainChart.IsBoolType())
            {
                // Walks every data index up to the longest group's count. Null items at an index
                // are skipped, so shorter groups simply add nothing there.
                int sheetDataCountTotal = GetLargestCount(charts);
                for (int sheetDataCounter = 0; sheetDataCounter < sheetDataCountTotal; sheetDataCounter++)
                {
                    double runningTotal = 0.0;
                    for (int i = 0; i < charts.Count; i++)
                    {
                        ChartSeriesGroup bar = (ChartSeriesGroup)charts[i];
                        // Stops at the first non-numeric group, so any groups after it are ignored
                        // even if they are numeric.
                        if (!bar.IsNumericType())
                            break;

                        ShapeElement valObject = bar.GetValues().GetItem(sheetDataCounter);
                        if (valObject == null)
                            continue;

                        // When the layout is updating, Padding() is used instead of the width
                        // value. The bounds are converted with Log10Value at the end.
                        double val = rectangle.IsUpdating() ? valObject.Padding() : valObject.GetWidthValue();
                        if (mainChart.NextToken() == PatternKind2.Absolute)
                            val = Math.Abs(val);

                        // Bounds follow every intermediate running total, not only the final one.
                        // Example: values 3, -5, 4 give totals 3, -2, 2, so the bounds are -2 and
                        // 3.
                        runningTotal += val;
                        // Only the first group's value at index 0 seeds the bounds. If that item
                        // is null, the bounds start from 0 instead.
                        if (i == 0 && sheetDataCounter == 0)
                        {
                            minValue = runningTotal;
                            maxValue = runningTotal;
                        }
                        else
                        {
                            if (runningTotal < minValue)
                                minValue = runningTotal;
                            if (runningTotal > maxValue)
                                maxValue = runningTotal;
                        }
                    }
                }
            }
            else
            {
                // 1 means only positive values were seen, 2 means only negative values, and 3
                // means both or neither.
                int barDirection = ClassifyRows(charts, rectangle);
                int sheetDataCountTotal = GetLargestCount(charts);
                for (int sheetDataCounter = 0; sheetDataCounter < sheetDataCountTotal; sheetDataCounter++)
                {
                    double totalPositive = 0.0;
                    double totalNegative = 0.0;
                    bool deltaUp = false;
                    bool deltaDown = false;
                    for (int i = 0; i < charts.Count; i++)
                    {
                        ChartSeriesGroup bar = (ChartSeriesGroup)charts[i];
                        if (!bar.IsNumericType())
                            break;

                        ShapeElement valObject = bar.GetValues().GetItem(sheetDataCounter);
                        if (valObject == null)
                            continue;

                        double val = rectangle.IsUpdating() ? valObject.Padding() : valObject.GetWidthValue();
                        // The first group seeds the minimum when all values are positive and the
                        // maximum when all are negative. This lets the axis start away from zero
                        // on that side. In the mixed case (3) both bounds start at 0, so zero
                        // stays in range.
                        if (i == 0)
                        {
                            if (barDirection == 1)
                            {
                                if (sheetDataCounter == 0 || val < minValue)
                                    minValue = val;
                            }
                            else if (barDirection == 2)
                            {
                                if (sheetDataCounter == 0 || val > maxValue)
                                    maxValue = val;
                            }
                        }

                        // Positive and negative values are summed apart, so each index has an
                        // upward pile and a downward pile. Example: 4, -3 and 2 give a positive
                        // total of 6 and a negative total of -3.
                        if (val < 0.0)
                        {
                            deltaDown = true;
                            totalNegative += val;
                        }
                        else if (val > 0.0)
                        {
                            deltaUp = true;
                            totalPositive += val;
                        }
                    }

                    // The flags ensure that only indices that actually had a negative or positive
                    // value can move that bound.
                    if (deltaDown && totalNegative < minValue)
                        minValue = totalNegative;
                    if (deltaUp && totalPositive > maxValue)
                        maxValue = totalPositive;
                }
            }

            // Log10Value is applied only after all summing, so the sums themselves are taken on
            // the linear values.
            if (rectangle.IsUpdating())
            {
                maxValue = DrawingUtils.Log10Value(maxValue);
                minValue = DrawingUtils.Log10Value(minValue);
            }

            return hasBounds;
        }

        if (mainChart.IsFormulaType())
        {
            hasBounds = true;
            if (mainChart.IsDateType())
            {
                int sheetDataCountTotal = GetLargestCount(charts);
                for (int sheetDataCounter = 0; sheetDataCounter < sheetDataCountTotal; sheetDataCounter++)
                {
                    double runningTotal = 0.0;
                    double absoluteTotal = 0.0;
                    // Lowest and highest totals start at 0, so every index's percentage range
                    // includes 0.
                    double lowestTotal = 0.0;
                    double highestTotal = 0.0;
                    for (int i = 0; i < charts.Count; i++)
                    {
                        ChartSeriesGroup bar = (ChartSeriesGroup)charts[i];
                        if (!bar.IsFormulaType())
                            break;

                        ShapeElement valObject = bar.GetValues().GetItem(sheetDataCounter);
                        if (valObject == null)
                            continue;

                        double val = valObject.GetWidthValue();
                        // The AbsolutePercent kind makes every value count as positive.
                        if (mainChart.NextToken() == PatternKind2.AbsolutePercent)
                            val = Math.Abs(val);

                        runningTotal += val;
                        absoluteTotal += Math.Abs(val);
                        if (runningTotal < lowestTotal)
                            lowestTotal = runningTotal;
                        if (runningTotal > highestTotal)
                            highestTotal = runningTotal;
                    }

                    // An index whose values are all zero or null would divide by zero, so it is
                    // skipped.
                    if (absoluteTotal == 0.0)
                        continue;

                    // The cast truncates toward zero. Example: values 3 and -1 give running totals
                    // 3 and 2 and an absolute total of 4. That yields percents 0 and 75, and a
                    // lowest of -12.5 would become -12.
                    int percent = (int)(100.0 * lowestTotal / absoluteTotal);
                    if (percent < minValue)
                        minValue = percent;
                    percent = (int)(100.0 * highestTotal / absoluteTotal);
                    if (percent > maxValue)
                        maxValue = percent;
                }
            }
            else
            {
                int sheetDataCountTotal = GetLargestCount(charts);
                for (int sheetDataCounter = 0; sheetDataCounter < sheetDataCountTotal; sheetDataCounter++)
                {
                    double absoluteTotal = 0.0;
                    double totalPositive = 0.0;
                    double totalNegative = 0.0;
                    for (int i = 0; i < charts.Count; i++)
                    {
                        ChartSeriesGroup bar = (ChartSeriesGroup)charts[i];
                        if (!bar.IsFormulaType())
                            break;

                        ShapeElement valObject = bar.GetValues().GetItem(sheetDataCounter);
                        if (valObject == null)
                            continue;

                        double val = valObject.GetWidthValue();
                        absoluteTotal += Math.Abs(val);
                        if (val < 0.0)
                            totalNegative += val;
                        else if (val > 0.0)
                            totalPositive += val;
                    }

                    if (absoluteTotal == 0.0)
                        continue;

                    // Example: values 6 and -2 give an absolute total of 8, so the negative pile
                    // is -25 percent and the positive pile is 75 percent.
                    if ((int)(100.0 * totalNegative / absoluteTotal) < minValue)
                        minValue = (int)(100.0 * totalNegative / absoluteTotal);
                    if ((int)(100.0 * totalPositive / absoluteTotal) > maxValue)
                        maxValue = (int)(100.0 * totalPositive / absoluteTotal);
                }
            }

            return hasBounds;
        }

        // Fallback for other types: a plain minimum and maximum over every sample of every group,
        // with no stop on group type.
        bool isFirstValue = true;
        for (int barIndex = 0; barIndex < charts.Count; barIndex++)
        {
            SampleCollection values = ((ChartSeriesGroup)charts[barIndex]).GetValues();
            for (int i = 0; i < values.Count; i++)
            {
                var valObject = values.GetSample(i);
                if (valObject != null)
                {
                    // Pinned samples are skipped entirely and do not affect the return value.
                    if (valObject.GetIsPinned())
                        continue;

                    // Dirty samples make the result true without giving a value, so the method can
                    // return true with bounds of 0 and 0.
                    if (valObject.GetIsDirty())
                    {
                        hasBounds = true;
                        continue;
                    }
                }

                // A null sample counts as 0 and seeds or stretches the range to include zero.
                double val = valObject == null ? 0.0 : valObject.GetWidthValue();
                if (isFirstValue)
                {
                    minValue = val;
                    maxValue = val;
                    hasBounds = true;
                    isFirstValue = false;
                }
                else
                {
                    if (val < minValue)
                        minValue = val;
                    if (val > maxValue)
                        maxValue = val;
                }
            }
        }

        return hasBounds;
    }

    /// <summary>
    /// Scans every item of every group, with no stop on type, using the same Padding or width
    /// choice as ComputeBounds. Zero and null items are ignored. Returns 1 for only positive
    /// values, 2 for only negative values, and 3 for both, or when no nonzero value exists.
    /// </summary>
    internal static int ClassifyRows(ArrayList charts, ChartLayout rectangle)
    {
        bool barDirCol = false;
        bool barDirBar = false;
        int dataCount;

        for (dataCount = 0; dataCount < charts.Count; dataCount++)
        {
            SampleCollection values = ((ChartSeriesGroup)charts[dataCount]).GetValues();
            for (int i = 0; i < values.Count; i++)
            {
                ShapeElement val = values.GetItem(i);
                if (val == null)
                    continue;

                double valDouble = rectangle.IsUpdating() ? val.Padding() : val.GetWidthValue();
                if (valDouble > 0)
                    barDirCol = true;
                else if (valDouble < 0)
                    barDirBar = true;
            }
        }

        if (barDirCol)
            return barDirBar ? 3 : 1;
        if (barDirBar)
            return 2;

        return 3;
    }

    /// <summary>
    /// Computes bounds from GetScaleFactor values rather than width values. The result comes from
    /// AllItemsSatisfy, not from whether any sample was found.
    /// </summary>
    private static bool ComputeExtremes(IList charts, out double minValue, out double maxValue, ChartLayout rectangle)
    {
        // These int-range sentinels are beaten by any group's range. With an empty list they are
        // returned unless the layout overrides them.
        minValue = 2147483647.0;
        maxValue = -2147483648.0;

        for (int barIndex = 0; barIndex < charts.Count; barIndex++)
        {
            ChartSeriesGroup barOrLine = (ChartSeriesGroup)charts[barIndex];
            SampleCollection barOrLineValues = barOrLine.GetValues();

            double barOrLineValueMin = 2147483647.0;
            double barOrLineValueMax = -2147483648.0;

            bool isFirstValue = true;
            for (int i = 0; i < barOrLineValues.Count; i++)
            {
                var valObject = barOrLineValues.GetSample(i);
                if (valObject == null || valObject.GetIsDirty())
                    continue;

                double value = valObject.GetScaleFactor();

                // The first usable value seeds both ends. The comparisons after it then leave that
                // value unchanged.
                if (isFirstValue)
                {
                    barOrLineValueMin = value;
                    barOrLineValueMax = value;

                    isFirstValue = false;
                }

                if (value < barOrLineValueMin)
                    barOrLineValueMin = value;
                if (value > barOrLineValueMax)
                    barOrLineValueMax = value;
            }

            // A group with no usable samples contributes 0 to 0, which pulls the overall range to
            // include zero.
            if (isFirstValue)
            {
                barOrLineValueMin = 0.0;
                barOrLineValueMax = 0.0;
            }

            double plusExtent = 0.0;
            double minusExtent = 0.0;
            // Only entries whose view options report a mode count. Because both extents start at
            // 0, negative offsets or zooms never shrink the range.
            for (int errIndex = 0; errIndex < barOrLine.GetEntries().Count; errIndex++)
            {
                PageView errBar = barOrLine.GetEntries().GetEntry(errIndex);
                if (errBar.GetViewOptions().HasMode())
                {
                    if (errBar.GetOffsetX() > plusExtent)
                    {
                        plusExtent = errBar.GetOffsetX();
                    }
                    if (errBar.GetZoom() > minusExtent)
                    {
                        minusExtent = errBar.GetZoom();
                    }
                }
            }

            // Example: a range of 2 to 10 with a largest Zoom of 1.5 and a largest OffsetX of 3
            // becomes 0.5 to 13.
            barOrLineValueMin -= minusExtent;
            barOrLineValueMax += plusExtent;

            if (barOrLineValueMin < minValue)
                minValue = barOrLineValueMin;

            if (barOrLineValueMax > maxValue)
                maxValue = barOrLineValueMax;
        }

        // When PrintComments is false, the computed minimum is discarded for BottomMargin. Only
        // this override goes through Log10Value, not the computed values.
        if (!rectangle.PrintComments())
        {
            minValue = rectangle.IsUpdating() ? DrawingUtils.Log10Value(rectangle.BottomMargin()) : rectangle.BottomMargin();
        }

        // Likewise, the maximum is replaced by LeftMargin when CenterVertically is false.
        if (!rectangle.CenterVertically())
        {
            maxValue = rectangle.IsUpdating() ? DrawingUtils.Log10Value(rectangle.LeftMargin()) : rectangle.LeftMargin();
        }

        return AllItemsSatisfy(charts);
    }
}
