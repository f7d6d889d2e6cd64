/*
 * Extends an axis's tick list so error bars fit inside it, gives four chart elements (x axis, y
 * axis, title box, legend) an anchor side and a display orientation, and adds one text cell per
 * data series to the render options. BuildSeries walks series groups in sorted order and computes
 * each point's lower and upper error amounts. On horizontal axes it first adjusts the point value
 * for stacked patterns. It then grows the tick list at either end when a bar passes the axis
 * bounds. WalkTreePair sets anchors through ApplyNodeLayout, and WalkTree maps each anchor to an
 * orientation.
 */
using System;
using System.Collections;

internal partial class AxisScaleSolver
{
    /// <summary>
    /// The tick list and the limits are changed in place on axis. The SortedCopy order of groups
    /// also decides which earlier groups feed the stacked sums.
    /// </summary>
    private static void BuildSeries(ChartLayout axis, ElementList groups)
    {
        ArrayList ticks = axis.tickValues;
        // Horizontal and SecondaryHorizontal connections use width values and the secondary
        // series. Any other connection uses scale factors and the fill series, with no stacking
        // adjustment.
        bool horizontal = axis.Connection() == ElementKind.Horizontal || axis.Connection() == ElementKind.SecondaryHorizontal;
        IList sorted = groups.SortedCopy();
        for (int groupIndex = 0; groupIndex < sorted.Count; groupIndex++)
        {
            ChartSeriesGroup group = (ChartSeriesGroup)sorted[groupIndex];
            PatternKind2 pattern = group.GetBaseType();
            ChartSeries3 bars = horizontal ? group.GetSecondarySeries() : group.GetFillSeries();
            // A group with no error series, or whose series kind is None, adds nothing to the
            // axis.
            if (bars == null || bars.Kind() == ChartKind.None)
                continue;

            for (int pointIndex = 0; pointIndex < group.Points().Count; pointIndex++)
            {
                ShapeElement point = group.Points().GetElement(pointIndex);
                double value = horizontal ? point.GetWidthValue() : point.GetScaleFactor();
                double minus = 0d;
                double plus = 0d;
                // A Bounds value outside these three cases leaves both amounts at zero, so that
                // point cannot extend the axis.
                switch (bars.Bounds())
                {
                    case StepKind2.Custom:
                        // Custom amounts come per point from two lists. A point past the end of a
                        // list gets 0 for that side.
                        minus = bars.Items().Count > pointIndex ? bars.ToDouble(bars.Items()[pointIndex]) : 0d;
                        plus = bars.Values().Count > pointIndex ? bars.ToDouble(bars.Values()[pointIndex]) : 0d;
                        break;
                    case StepKind2.FixedValue:
                        minus = bars.Weight();
                        plus = minus;
                        break;
                    case StepKind2.Percentage:
                        // The percentage is taken of the absolute value: Weight 10 and value -40
                        // give 4 on each side.
                        minus = bars.Weight() * Math.Abs(value) / 100d;
                        plus = bars.Weight() * Math.Abs(value) / 100d;
                        break;
                }

                if (horizontal)
                {
                    if (pattern == PatternKind2.StackedColumn || pattern == PatternKind2.StackedBar)
                    {
                        // Earlier groups' values at this point are added only when they share this
                        // value's sign, with zero counting as negative. For example, earlier
                        // values 30 and -5 with value 20 give 50. Groups with no point at this
                        // index are skipped.
                        double stacked = value;
                        for (int previous = 0; previous < groupIndex; previous++)
                        {
                            ShapeElement other = ((ChartSeriesGroup)sorted[previous]).Points().GetElement(pointIndex);
                            if (other == null)
                                continue;
                            double otherValue = other.GetWidthValue();
                            if (otherValue > 0d && value > 0d)
                                stacked += otherValue;
                            if (otherValue <= 0d && value <= 0d)
                                stacked += otherValue;
                        }
                        value = stacked;
                    }
                    else if (pattern == PatternKind2.StackedColumn100 || pattern == PatternKind2.StackedBar100)
                    {
                        double stacked = value;
                        double total = 0d;
                        for (int previous = 0; previous < groupIndex; previous++)
                        {
                            ShapeElement other = ((ChartSeriesGroup)sorted[previous]).Points().GetElement(pointIndex);
                            if (other == null)
                                continue;
                            double otherValue = other.GetWidthValue();
                            if (otherValue > 0d && value > 0d)
                                stacked += otherValue;
                            if (otherValue <= 0d && value <= 0d)
                                stacked += otherValue;
                        }
                        // The total sums absolute values over every group, later ones included, so
                        // the result is a share of the whole stack. Values 30 and 70 give 100 for
                        // the second group, and the error amounts are scaled by the same total.
                        for (int index = 0; index < sorted.Count; index++)
                        {
                            ShapeElement other = ((ChartSeriesGroup)sorted[index]).Points().GetElement(pointIndex);
                            if (other == null)
                                continue;
                            total += Math.Abs(other.GetWidthValue());
                        }
                        value = stacked * 100d / total;
                        plus = plus * 100d / total;
                        minus = minus * 100d / total;
                    }
                }

                // LeftMargin is the upper threshold and TopMargin the step. Ticks are inserted at
                // the front in rising steps until one passes the bar end plus a step, so ticks[0]
                // ends up as the largest added. With threshold 100, step 20 and bar end 130, this
                // inserts 120 then 140, and LowerLimit gets 140.
                if (plus > 0d && plus + value >= axis.LeftMargin()
                    && (bars.Kind() == ChartKind.Both || bars.Kind() == ChartKind.Plus))
                {
                    double tick = axis.LeftMargin() + axis.TopMargin();
                    while (tick <= plus + value + axis.TopMargin())
                    {
                        ticks.Insert(0, tick);
                        tick += axis.TopMargin();
                    }
                    axis.LowerLimit((double)ticks[0]);
                }

                // A negative minus amount reaches upward, so it is handled like plus using its
                // magnitude. This applies only when the kind includes the minus side.
                if (minus < 0d && -minus + value >= axis.LeftMargin()
                    && (bars.Kind() == ChartKind.Both || bars.Kind() == ChartKind.Minus))
                {
                    double tick = axis.LeftMargin() + axis.TopMargin();
                    while (tick <= -minus + value + axis.TopMargin())
                    {
                        ticks.Insert(0, tick);
                        tick += axis.TopMargin();
                    }
                    axis.LowerLimit((double)ticks[0]);
                }

                // Mirrors the upper case at BottomMargin: ticks are appended in falling steps, so
                // the last element is the smallest added and becomes UpperLimit. With bottom 0,
                // step 20 and bar end -30, this appends -20 then -40.
                if (minus > 0d && value - minus <= axis.BottomMargin()
                    && (bars.Kind() == ChartKind.Both || bars.Kind() == ChartKind.Minus))
                {
                    double tick = axis.BottomMargin() - axis.TopMargin();
                    while (tick >= value - minus - axis.TopMargin())
                    {
                        ticks.Add(tick);
                        tick -= axis.TopMargin();
                    }
                    axis.UpperLimit((double)ticks[ticks.Count - 1]);
                }

                // A negative plus amount reaches downward and is handled like the minus case,
                // gated on the plus side.
                if (plus < 0d && value + plus <= axis.BottomMargin()
                    && (bars.Kind() == ChartKind.Both || bars.Kind() == ChartKind.Plus))
                {
                    double tick = axis.BottomMargin() - axis.TopMargin();
                    while (tick >= value + plus - axis.TopMargin())
                    {
                        ticks.Add(tick);
                        tick -= axis.TopMargin();
                    }
                    axis.UpperLimit((double)ticks[ticks.Count - 1]);
                }
            }
        }
    }

