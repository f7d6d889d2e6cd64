/*
 * Grows an axis's tick list so error bars fit inside it, sets axis anchor panes from two flags,
 * and builds one entry for each series. BuildSeries walks the sorted series and their points. For
 * each point it works out plus and minus extents, moving the point to its stack position for
 * stacked patterns, and adds ticks to axis.values above or below the axis's current bounds.
 * TraverseChildren sends a horizontal and a vertical flag to four axes of a PagePreview through
 * ApplyNodeFlags, which picks a Pane from the cross axis's State and may mirror it.
 * PopulateEntries adds a CellTextStyle for each series into the collection returned by GetShadow.
 */
using System;
using System.Collections;

internal partial struct ArrayConstantReader
{
    /// <summary>
    /// Changes axis.values in place, at both ends. The bounds are read from the axis again for
    /// every point, so the order of series and points matters.
    /// </summary>
    private static void BuildSeries(LogarithmicAxis axis, SegmentCollection segments)
    {
        ArrayList values = axis.values;
        // Stacked and PercentStacked modes take error bars from FillFormat and values from
        // GetWidthValue. Other modes use BorderFormat and GetScaleFactor.
        bool stacked = axis.Mode2() == ElementKind.Stacked || axis.Mode2() == ElementKind.PercentStacked;

        // The stacking sums below count only series that come earlier in this sorted order.
        IList seriesList = segments.GetSortedCopy();
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
            PatternKind2 pattern = series.LastToken();
            ChartSeries4 errorBars = stacked ? series.FillFormat() : series.BorderFormat();
            // A series with no error-bar format, or with Kind None, adds no ticks.
            if (errorBars == null || errorBars.Kind() == ChartKind.None)
            {
                continue;
            }

            for (int pointIndex = 0; pointIndex < series.Points().Count; pointIndex++)
            {
                LayoutNode point = series.Points().GetSample(pointIndex);
                double value = stacked ? point.GetWidthValue() : point.GetScaleFactor();
                double plus = 0.0;
                double minus = 0.0;

                // Bounds kinds not listed leave plus and minus at 0, so none of the tick branches
                // below runs for that point.
                switch (errorBars.Bounds())
                {
                    case StepKind2.Custom:
                        // Custom reads this point's own entry. A list too short to have one gives
                        // 0 for that side.
                        plus = errorBars.Items().Count > pointIndex
                            ? errorBars.ConvertToDouble(errorBars.Items()[pointIndex])
                            : 0.0;
                        minus = errorBars.Values().Count > pointIndex
                            ? errorBars.ConvertToDouble(errorBars.Values()[pointIndex])
                            : 0.0;
                        break;
                    case StepKind2.FixedValue:
                        plus = errorBars.Weight();
                        minus = plus;
                        break;
                    case StepKind2.Percentage:
                        // Percentage scales by magnitude, so Weight 10 on value -40 gives plus =
                        // minus = 4.
                        plus = errorBars.Weight() * Math.Abs(value) / 100.0;
                        minus = errorBars.Weight() * Math.Abs(value) / 100.0;
                        break;
                }

                // Moves the point to the top of its stack. Earlier series add to the total only
                // when they share the point's sign, with zero counted as non-positive. Earlier
                // values 5 and -3 with value 4 give a total of 9.
                if (stacked && (pattern == PatternKind2.StackedBar || pattern == PatternKind2.StackedColumn))
                {
                    double total = value;
                    for (int previousIndex = 0; previousIndex < seriesIndex; previousIndex++)
                    {
                        // GetSample can return null when an earlier series has no point at this
                        // index; that series is skipped.
                        LayoutNode previous = ((ChartSeries2)seriesList[previousIndex]).Points().GetSample(pointIndex);
                        if (previous == null)
                        {
                            continue;
                        }

                        double previousValue = previous.GetWidthValue();
                        if (previousValue > 0.0 && value > 0.0)
                        {
                            total += previousValue;
                        }

                        if (previousValue <= 0.0 && value <= 0.0)
                        {
                            total += previousValue;
                        }
                    }

                    value = total;
                }
                else if (stacked && (pattern == PatternKind2.PercentStackedBar || pattern == PatternKind2.PercentStackedColumn))
                {
                    double total = value;
                    double absoluteSum = 0.0;
                    for (int previousIndex = 0; previousIndex < seriesIndex; previousIndex++)
                    {
                        LayoutNode previous = ((ChartSeries2)seriesList[previousIndex]).Points().GetSample(pointIndex);
                        if (previous == null)
                        {
                            continue;
                        }

                        double previousValue = previous.GetWidthValue();
                        if (previousValue > 0.0 && value > 0.0)
                        {
                            total += previousValue;
                        }

                        if (previousValue <= 0.0 && value <= 0.0)
                        {
                            total += previousValue;
                        }
                    }

                    // The divisor sums absolute values over all series, including this one and
                    // later ones. With values 30, 10 and -10 and this series second, total is 40,
                    // absoluteSum is 50 and value becomes 80. Plus and minus are rescaled by the
                    // same factor.
                    for (int otherIndex = 0; otherIndex < seriesList.Count; otherIndex++)
                    {
                        LayoutNode other = ((ChartSeries2)seriesList[otherIndex]).Points().GetSample(pointIndex);
                        if (other == null)
                        {
                            continue;
                        }

                        double otherValue = other.GetWidthValue();
                        absoluteSum += Math.Abs(otherValue);
                    }

                    value = total * 100.0 / absoluteSum;
                    minus = minus * 100.0 / absoluteSum;
                    plus = plus * 100.0 / absoluteSum;
                }

                // A positive minus reaching LeftMargin() adds ticks upward from LeftMargin() in
                // steps of TopMargin(), up to one step past minus + value. LeftMargin 100,
                // TopMargin 20, value 90 and minus 25 insert only 120, since 140 exceeds 135.
                if (minus > 0.0 && minus + value >= axis.LeftMargin()
                    && (errorBars.Kind() == ChartKind.Both || errorBars.Kind() == ChartKind.Minus))
                {
                    double tick = axis.LeftMargin() + axis.TopMargin();
                    while (tick <= minus + value + axis.TopMargin())
                    {
                        // Each tick is inserted at index 0, so the front of the list ends up
                        // holding the largest new tick.
                        values.Insert(0, tick);
                        tick += axis.TopMargin();
                    }

                    // The guard above makes the first tick pass the loop test, so values[0] is
                    // always a tick inserted here.
                    axis.Offset((double)values[0]);
                }

                // A negative plus is handled like a positive minus, using its magnitude above the
                // value.
                if (plus < 0.0 && -plus + value >= axis.LeftMargin()
                    && (errorBars.Kind() == ChartKind.Both || errorBars.Kind() == ChartKind.Plus))
                {
                    double tick = axis.LeftMargin() + axis.TopMargin();
                    while (tick <= -plus + value + axis.TopMargin())
                    {
                        values.Insert(0, tick);
                        tick += axis.TopMargin();
                    }

                    axis.Offset((double)values[0]);
                }

                // A positive plus reaching BottomMargin() appends ticks downward in steps of
                // TopMargin(). BottomMargin 0, TopMargin 20, value 10 and plus 15 append -20, stop
                // at -40, then pass -20 to BottomMargin.
                if (plus > 0.0 && value - plus <= axis.BottomMargin()
                    && (errorBars.Kind() == ChartKind.Both || errorBars.Kind() == ChartKind.Plus))
                {
                    double tick = axis.BottomMargin() - axis.TopMargin();
                    while (tick >= value - plus - axis.TopMargin())
                    {
                        // Appending keeps the smallest new tick at the end of the list, which is
                        // the value read afterward.
                        values.Add(tick);
                        tick -= axis.TopMargin();
                    }

                    axis.BottomMargin((double)values[values.Count - 1]);
                }

                // A negative minus mirrors the positive-plus case below the value.
                if (minus < 0.0 && value + minus <= axis.BottomMargin()
                    && (errorBars.Kind() == ChartKind.Both || errorBars.Kind() == ChartKind.Minus))
                {
                    double tick = axis.BottomMargin() - axis.TopMargin();
                    while (tick >= value + minus - axis.TopMargin())
                    {
                        values.Add(tick);
                        tick -= axis.TopMargin();
                    }

                    axis.BottomMargin((double)values[values.Count - 1]);
                }
            }
        }
    }

    /// <summary>
    /// The horizontal flag drives HorizontalBar and RulerTopHost; the vertical flag drives
    /// VerticalBar and RulerLeftHost.
    /// </summary>
    private static void TraverseChildren(PagePreview preview, bool horizontal, bool vertical)
    {
        ApplyNodeFlags(preview.HorizontalBar(), horizontal);
        ApplyNodeFlags(preview.VerticalBar(), vertical);
        ApplyNodeFlags(preview.RulerTopHost(), horizontal);
        ApplyNodeFlags(preview.RulerLeftHost(), vertical);
    }

    private static void ApplyNodeFlags(LogarithmicAxis axis, bool flag)
    {
        // Without a cross axis, the axis keeps its current Pane.
        LogarithmicAxis crossAxis = LabelRenderer.ResolveCellStyle(axis);
        if (crossAxis == null)
        {
            return;
        }

        // A cross axis at its maximum sends the pane to a Start side, otherwise to an End side.
        // The inside variant is chosen when flag equals CanStart(), so flag true with CanStart()
        // false gives Start.
        if (crossAxis.State() == AlignMode.AtMaximum)
        {
            if (flag)
            {
                axis.Pane(axis.CanStart() ? AnchorKind2.InsideStart : AnchorKind2.Start);
            }
            else
            {
                axis.Pane(axis.CanStart() ? AnchorKind2.Start : AnchorKind2.InsideStart);
            }
        }
        else
        {
            if (flag)
            {
                axis.Pane(axis.CanStart() ? AnchorKind2.InsideEnd : AnchorKind2.End);
            }
            else
            {
                axis.Pane(axis.CanStart() ? AnchorKind2.End : AnchorKind2.InsideEnd);
            }
        }

        // With Scaling() at 0 the pane is mirrored, swapping Start with End and InsideStart with
        // InsideEnd. Other Pane values are left as they are.
        if (axis.Scaling() != 0)
        {
            return;
        }

        switch (axis.Pane())
        {
            case AnchorKind2.Start:
                axis.Pane(AnchorKind2.End);
                return;
            case AnchorKind2.InsideStart:
                axis.Pane(AnchorKind2.InsideEnd);
                return;
            case AnchorKind2.InsideEnd:
                axis.Pane(AnchorKind2.InsideStart);
                return;
            case AnchorKind2.End:
                axis.Pane(AnchorKind2.Start);
                return;
        }
    }

    internal static void PopulateEntries(PagePreview sheet)
    {
        // Entries follow the sorted order of the series, and each entry gets its position in that
        // order as its index.
        ArrayList arrayList = sheet.PageListHost().GetSortedCopy();
        ItemCollection2 item = sheet.RendererStyle.GetShadow();
        int num = 0;
        while (num < arrayList.Count)
        {
            ChartSeries2 series = (ChartSeries2)arrayList[num];
            CellTextStyle entry = new CellTextStyle(sheet, sheet.RendererView(), num);
            entry.Text(series.Name());
            entry.Layout(BorderKind2.Series);
            entry.Series(series);
            item.AddItem(entry);
            num++;
        }
    }
}
