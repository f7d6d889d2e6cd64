/*
 * Computes a lower and an upper value bound over a list of chart series and returns them through
 * out parameters, with a flag telling whether any data contributed. ComputeBounds sorts the
 * caller's list in place and then picks one of four rules from the first series' flags: running
 * totals across series at each sample index, separate positive and negative sums per index, those
 * sums as truncated percentages of the index's absolute total, or the plain minimum and maximum of
 * every point. ClassifyCollection supplies the sign of all values to the positive/negative rule.
 * HasOnlyKnownKinds and AllItemsSupported check each point's primary connector style against three
 * accepted kinds.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial struct ArrayConstantReader
{
    /// <summary>
    /// Returns true when at least one point set or touched the bounds; A_1 receives the lower bound
    /// and A_2 the upper.
    /// </summary>
    private static bool ComputeBounds(ArrayList A_0, out double A_1, out double A_2)
    {
        bool found = false;
        ChartSeriesComparer comparer = new ChartSeriesComparer();
        // The per-index loops below stop at the first series that lacks the first series' flag, so
        // only the leading run of series after this sort takes part.
        A_0.Sort(comparer);
        // Both bounds start at zero, and the two unary branches only ever widen them, so their
        // result always spans zero.
        A_1 = 0d;
        A_2 = 0d;
        // Indexing element 0 requires at least one series; ArrayList throws on an empty list.
        ChartSeries2 first = (ChartSeries2)A_0[0];

        if (first.IsFunctionStart())
        {
            if (first.IsRangeOperator())
            {
                int groupCount = MaxGroupWidth(A_0);
                bool isFirst = true;
                // Each pass sums the leading series at one sample index, from zero up to the count
                // MaxGroupWidth reports.
                for (int index = 0; index < groupCount; index++)
                {
                    double total = 0d;
                    for (int i = 0; i < A_0.Count; i++)
                    {
                        ChartSeries2 current = (ChartSeries2)A_0[i];
                        if (!current.IsFunctionStart())
                        {
                            break;
                        }
                        LayoutNode point = current.Points().GetSample(index);
                        // Null and expanded points add nothing to the running total and cannot
                        // move either bound.
                        if (point == null || point.GetIsExpanded())
                        {
                            continue;
                        }
                        // Every partial sum is a candidate bound: values 3 then -5 give totals 3
                        // and -2, so the bounds become -2 and 3.
                        total += point.GetWidthValue();
                        if (isFirst)
                        {
                            isFirst = false;
                            found = true;
                            A_1 = total;
                            A_2 = total;
                            continue;
                        }
                        if (total < A_1)
                        {
                            A_1 = total;
                        }
                        if (total > A_2)
                        {
                            A_2 = total;
                        }
                    }
                }
            }
            else
            {
                // The sign is computed over every series in the list, not just the leading run,
                // and decides which bound the first value of each index may set.
                int sign = ClassifyCollection(A_0);
                int groupCount = MaxGroupWidth(A_0);
                bool isFirst = true;
                for (int index = 0; index < groupCount; index++)
                {
                    double positiveSum = 0d;
                    double negativeSum = 0d;
                    bool hasPositive = false;
                    bool hasNegative = false;
                    bool firstInGroup = true;
                    for (int i = 0; i < A_0.Count; i++)
                    {
                        ChartSeries2 current = (ChartSeries2)A_0[i];
                        if (!current.IsFunctionStart())
                        {
                            break;
                        }
                        LayoutNode point = current.Points().GetSample(index);
                        if (point == null || point.GetIsExpanded())
                        {
                            continue;
                        }
                        double value = point.GetWidthValue();
                        if (isFirst)
                        {
                            isFirst = false;
                            firstInGroup = false;
                            found = true;
                            // With all values positive only the lower bound is seeded; with all
                            // negative only the upper; for mixed values both stay at zero.
                            if (sign == 1)
                            {
                                A_1 = value;
                            }
                            else if (sign == 2)
                            {
                                A_2 = value;
                            }
                        }
                        else if (firstInGroup)
                        {
                            // Later indexes let their first value lower A_1 (positive data) or
                            // raise A_2 (negative data), so for positive data A_1 ends as the
                            // smallest first value among all indexes.
                            firstInGroup = false;
                            if (sign == 1)
                            {
                                if (value < A_1)
                                {
                                    A_1 = value;
                                }
                            }
                            else if (sign == 2 && value > A_2)
                            {
                                A_2 = value;
                            }
                        }
                        if (value < 0d)
                        {
                            hasNegative = true;
                            negativeSum += value;
                        }
                        if (value > 0d)
                        {
                            hasPositive = true;
                            positiveSum += value;
                        }
                    }
                    // The sums then widen the bounds: positive values 2 and 4 at one index give
                    // positiveSum 6, raising A_2 to 6 while A_1 stays 2.
                    if (hasNegative && negativeSum < A_1)
                    {
                        A_1 = negativeSum;
                    }
                    if (hasPositive && positiveSum > A_2)
                    {
                        A_2 = positiveSum;
                    }
                }
            }
        }
        else if (first.IsUnaryOperator())
        {
            // This branch reports success even when no point contributes, leaving both bounds at
            // zero.
            found = true;
            if (first.IsStringOperator())
            {
                int groupCount = MaxGroupWidth(A_0);
                for (int index = 0; index < groupCount; index++)
                {
                    // lowest and highest start at zero, so they always include the baseline before
                    // any value is added.
                    double running = 0d;
                    double absoluteTotal = 0d;
                    double lowest = 0d;
                    double highest = 0d;
                    for (int i = 0; i < A_0.Count; i++)
                    {
                        ChartSeries2 current = (ChartSeries2)A_0[i];
                        if (!current.IsUnaryOperator())
                        {
                            break;
                        }
                        LayoutNode point = current.Points().GetSample(index);
                        // Only null points are skipped here; expanded points still count, unlike
                        // in the branches above.
                        if (point == null)
                        {
                            continue;
                        }
                        double value = point.GetWidthValue();
                        running += value;
                        absoluteTotal += Math.Abs(value);
                        if (running < lowest)
                        {
                            lowest = running;
                        }
                        if (running > highest)
                        {
                            highest = running;
                        }
                    }
                    // An index whose values are all zero or null is skipped, which also avoids
                    // dividing by zero.
                    if (absoluteTotal == 0d)
                    {
                        continue;
                    }
                    // The cast truncates toward zero: values 3 and -5 give running totals 3 and -2
                    // over an absolute total of 8, so lowest -2 gives -25 and highest 3 gives 37
                    // from 37.5.
                    int percent = (int)(100d * lowest / absoluteTotal);
                    if (percent < A_1)
                    {
                        A_1 = percent;
                    }
                    percent = (int)(100d * highest / absoluteTotal);
                    if (percent > A_2)
                    {
                        A_2 = percent;
                    }
                }
            }
            else
            {
                int groupCount = MaxGroupWidth(A_0);
                for (int index = 0; index < groupCount; index++)
                {
                    double absoluteTotal = 0d;
                    double positiveSum = 0d;
                    double negativeSum = 0d;
                    for (int i = 0; i < A_0.Count; i++)
                    {
                        ChartSeries2 current = (ChartSeries2)A_0[i];
                        if (!current.IsUnaryOperator())
                        {
                            break;
                        }
                        LayoutNode point = current.Points().GetSample(index);
                        if (point == null)
                        {
                            continue;
                        }
                        double value = point.GetWidthValue();
                        absoluteTotal += Math.Abs(value);
                        if (value < 0d)
                        {
                            negativeSum += value;
                        }
                        if (value > 0d)
                        {
                            positiveSum += value;
                        }
                    }
                    if (absoluteTotal == 0d)
                    {
                        continue;
                    }
                    // Values 3 and -5 give -62 from -62.5 for the negative share and 37 from 37.5
                    // for the positive share; each bound keeps the widest percentage over all
                    // indexes.
                    if ((int)(100d * negativeSum / absoluteTotal) < A_1)
                    {
                        A_1 = (int)(100d * negativeSum / absoluteTotal);
                    }
                    if ((int)(100d * positiveSum / absoluteTotal) > A_2)
                    {
                        A_2 = (int)(100d * positiveSum / absoluteTotal);
                    }
                }
            }
        }
        else
        {
            bool isFirst = true;
            // This branch walks every point of every series, with no stop at a series that differs
            // from the first.
            for (int i = 0; i < A_0.Count; i++)
            {
                SampleCollection2 points = ((ChartSeries2)A_0[i]).Points();
                for (int j = 0; j < points.Count; j++)
                {
                    LayoutNode point = points.GetSample(j);
                    if (point != null && point.GetIsExpanded())
                    {
                        continue;
                    }
                    // Text points (the flag the point builder sets for string values) mark that data
                    // exists, but their value never moves the bounds.
                    if (point != null && point.GetIsLocked())
                    {
                        found = true;
                        continue;
                    }
                    // A null point counts as the value zero and so can pull the bounds toward
                    // zero.
                    double value = point == null ? 0d : point.GetWidthValue();
                    // The first counted point seeds both bounds, so the range need not include
                    // zero here.
                    if (isFirst)
                    {
                        A_1 = value;
                        A_2 = value;
                        found = true;
                        isFirst = false;
                        continue;
                    }
                    if (value < A_1)
                    {
                        A_1 = value;
                    }
                    if (value > A_2)
                    {
                        A_2 = value;
                    }
                }
            }
        }
        return found;
    }

    /// <summary>
    /// Returns 1 when the non-zero values are all positive, 2 when they are all negative, and 3
    /// when both signs occur or every value is zero or null.
    /// </summary>
    internal static int ClassifyCollection(ArrayList A_0)
    {
        bool hasPositive = false;
        bool hasNegative = false;
        for (int i = 0; i < A_0.Count; i++)
        {
            SampleCollection2 points = ((ChartSeries2)A_0[i]).Points();
            for (int j = 0; j < points.Count; j++)
            {
                if (points.GetSample(j) == null)
                {
                    continue;
                }
                double value = points.GetSample(j).GetWidthValue();
                // Zero values set neither flag, so values 0 and 4 still classify as 1.
                if (value > 0d)
                {
                    hasPositive = true;
                }
                else if (value < 0d)
                {
                    hasNegative = true;
                }
            }
        }
        if (hasPositive && !hasNegative)
        {
            return 1;
        }
        if (!hasPositive && hasNegative)
        {
            return 2;
        }
        return 3;
    }

    /// <summary>
    /// Returns true as soon as any point's primary style is outside Zero, Span and Gap, and false
    /// when every point uses one of those three or the series has no points.
    /// </summary>
    public static bool HasOnlyKnownKinds(ChartSeries2 A_0)
    {
        SampleCollection2 points = A_0.Points();
        for (int i = 0; i < points.Count; i++)
        {
            ConnectorKind kind = points.GetSample(i).GetPrimaryStyle();
            if (kind != ConnectorKind.Zero && kind != ConnectorKind.Span && kind != ConnectorKind.Gap)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns false if any series holds a point with a style outside the three accepted kinds; an
    /// empty list yields true.
    /// </summary>
    public static bool AllItemsSupported(IList A_0)
    {
        for (int i = 0; i < A_0.Count; i++)
        {
            ChartSeries2 series = (ChartSeries2)A_0[i];
            if (HasOnlyKnownKinds(series))
            {
                return false;
            }
        }
        return true;
    }
}