    /// <summary>
    /// The x axis and title box take primary; the y axis and legend take secondary.
    /// </summary>
    private static void WalkTreePair(ChartView view, bool primary, bool secondary)
    {
        ApplyNodeLayout(view.GetXAxis(), primary);
        ApplyNodeLayout(view.GetYAxis(), secondary);
        ApplyNodeLayout(view.GetTitleBox(), primary);
        ApplyNodeLayout(view.GetLegend(), secondary);
    }

    internal static void ApplyNodeLayout(ChartLayout axis, bool primary)
    {
        // With no style source, the element keeps its current anchor and Scaling is not checked.
        ChartLayout source = CellRenderer3.ResolveStyleSource(axis);
        if (source == null)
            return;

        bool atMaximum = source.UpdateStatus() == AlignMode.Maximum;
        // The side pair depends on whether exactly one of the two flags holds. Primary matching
        // IsConnectionValid then picks Bottom or Top, otherwise Right or Left. For example, both
        // flags true with primary and a valid connection gives Top.
        if (atMaximum != source.FitToPage())
        {
            if (primary == axis.IsConnectionValid())
                axis.Palette(AnchorKind2.Bottom);
            else
                axis.Palette(AnchorKind2.Right);
        }
        else
        {
            if (primary == axis.IsConnectionValid())
                axis.Palette(AnchorKind2.Top);
            else
                axis.Palette(AnchorKind2.Left);
        }

        // A Scaling of zero flips the chosen anchor to the opposite side, so the example above
        // ends at Bottom.
        if (axis.Scaling() != 0)
            return;

        switch (axis.Palette())
        {
            case AnchorKind2.Left:
                axis.Palette(AnchorKind2.Right);
                break;
            case AnchorKind2.Top:
                axis.Palette(AnchorKind2.Bottom);
                break;
            case AnchorKind2.Bottom:
                axis.Palette(AnchorKind2.Top);
                break;
            case AnchorKind2.Right:
                axis.Palette(AnchorKind2.Left);
                break;
        }
    }

