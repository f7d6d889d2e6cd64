/*
 * Decides whether two lists of series groups can share one value axis, picks between the view's
 * title box and legend layouts, merges value ranges from two row sets, and lays out the ticks of
 * one axis. MatchSequences compares only the first group of each list by kind family. TryGetBounds
 * builds each extent through GetExtents, then overrides either end with the layout's margin
 * getters. LayoutColumn fixes zero or one-sided ranges, solves segments, builds ticks and widens
 * the step while labels overflow, then writes the first and last tick back into the layout as its
 * limits.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class AxisScaleSolver
{
    /// <summary>
    /// Returns false when either list is empty. Kinds match only within a family: the four scatter
    /// kinds, the three line kinds, or bubble with bubble. Any other first kind rejects at once.
    /// </summary>
    private static bool MatchSequences(ChartView view, IList firstGroups, IList secondGroups)
    {
        if (secondGroups.Count <= 0)
        {
            return false;
        }
        if (firstGroups.Count <= 0)
        {
            return false;
        }

        ChartLayout titleBox = view.GetTitleBox();
        ChartLayout legend = view.GetLegend();
        ChartSeriesGroup first = (ChartSeriesGroup)firstGroups[0];
        ChartSeriesGroup second = (ChartSeriesGroup)secondGroups[0];

        PatternKind2 firstKind = first.GetKind();
        PatternKind2 secondKind = second.GetKind();
        bool matches;
        if (firstKind == PatternKind2.Scatter || firstKind == PatternKind2.ScatterSmooth
            || firstKind == PatternKind2.ScatterLine || firstKind == PatternKind2.ScatterMarker)
        {
            matches = secondKind == PatternKind2.Scatter || secondKind == PatternKind2.ScatterSmooth
                || secondKind == PatternKind2.ScatterLine || secondKind == PatternKind2.ScatterMarker;
        }
        else if (firstKind == PatternKind2.Line || firstKind == PatternKind2.LineStacked
            || firstKind == PatternKind2.LineFullStacked)
        {
            matches = secondKind == PatternKind2.Line || secondKind == PatternKind2.LineStacked
                || secondKind == PatternKind2.LineFullStacked;
        }
        else if (firstKind == PatternKind2.Bubble)
        {
            matches = secondKind == PatternKind2.Bubble;
        }
        else
        {
            return false;
        }

        if (!matches)
        {
            return false;
        }
        // Kinds already match here, so the result is false only when both the title box and the
        // legend report ShowGridlines.
        return !titleBox.ShowGridlines() || !legend.ShowGridlines();
    }

    /// <summary>
    /// Returns the title box unless the legend alone reports ShowGridlines. For example, title
    /// false and legend true gives the legend.
    /// </summary>
    private static ChartLayout FirstValidRange(ChartView view)
    {
        ChartLayout titleBox = view.GetTitleBox();
        ChartLayout legend = view.GetLegend();
        if (titleBox.ShowGridlines() || !legend.ShowGridlines())
        {
            return titleBox;
        }
        return legend;
    }

    /// <summary>
    /// Runs the same test as FirstValidRange but returns the other layout, so the two methods never
    /// return the same one for a given view.
    /// </summary>
    private static ChartLayout LastValidRange(ChartView view)
    {
        ChartLayout titleBox = view.GetTitleBox();
        ChartLayout legend = view.GetLegend();
        if (titleBox.ShowGridlines() || !legend.ShowGridlines())
        {
            return legend;
        }
        return titleBox;
    }

    internal static bool TryGetBounds(ArrayList firstRows, ArrayList secondRows, out double minimum, out double maximum, ChartLayout layout)
    {
        double firstMin, firstMax, secondMin, secondMax;
        GetExtents(firstRows, out firstMin, out firstMax, layout);
        GetExtents(secondRows, out secondMin, out secondMax, layout);

        // Takes the smaller minimum and the larger maximum. For example, ranges [2, 8] and [-1, 5]
        // merge to [-1, 8].
        minimum = firstMin < secondMin ? firstMin : secondMin;
        maximum = firstMax < secondMax ? secondMax : firstMax;

        // When PrintComments is false, the merged minimum is replaced by BottomMargin, taken
        // through Log10Value while IsUpdating is true. The maximum is handled the same way from
        // LeftMargin when CenterVertically is false.
        if (!layout.PrintComments())
        {
            minimum = layout.IsUpdating() ? DrawingUtils.Log10Value(layout.BottomMargin()) : layout.BottomMargin();
        }
        if (!layout.CenterVertically())
        {
            maximum = layout.IsUpdating() ? DrawingUtils.Log10Value(layout.LeftMargin()) : layout.LeftMargin();
        }

        // The out bounds are already set even when this returns false. Every group in both lists
        // must report AllSeriesSelected, and an empty list counts as matching.
        if (!AllItemsMatch(firstRows))
        {
            return false;
        }
        return AllItemsMatch(secondRows);
    }

    /// <summary>
    /// When PartitionGroups yields no groups, both extents stay 0. Otherwise the first group seeds
    /// the result, so the zero start never wins. For example, groups [2, 5] and [-1, 3] give -1 and
    /// 5.
    /// </summary>
    internal static void GetExtents(ArrayList rows, out double minimum, out double maximum, ChartLayout layout)
    {
        ArrayList groups = PartitionGroups(rows);
        minimum = 0d;
        maximum = 0d;
        for (int index = 0; index < groups.Count; index++)
        {
            double groupMin, groupMax;
            ComputeBounds((ArrayList)groups[index], out groupMin, out groupMax, layout);
            if (index == 0)
            {
                minimum = groupMin;
                maximum = groupMax;
            }
            else
            {
                if (groupMin < minimum)
                {
                    minimum = groupMin;
                }
                if (groupMax > maximum)
                {
                    maximum = groupMax;
                }
            }
        }
    }

    /// <summary>
    /// Shares the source's tick list and passes six of the source's getter values to the target's
    /// setters, in the pairing shown.
    /// </summary>
    private static void CopyState(ChartLayout target, ChartLayout source)
    {
        target.tickValues = source.tickValues;
        target.LowerLimit(source.LeftMargin());
        target.UpperLimit(source.BottomMargin());
        target.LowerUnit(source.PaperSize());
        target.LowerBound(source.TopMargin());
        target.UpperUnit(source.PaperSource());
        target.UpperBound(source.RightMargin());
    }

    /// <summary>
    /// Stores the layout's current tick list and four getter values into its own fields.
    /// </summary>
    private static void CopyCachedValues(ChartLayout layout)
    {
        layout.entries = layout.tickValues;
        layout.leftMargin = layout.LeftMargin();
        layout.topMargin = layout.BottomMargin();
        layout.rightMargin = layout.TopMargin();
        layout.bottomMargin = layout.RightMargin();
    }

    /// <summary>
    /// Checks every item without stopping early. Each item must be a ChartSeriesGroup, or the cast
    /// throws.
    /// </summary>
    private static bool AllItemsMatch(IList groups)
    {
        bool result = true;
        foreach (object item in groups)
        {
            ChartSeriesGroup group = (ChartSeriesGroup)item;
            if (!group.AllSeriesSelected())
            {
                result = false;
            }
        }
        return result;
    }

    /// <summary>
    /// Same walk as AllItemsMatch, but it tests HasAnySeries. An empty list yields true.
    /// </summary>
    private static bool AllItemsSatisfy(IList groups)
    {
        bool result = true;
        foreach (object item in groups)
        {
            ChartSeriesGroup group = (ChartSeriesGroup)item;
            if (!group.HasAnySeries())
            {
                result = false;
            }
        }
        return result;
    }

    internal static void LayoutColumn(Canvas canvas, ChartLayout layout, double minimum, double maximum, bool allowMargin, ArrayList ticks, PatternKind2 kind, Rectangle bounds, bool horizontal, ChartSeriesGroup group)
    {
        int stringKey = 4;

        // While updating, ComputeLayout handles the whole axis and none of the steps below run.
        if (layout.IsUpdating())
        {
            ComputeLayout(canvas, layout, minimum, maximum, ticks, kind, bounds, horizontal, group);
            return;
        }

        // The bounds as passed in are kept here for SolveSegments and ComputeTickValues. The
        // working copies below may be moved.
        double originalMin = minimum;
        double originalMax = maximum;
        ChartView view = layout.Model();
        bool isOperator = IsOperatorCode(kind);

        // An all-zero range gets lower limit 1.2, or 1 for the listed kinds, for multi-series
        // models, or when margins are not allowed. The upper limit becomes 0 while the local
        // maximum stays 0.
        if (minimum == maximum && minimum == 0d)
        {
            double start = 1.2;
            if (IsKeywordCode(kind) || isOperator || layout.Model().IsMultiSeriesType()
                || IsTrailingMarker(kind) || !allowMargin)
            {
                start = 1d;
            }
            layout.LowerLimit(start);
            minimum = start;
            originalMin = start;
            layout.UpperLimit(0d);
            // The caption is replaced only for operator kinds whose caption is still empty, and
            // its source link is turned off.
            if (isOperator && layout.Printer().Caption() == "")
            {
                layout.Printer().Caption(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", stringKey));
                layout.Printer().SetSourceLinked(false);
            }
        }
        else if (minimum <= maximum)
        {
            // A range open at one end is closed one unit past the other end. For example, a
            // minimum of 4 with only PrintComments set gives UpperLimit 3, and the maximum is read
            // back from BottomMargin.
            if (!layout.CenterVertically() && layout.PrintComments())
            {
                layout.UpperLimit(minimum - 1d);
                maximum = layout.BottomMargin();
            }
            else if (layout.CenterVertically() && !layout.PrintComments())
            {
                layout.LowerLimit(maximum + 1d);
                minimum = layout.LeftMargin();
            }
        }

        // These flags are read after the adjustments above, and the same values go to both
        // SolveSegments and ComputeTickValues.
        bool centerVertically = layout.CenterVertically();
        bool printComments = layout.PrintComments();
        double step = 0d;
        int count = 1;

        if (isOperator)
        {
            // For operator kinds, a minimum of exactly 100 or a maximum of exactly -100 is pinned
            // as the corresponding limit.
            if (minimum == 100d && layout.CenterVertically())
            {
                layout.LowerLimit(100d);
            }
            if (maximum == -100d && layout.PrintComments())
            {
                layout.UpperLimit(-100d);
            }
        }

        double origin = 0d;
        double spacing = 0d;
        SolveSegments(ref origin, ref spacing, ref maximum, ref minimum, ref step, ref count, layout, horizontal, originalMin, originalMax, centerVertically, printComments, isOperator);

        // When not in draft quality, it throws if gridlines are off and TopMargin is below
        // RightMargin. Otherwise the step is raised to at least RightMargin.
        if (!layout.DraftQuality())
        {
            if (!layout.PrintGridlines() && layout.TopMargin() < layout.RightMargin())
            {
                throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", stringKey));
            }
            if (step < layout.RightMargin())
            {
                step = layout.RightMargin();
            }
        }

        ComputeTickValues(layout, count, step, spacing, origin, ticks, originalMin, originalMax, centerVertically, printComments, isOperator);
        int extent = MeasureTickLabels(canvas, layout, horizontal, group, bounds);
        // The label extent is compared with the axis length. That length is the bounds width or
        // height for single-series models, or a grid style offset or margin for multi-series
        // models.
        int available = 0;
        if (!layout.Model().IsMultiSeriesType())
        {
            available = horizontal ? bounds.Width : bounds.Height;
        }
        else
        {
            available = horizontal
                ? (int)layout.Model().GetGridStyle().OffsetY()
                : (int)layout.Model().GetGridStyle().Margin();
        }

        bool compact = false;
        // A plot 15 pixels tall or less, or no taller than the title's measured width, may drop to
        // 2 ticks instead of 3.
        if (bounds.Height <= 15 || bounds.Height <= view.GetTitleBox().Renderer().MeasuredWidth())
        {
            compact = true;
        }
        int minimumTickCount = 3;
        if (compact)
        {
            minimumTickCount = 2;
        }

        // A zero available length stops the loop. Each pass normalizes the step through
        // GetNiceStep, multiplies it by 10, rebuilds the ticks and measures the labels again,
        // until they fit or the tick floor is reached.
        while (layout.PrintGridlines() && ticks.Count > minimumTickCount && extent > available && available != 0)
        {
            double fraction;
            GetNiceStep(step, out step, out fraction);
            step *= 10d;
            ComputeTickValues(layout, count, step, spacing, origin, ticks, originalMin, originalMax, centerVertically, printComments, isOperator);
            extent = MeasureTickLabels(canvas, layout, horizontal, group, bounds);
        }

        // With fewer than two ticks, the limits set earlier stay in place.
        if (ticks.Count < 2)
        {
            return;
        }
        layout.LowerLimit((double)ticks[0]);
        layout.UpperLimit((double)ticks[ticks.Count - 1]);
        if (layout.PrintGridlines())
        {
            layout.LowerBound(step);
        }
        if (layout.DraftQuality())
        {
            // In draft quality the upper bound is a fifth of TopMargin. For example, 10 gives 2.
            layout.UpperBound(layout.TopMargin() / 5d);
        }
    }
}
