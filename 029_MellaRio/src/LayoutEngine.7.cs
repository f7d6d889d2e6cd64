/*
 * Widens an axis so error bars fit inside it, sets axis anchors from the crossing axis's
 * orientation, and builds one selection entry per data series. ComputeAllocations reads each
 * series' error-bar values, turns them into extents on the axis, and grows the axis's tick list
 * and its maximum or minimum by whole major units where a bar would pass the current limit.
 * WalkTree applies AssignNodeModes to four axes of a preview. BuildRows fills the preview's
 * selection bucket from its row collection.
 */
using System;
using System.Collections;

internal partial struct LayoutEngine
{
    private static void ComputeAllocations(AxisRange axis, RowCollection rows)
    {
        ArrayList ticks = axis.TickValues;
        // Left and Right arrange modes select point values and the vertical error series. Any
        // other mode selects X values and the horizontal series, and never applies stacking.
        bool useValue = axis.GetArrangeMode() == ArrangeMode.Left || axis.GetArrangeMode() == ArrangeMode.Right;
        IList series = rows.GetItems();
        for (int seriesIndex = 0; seriesIndex < series.Count; seriesIndex++)
        {
            DataPoint point = (DataPoint)series[seriesIndex];
            TokenKind kind = point.GetTokenKind();
            BarSeries errorBar = useValue ? point.GetVerticalSeries() : point.GetHorizontalSeries();
            // A series with no error bar, or with alignment None, adds nothing to the axis range.
            if (errorBar == null || errorBar.GetAlignment() == AlignmentMode.None)
                continue;

            for (int index = 0; index < point.GetPoints().Count; index++)
            {
                DrawingElement element = point.GetPoints().GetPoint(index);
                double value = useValue ? element.GetValue() : element.GetXValue();
                double minus = 0d;
                double plus = 0d;
                switch (errorBar.GetKind())
                {
                    case SeriesKind.Custom:
                        // Custom bars take the entry at the same index from the minus or plus
                        // lists. Where a list is shorter than the point count, that side counts as
                        // zero.
                        minus = errorBar.GetMinusValues().Count > index ? errorBar.ToValue(errorBar.GetMinusValues()[index]) : 0d;
                        plus = errorBar.GetPlusValues().Count > index ? errorBar.ToValue(errorBar.GetPlusValues()[index]) : 0d;
                        break;
                    case SeriesKind.FixedValue:
                        minus = errorBar.GetAmount();
                        plus = minus;
                        break;
                    case SeriesKind.Percentage:
                        // Percentage is taken of the magnitude, so amount 10 on value -50 gives 5
                        // on each side.
                        minus = errorBar.GetAmount() * Math.Abs(value) / 100d;
                        plus = errorBar.GetAmount() * Math.Abs(value) / 100d;
                        break;
                }

                if (useValue && (kind == TokenKind.StackedColumn || kind == TokenKind.StackedArea))
                {
                    // Stacked kinds measure from the top of the stack. Earlier series at the same
                    // index are added only when their sign matches this value, with zero counting
                    // as negative. For example, earlier values 3 and -2 with current value 4 give
                    // 7.
                    double stacked = value;
                    for (int previous = 0; previous < seriesIndex; previous++)
                    {
                        DrawingElement other = ((DataPoint)series[previous]).GetPoints().GetPoint(index);
                        if (other == null)
                            continue;
                        double otherValue = other.GetValue();
                        if (otherValue > 0d && value > 0d)
                            stacked += otherValue;
                        if (otherValue <= 0d && value <= 0d)
                            stacked += otherValue;
                    }
                    value = stacked;
                }
                else if (useValue && (kind == TokenKind.PercentStackedColumn || kind == TokenKind.PercentStackedArea))
                {
                    double stacked = value;
                    double total = 0d;
                    for (int previous = 0; previous < seriesIndex; previous++)
                    {
                        DrawingElement other = ((DataPoint)series[previous]).GetPoints().GetPoint(index);
                        if (other == null)
                            continue;
                        double otherValue = other.GetValue();
                        if (otherValue > 0d && value > 0d)
                            stacked += otherValue;
                        if (otherValue <= 0d && value <= 0d)
                            stacked += otherValue;
                    }
                    // The total sums the magnitudes of every series at this index, including this
                    // one and later ones. The stacked value and both bar sizes are then rescaled
                    // as percentages of it.
                    for (int all = 0; all < series.Count; all++)
                    {
                        DrawingElement other = ((DataPoint)series[all]).GetPoints().GetPoint(index);
                        if (other == null)
                            continue;
                        total += Math.Abs(other.GetValue());
                    }
                    value = stacked * 100d / total;
                    plus = plus * 100d / total;
                    minus = minus * 100d / total;
                }

                // The ticks list is kept with the largest value first. New upper ticks are
                // inserted at index 0, so ticks[0] becomes the new maximum. For example, with
                // maximum 10, major unit 5 and a bar top of 12, tick 15 is inserted and 20 is not,
                // so the maximum becomes 15. At least one tick is always inserted here, because
                // the bar top is at least the maximum.
                if (plus > 0d && plus + value >= axis.GetMaximum()
                    && (errorBar.GetAlignment() == AlignmentMode.Both || errorBar.GetAlignment() == AlignmentMode.Plus))
                {
                    double tick = axis.GetMaximum() + axis.GetMajorUnit();
                    while (tick <= plus + value + axis.GetMajorUnit())
                    {
                        ticks.Insert(0, tick);
                        tick += axis.GetMajorUnit();
                    }
                    axis.SetMaximum((double)ticks[0]);
                }

                // A negative minus amount reaches above the value, so it is checked against the
                // maximum in the same way as the plus side.
                if (minus < 0d && -minus + value >= axis.GetMaximum()
                    && (errorBar.GetAlignment() == AlignmentMode.Both || errorBar.GetAlignment() == AlignmentMode.Minus))
                {
                    double tick = axis.GetMaximum() + axis.GetMajorUnit();
                    while (tick <= -minus + value + axis.GetMajorUnit())
                    {
                        ticks.Insert(0, tick);
                        tick += axis.GetMajorUnit();
                    }
                    axis.SetMaximum((double)ticks[0]);
                }

                // Lower ticks are appended, so the last entry is the smallest and becomes the new
                // minimum. This mirrors the upper case.
                if (minus > 0d && value - minus <= axis.GetMinimum()
                    && (errorBar.GetAlignment() == AlignmentMode.Both || errorBar.GetAlignment() == AlignmentMode.Minus))
                {
                    double tick = axis.GetMinimum() - axis.GetMajorUnit();
                    while (tick >= value - minus - axis.GetMajorUnit())
                    {
                        ticks.Add(tick);
                        tick -= axis.GetMajorUnit();
                    }
                    axis.SetMinimum((double)ticks[ticks.Count - 1]);
                }

                // A negative plus amount reaches below the value, so it can push the minimum down.
                if (plus < 0d && value + plus <= axis.GetMinimum()
                    && (errorBar.GetAlignment() == AlignmentMode.Both || errorBar.GetAlignment() == AlignmentMode.Plus))
                {
                    double tick = axis.GetMinimum() - axis.GetMajorUnit();
                    while (tick >= value + plus - axis.GetMajorUnit())
                    {
                        ticks.Add(tick);
                        tick -= axis.GetMajorUnit();
                    }
                    axis.SetMinimum((double)ticks[ticks.Count - 1]);
                }
            }
        }
    }

