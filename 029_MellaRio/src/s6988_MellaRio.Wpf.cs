/*
 * Derives the minimum and maximum of a value axis from an ArrayList of DataSeries2 objects, and
 * classifies series by value sign and by point kind. ComputeBounds sorts the series and lets the
 * first one pick one of four rules: stacked line, other stacked, plain, or percent stacked. It
 * then walks the points by index, either column by column or series by series. The other stacked
 * rule calls ClassifyCategory to decide how each column's first value seeds the bounds.
 * AllItemsValid applies CheckEntryFlags to each series in turn and fails on the first one that
 * reports a point of another kind.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial struct LayoutSolver
{
    /// <summary>
    /// 获取数值轴的最值.
    /// Acquiring the min and max of value.
    /// </summary>
    /// <param name="A_0">数据序列集合. (Serie collection.)</param>
    /// <param name="A_1">最小值. (Min.)</param>
    /// <param name="A_2">最大值. (Max.)</param>
    /// <returns>是否取得数值. (Whether a value was found.)</returns>
    private static bool ComputeBounds(ArrayList A_0, out double A_1, out double A_2)
    {
        bool found = false;
        ItemComparer lgCompare = new ItemComparer();

        // Sorting happens in place, so the caller's list order changes. After sorting, index 0
        // selects the rule below, and each per-column loop stops at the first series whose
        // stacking kind differs.
        A_0.Sort(lgCompare);

        // Both bounds default to 0, which is what the caller receives whenever found stays false.
        A_1 = 0;
        A_2 = 0;

        // An empty list fails here, because the ArrayList indexer throws for index 0.
        DataSeries2 arrSerie = (DataSeries2)A_0[0];// the first serie decides how the values are stacked

        if (arrSerie.IsStacked())
        {
            if (arrSerie.IsStackedLine())
            {
                // MaxChildCount gives how many point indices to visit; points that are null or
                // empty at an index are skipped.
                int count = MaxChildCount(A_0);
                bool first = true;

                for (int j = 0; j < count; j++)
                {
                    // The running sum is the stacked height after each series, so every
                    // intermediate height counts: column values 2, 3, -1 give heights 2, 5, 4, and
                    // for the first column the bounds become 2 and 5.
                    double sum = 0;

                    for (int i = 0; i < A_0.Count; i++)
                    {
                        DataSeries2 serie = (DataSeries2)A_0[i];
                        if (!serie.IsStacked())
                            break;

                        DataPoint point = serie.GetPoints().GetPoint(j);
                        if (point == null || point.IsEmpty())
                            continue;

                        sum += point.ModelGet();

                        // The first height found seeds both bounds, so the 0 defaults do not leak
                        // into the range.
                        if (first)
                        {
                            first = false;
                            found = true;
                            A_1 = sum;
                            A_2 = sum;
                            continue;
                        }

                        if (sum < A_1)
                            A_1 = sum;
                        if (sum > A_2)
                            A_2 = sum;
                    }
                }

                // found stays false only when every visited stacked point is null or empty.
                return found;
            }
            else
            {
                // 1 means no negative values, 2 means no positive ones, and 3 means mixed signs or
                // none; the result decides which bound a column's first value may move.
                int chartType = ClassifyCategory(A_0);
                int count = MaxChildCount(A_0);
                bool first = true;

                for (int j = 0; j < count; j++)
                {
                    double positive = 0;
                    double negative = 0;
                    bool hasPositive = false;
                    bool hasNegative = false;
                    bool firstInColumn = true;

                    for (int i = 0; i < A_0.Count; i++)
                    {
                        DataSeries2 serie = (DataSeries2)A_0[i];
                        if (!serie.IsStacked())
                            break;

                        DataPoint point = serie.GetPoints().GetPoint(j);
                        if (point == null || point.IsEmpty())
                            continue;

                        double value = point.ModelGet();

                        // The very first value overall seeds A_1 for all-positive data or A_2 for
                        // all-negative data. With mixed signs nothing is seeded, both bounds keep
                        // 0, and the range spans zero.
                        if (first)
                        {
                            first = false;
                            firstInColumn = false;
                            found = true;

                            if (chartType == 1)
                                A_1 = value;
                            else if (chartType == 2)
                                A_2 = value;
                        }
                        else if (firstInColumn)
                        {
                            firstInColumn = false;

                            // The first value of each later column can only push the seeded bound
                            // outward, so for all-positive data the smallest bottom segment
                            // becomes the minimum.
                            if (chartType == 1)
                            {
                                if (value < A_1)
                                    A_1 = value;
                            }
                            else if (chartType == 2)
                            {
                                if (value > A_2)
                                    A_2 = value;
                            }
                        }

                        if (value < 0)
                        {
                            hasNegative = true;
                            negative += value;
                        }
                        if (value > 0)
                        {
                            hasPositive = true;
                            positive += value;
                        }
                    }

                    // Positive and negative values stack separately, and the column totals extend
                    // the bounds. For all-positive columns 4, 6 and 3, 5, A_1 becomes 3 and A_2
                    // becomes 10.
                    if (hasNegative && negative < A_1)
                        A_1 = negative;
                    if (hasPositive && positive > A_2)
                        A_2 = positive;
                }

                return found;
            }
        }
        else if (!arrSerie.IsPercentStacked())
        {
            bool first = true;

            for (int i = 0; i < A_0.Count; i++)
            {
                PointCollection points = ((DataSeries2)A_0[i]).GetPoints();

                for (int j = 0; j < points.Count; j++)
                {
                    DataPoint point = points[j];

                    // Empty points are ignored, and excluded points mark a value as found without
                    // moving the bounds.
                    if (point != null && point.IsEmpty())
                        continue;

                    if (point != null && point.IsExcluded())
                    {
                        found = true;
                        continue;
                    }

                    // A null point counts as 0, so it can pull either bound toward zero.
                    double value = point == null ? 0d : point.ModelGet();

                    if (first)
                    {
                        A_1 = value;
                        A_2 = value;
                        found = true;
                        first = false;
                        continue;
                    }

                    if (value < A_1)
                        A_1 = value;
                    if (value > A_2)
                        A_2 = value;
                }
            }

            return found;
        }
        else
        {
            // Percent stacking always reports found, and both bounds start from 0, so the result
            // always includes 0. Null points are skipped here, but empty ones are not.
            found = true;

            if (arrSerie.IsPercentStackedLine())
            {
                int count = MaxChildCount(A_0);

                for (int j = 0; j < count; j++)
                {
                    double sum = 0;
                    double total = 0;
                    // lowest and highest start at 0, so each column's range of running sums
                    // includes the baseline.
                    double lowest = 0;
                    double highest = 0;

                    for (int i = 0; i < A_0.Count; i++)
                    {
                        DataSeries2 serie = (DataSeries2)A_0[i];
                        if (!serie.IsPercentStacked())
                            break;

                        DataPoint point = serie.GetPoints().GetPoint(j);
                        if (point == null)
                            continue;

                        double avg = point.ModelGet();
                        sum += avg;
                        total += System.Math.Abs(avg);

                        if (sum < lowest)
                            lowest = sum;
                        if (sum > highest)
                            highest = sum;
                    }

                    // A column whose values are all zero or missing is skipped, which avoids
                    // dividing by a zero total.
                    if (total == 0)
                        continue;

                    // Casting to int truncates toward zero. For values 50 and -150 the running
                    // sums are 50 and -100 and the total is 200, giving -50 and 25.
                    int percent = (int)(100d * lowest / total);
                    if (percent < A_1)
                        A_1 = percent;

                    percent = (int)(100d * highest / total);
                    if (percent > A_2)
                        A_2 = percent;
                }
            }
            else
            {
                int count = MaxChildCount(A_0);

                for (int j = 0; j < count; j++)
                {
                    double total = 0;
                    double positive = 0;
                    double negative = 0;

                    for (int i = 0; i < A_0.Count; i++)
                    {
                        DataSeries2 serie = (DataSeries2)A_0[i];
                        if (!serie.IsPercentStacked())
                            break;

                        DataPoint point = serie.GetPoints().GetPoint(j);
                        if (point == null)
                            continue;

                        double value = point.ModelGet();
                        total += System.Math.Abs(value);

                        if (value < 0)
                            negative += value;
                        if (value > 0)
                            positive += value;
                    }

                    if (total == 0)
                        continue;

                    // For values 30, -10 and 60 the total is 100, so the negative share is -10 and
                    // the positive share is 90.
                    if ((int)(100d * negative / total) < A_1)
                        A_1 = (int)(100d * negative / total);

                    if ((int)(100d * positive / total) > A_2)
                        A_2 = (int)(100d * positive / total);
                }
            }

            return found;
        }
    }

    /// <summary>
    /// 检测数据序列的数值符号.
    /// Examine the sign of the serie values.
    /// </summary>
    /// <param name="A_0">数据序列集合. (Serie collection.)</param>
    /// <returns>1:数值均为正;2:数值均为负;3:其他.(1:All values positive;2:All values negative;3:Otherwise.)</returns>
    internal static int ClassifyCategory(ArrayList A_0)
    {
        // These two flags record whether any positive or any negative value appears among all
        // points of all series.
        bool xy = false;
        bool tyu = false;

        for (int i = 0; i < A_0.Count; i++)
        {
            PointCollection uio = ((DataSeries2)A_0[i]).GetPoints();
            for (int j = 0; j < uio.Count; j++)
            {
                if (uio[j] == null)
                    continue;

                double val227 = uio[j].ModelGet();
                if (val227 > 0)
                {
                    xy = true;
                    continue;
                }
                if (val227 < 0)
                {
                    tyu = true;
                }
            }
        }

        // Zeros and null points set neither flag, so a list holding only zeros, or no points at
        // all, yields 3 just like mixed signs.
        if (xy && tyu)
            return 3;

        if (xy)
            return 1;

        if (tyu)
            return 2;

        return 3;
    }

    /// <summary>
    /// 检测序列中是否含有其他类型的数据点.Examine whether the serie holds a point of another kind.
    /// </summary>
    /// <param name="A_0">序列对象.(Serie object.)</param>
    /// <returns>含有其他类型的数据点.(The serie holds a point of another kind.)</returns>
    public static bool CheckEntryFlags(DataSeries2 A_0)
    {
        // Returns true at the first point whose kind is not Text, Error or Empty. A series with no
        // points, or with only those kinds, yields false.
        PointCollection uio = A_0.GetPoints();
        for (int i = 0; i < uio.Count; i++)
        {
            ElementKind kind = uio[i].DiagramType();
            if (kind == ElementKind.Text || kind == ElementKind.Error || kind == ElementKind.Empty)
                continue;
            else
                return true;
        }
        return false;
    }

    /// <summary>
    /// 检测序列是否均不含其他类型的数据点.
    /// Examine whether no serie holds a point of another kind.
    /// </summary>
    /// <param name="A_0">序列集合.(Serie list.)</param>
    /// <returns>均不含其他类型的数据点. (No serie holds a point of another kind.)</returns>
    public static bool AllItemsValid(IList A_0)
    {
        int i = 0;
        // Series are checked in order, and false is returned at the first one for which
        // CheckEntryFlags is true. An empty list yields true.
        while (i < A_0.Count)
        {
            DataSeries2 aocl = (DataSeries2)A_0[i];
            if (!CheckEntryFlags(aocl))
            {
                i += 1;
                continue;
            }
            return false;
        }
        return true;
    }
}