    /// <summary>
    /// Reads the anchors that ApplyNodeLayout writes, so the orientations follow whatever anchors
    /// were last assigned.
    /// </summary>
    private static void WalkTree(ChartView view)
    {
        ApplyNodeFlags(view.GetXAxis());
        ApplyNodeFlags(view.GetYAxis());
        ApplyNodeFlags(view.GetTitleBox());
        ApplyNodeFlags(view.GetLegend());
    }

    /// <summary>
    /// Top and Bottom map to a horizontal display and Left and Right to vertical, using the
    /// reversed variant when isInteractive is set. Any other anchor leaves Display unchanged.
    /// </summary>
    private static void ApplyNodeFlags(ChartLayout axis)
    {
        if (axis.Palette() == AnchorKind2.Top)
            axis.Display(axis.isInteractive ? ResultKind2.HorizontalReversed : ResultKind2.Horizontal);
        if (axis.Palette() == AnchorKind2.Bottom)
            axis.Display(axis.isInteractive ? ResultKind2.HorizontalReversed : ResultKind2.Horizontal);
        if (axis.Palette() == AnchorKind2.Left)
            axis.Display(axis.isInteractive ? ResultKind2.VerticalReversed : ResultKind2.Vertical);
        if (axis.Palette() == AnchorKind2.Right)
            axis.Display(axis.isInteractive ? ResultKind2.VerticalReversed : ResultKind2.Vertical);
    }

    internal static void BuildRows(ChartView view)
    {
        // The index passed to each cell is its position in this sorted copy, not in the original
        // series list.
        ArrayList series = view.GetDataSeries().SortedCopy();
        ElementCollection2 entries = view.GetRenderOptions().Children();
        for (int index = 0; index < series.Count; index++)
        {
            ChartSeriesGroup group = (ChartSeriesGroup)series[index];
            TextCell cell = new TextCell(view, view.GetRenderOptionsView(), index);
            cell.set_Text(group.Name());
            cell.set_Formatter(BorderKind2.SeriesEntry);
            cell.set_SeriesGroup(group);
            // Cells are appended without clearing existing children, so each call adds one more
            // entry per series.
            entries.Append(cell);
        }
    }
}