    private static void WalkTree(SheetPreview preview, bool horizontal, bool vertical)
    {
        // Header bars and scroll axes in the same direction receive the same flag.
        AssignNodeModes(preview.GetRowHeaderBar(), horizontal);
        AssignNodeModes(preview.GetColumnHeaderBar(), vertical);
        AssignNodeModes(preview.GetHorizontalScroll(), horizontal);
        AssignNodeModes(preview.GetVerticalScroll(), vertical);
    }

    private static void AssignNodeModes(AxisRange axis, bool ascending)
    {
        // With no crossing axis, the anchor is left unchanged.
        AxisRange crossing = NumberFormatter5.GetCrossingAxis(axis);
        if (crossing == null)
            return;

        // The crossing axis counts as flipped when exactly one of these holds: its direction is
        // Backward, or it is reversed.
        bool flipped = crossing.GetDirection() == Direction.Backward ? !crossing.IsReversed() : crossing.IsReversed();
        // Vertical axes use the near anchors when ascending is true, and non-vertical axes use
        // them when it is false.
        if (flipped)
        {
            if (ascending)
                axis.SetAnchor(axis.IsVertical() ? Anchor2.NearEnd : Anchor2.End);
            else
                axis.SetAnchor(axis.IsVertical() ? Anchor2.End : Anchor2.NearEnd);
        }
        else
        {
            if (ascending)
                axis.SetAnchor(axis.IsVertical() ? Anchor2.NearStart : Anchor2.Start);
            else
                axis.SetAnchor(axis.IsVertical() ? Anchor2.Start : Anchor2.NearStart);
        }

        // When placement is 0, the anchor chosen above is mirrored end for end. This step must
        // come after the selection so that it inverts the final choice.
        if (axis.GetPlacement() != 0)
            return;

        switch (axis.GetAnchor())
        {
            case Anchor2.Start:
                axis.SetAnchor(Anchor2.End);
                break;
            case Anchor2.NearStart:
                axis.SetAnchor(Anchor2.NearEnd);
                break;
            case Anchor2.NearEnd:
                axis.SetAnchor(Anchor2.NearStart);
                break;
            case Anchor2.End:
                axis.SetAnchor(Anchor2.Start);
                break;
        }
    }

    /// <summary>
    /// Entries are created in the collection's order, and each one carries its index, so bucket
    /// order follows series order.
    /// </summary>
    internal static void BuildRows(SheetPreview preview)
    {
        ArrayList items = preview.GetRowCollection().GetItems();
        Bucket bucket = preview.GetSelection().GetEntries();
        for (int index = 0; index < items.Count; index++)
        {
            DataPoint point = (DataPoint)items[index];
            // Each entry is tagged with the series name, the Series cell kind and the data point
            // itself before it is added.
            ItemEntry entry = new ItemEntry(preview, preview.Selection(), index);
            entry.Set(point.GetName());
            entry.Set(CellKind2.Series);
            entry.Set(point);
            bucket.Add(entry);
        }
    }
}
