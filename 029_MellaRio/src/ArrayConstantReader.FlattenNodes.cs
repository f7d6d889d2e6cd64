/*
 * Builds the tick values of a logarithmic chart axis and fits their labels into the available
 * space. LayoutElement gets a log-space box, a step and a fill mode from ComputeOperandBox.
 * CollectOperandValues then fills the caller's list from highest to lowest, and
 * MeasureElementExtent sums the label sizes. The step grows until the labels fit, and the first
 * and last values are written back as the axis bounds. FlattenNodes and IsSimpleReference are
 * separate helpers for node lists and page items.
 */
using System.Collections;
using System;
using System.Drawing;

internal partial struct ArrayConstantReader
{
    /// <summary>
    /// Returns a new list with one int per node, in the same order; each node must implement
    /// IValueHolder or the cast throws, and option is passed through to ToNumericValue.
    /// </summary>
    internal static ArrayList FlattenNodes(ArrayList nodes, bool option)
    {
        ArrayList result = new ArrayList();
        for (int index = 0; index < nodes.Count; index++)
        {
            int value = ToNumericValue(((IValueHolder)nodes[index]).GetValue(), option);
            result.Add(value);
        }
        return result;
    }

    /// <summary>
    /// Fills values with log-space ticks and writes the resulting bounds, and possibly the interval
    /// and step, back to the axis; the originals of maximum and minimum are kept because
    /// ComputeOperandBox may overwrite them through ref.
    /// </summary>
    internal static void LayoutElement(Canvas canvas, LogarithmicAxis axis, double maximum, double minimum, ArrayList values, PatternKind2 kind, Rectangle bounds, bool horizontal, ChartSeries2 series)
    {
        double originalMaximum = maximum;
        double originalMinimum = minimum;
        axis.Owner2();
        // An all-zero range has no span to divide, so the axis is given the fixed range 1 to 10
        // instead.
        if (maximum == minimum && maximum == 0d)
        {
            axis.Offset(10d);
            maximum = 10d;
            originalMaximum = 10d;
            axis.BottomMargin(1d);
        }

        bool centerVertically = axis.CenterVertically();
        bool printComments = axis.PrintComments();
        double step = 0d;
        int mode = 1;
        bool isPercent = series.IsUnaryOperator();
        // For this series kind a maximum of exactly 100 pins the top to 100 and a minimum of at
        // least 1 pins the bottom to 1, each only when the matching axis flag is set.
        if (isPercent)
        {
            if (maximum == 100d && axis.CenterVertically())
            {
                axis.Offset(100d);
            }
            if (minimum >= 1d && axis.PrintComments())
            {
                axis.BottomMargin(1d);
            }
        }

        double upper = 0d;
        double lower = 0d;
        // Must run before CollectOperandValues, which depends on the mode, step and box this call
        // sets.
        ComputeOperandBox(ref upper, ref lower, ref minimum, ref maximum, ref step, ref mode, axis, horizontal);
        CollectOperandValues(axis, mode, step, lower, upper, values, originalMaximum, originalMinimum, centerVertically, printComments, isPercent);
        int extent = MeasureElementExtent(canvas, axis, horizontal, series, bounds);
        int limit = 0;
        // The width or height of bounds is the fallback limit; otherwise it comes from the header
        // band host, by orientation.
        if (!axis.Owner2().CanRenderPage())
        {
            limit = horizontal ? bounds.Width : bounds.Height;
        }
        else if (horizontal)
        {
            limit = (int)axis.Owner2().HeaderBandHost().Width();
        }
        else
        {
            limit = (int)axis.Owner2().HeaderBandHost().Inset();
        }

        // Each pass widens the step by one and rebuilds the ticks, so fewer labels are measured;
        // the loop ends once the labels fit, three or fewer values remain, or the limit is zero.
        while (axis.PrintGridlines() && values.Count > 3 && extent > limit && limit != 0)
        {
            step++;
            CollectOperandValues(axis, mode, step, lower, upper, values, originalMaximum, originalMinimum, centerVertically, printComments, isPercent);
            extent = MeasureElementExtent(canvas, axis, horizontal, series, bounds);
        }

        // With fewer than two ticks there is no first and last pair to set bounds from, so the
        // axis is left as it is.
        if (values.Count < 2)
        {
            return;
        }
        // The list runs from highest to lowest, so the first entry becomes the top bound and the
        // last the bottom bound.
        axis.Offset(axis.FromLog((double)values[0]));
        axis.BottomMargin(axis.FromLog((double)values[values.Count - 1]));
        if (axis.PrintGridlines())
        {
            axis.Interval(axis.FromLog(step));
        }
        if (axis.DraftQuality())
        {
            axis.Step(axis.TopMargin());
        }
    }

    /// <summary>
    /// Chooses the step and the box [lower, upper] in log space and the fill mode: 1 counts down
    /// from upper, and 2 counts up from lower.
    /// </summary>
    private static void ComputeOperandBox(ref double upper, ref double lower, ref double minimum, ref double maximum, ref double step, ref int mode, LogarithmicAxis axis, bool horizontal)
    {
        double low;
        double high;
        step = 1d;
        if (axis.PrintGridlines())
        {
            // With gridlines the range is rounded outward to whole numbers with a step of 1, so a
            // minimum of -2.3 and a maximum of 2.3 give the box -3 to 3.
            low = WholePart(minimum);
            high = WholePartMagnitude(maximum);
        }
        else
        {
            // Without gridlines the step comes from the top margin, and the box is the truncated
            // minimum up to the truncated maximum plus one step.
            step = axis.ToLog(axis.TopMargin());
            low = (int)minimum;
            high = (int)maximum + step;
        }
        lower = low;
        upper = high;

        // This branch always ends in mode 2; a box with no negative bound starts at 0 rather than
        // at low.
        if (axis.CenterVertically() && axis.PrintComments())
        {
            mode = 3;
            if (low >= 0d && high >= 0d)
            {
                axis.BottomMargin(axis.FromLog(0d));
                mode = 2;
                lower = 0d;
                return;
            }
            axis.BottomMargin(axis.FromLog(low));
            mode = 2;
            lower = low;
            return;
        }

        // Only the lower bound is taken from the axis margin here, so counting starts from it.
        if (axis.CenterVertically())
        {
            mode = 2;
            lower = axis.ToLog(axis.BottomMargin());
            minimum = lower;
            return;
        }

        // Only the upper bound is taken from the margin, so ticks count down from it.
        if (axis.PrintComments())
        {
            mode = 1;
            upper = axis.ToLog(axis.LeftMargin());
            maximum = upper;
            return;
        }

        // With neither flag set, both bounds come from the axis margins.
        mode = 2;
        lower = axis.ToLog(axis.BottomMargin());
        upper = axis.ToLog(axis.LeftMargin());
        minimum = axis.ToLog(axis.BottomMargin());
        maximum = axis.ToLog(axis.LeftMargin());
    }

    /// <summary>
    /// Clears values and refills it from highest to lowest; a tick past the axis threshold or
    /// offset is replaced by that limit, unless the matching flag is set.
    /// </summary>
    private static void CollectOperandValues(LogarithmicAxis axis, int mode, double step, double lower, double upper, ArrayList values, double originalMaximum, double originalMinimum, bool centerVertically, bool printComments, bool isPercent)
    {
        values.Clear();
        if (mode == 1)
        {
            double current = upper;
            // The second test, on SubtractWithPrecision against step, can add one tick below
            // lower.
            while (current >= lower || RenderHelpers.SubtractWithPrecision(lower, current) < step)
            {
                if (!axis.PrintComments() && current < axis.EffectiveThreshold())
                {
                    values.Add(axis.EffectiveThreshold());
                }
                else
                {
                    values.Add(current);
                }
                current -= step;
            }
            return;
        }

        if (mode == 2)
        {
            double current = lower;
            // This can add one tick above upper: with lower 0, upper 2.5 and step 1 it yields 0,
            // 1, 2 and 3, which the reverse turns into 3, 2, 1, 0.
            while (current <= upper || current < upper + step)
            {
                if (!axis.CenterVertically() && current > axis.EffectiveOffset())
                {
                    values.Add(axis.EffectiveOffset());
                }
                else
                {
                    values.Add(current);
                }
                current += step;
            }
            values.Reverse();
            return;
        }

        // Any other mode spreads ticks both ways from zero: first 0 up to upper, then reversed.
        double value = 0d;
        while (value <= upper || RenderHelpers.SubtractWithPrecision(value, upper) < step)
        {
            if (!axis.CenterVertically() && value > axis.EffectiveOffset())
            {
                values.Add(axis.EffectiveOffset());
            }
            else
            {
                values.Add(value);
            }
            value += step;
        }
        values.Reverse();
        // Continues the list downward from one step below zero, so zero is not added twice.
        value = 0d - step;
        while (value >= lower || RenderHelpers.SubtractWithPrecision(lower, value) < step)
        {
            if (!axis.PrintComments() && value < axis.EffectiveThreshold())
            {
                values.Add(axis.EffectiveThreshold());
            }
            else
            {
                values.Add(value);
            }
            value -= step;
        }
    }

    /// <summary>
    /// Rounds the magnitude up and keeps the sign, so 2.1 gives 3 and -2.1 gives -3.
    /// </summary>
    private static int RoundAwayFromZero(double value)
    {
        if (value >= 0d)
        {
            return (int)System.Math.Ceiling(value);
        }
        return -(int)System.Math.Ceiling(-value);
    }

    /// <summary>
    /// Sums the label sizes of axis.values along the axis; edge labels count half, and overlaps are
    /// subtracted. A Scaling of None means no labels, so the result is 0.
    /// </summary>
    private static int MeasureElementExtent(Canvas canvas, LogarithmicAxis axis, bool horizontal, ChartSeries2 series, Rectangle bounds)
    {
        int formatKey = 4;
        if (axis.Scaling() == Alignment6.None)
        {
            return 0;
        }

        PagePreview owner = axis.Owner2();
        ItemTextFormat textFormat = axis.Painter();
        LayoutNode firstPoint = series.Points().GetSample(0);
        string format = firstPoint.GetSubtitleText();
        bool linked = firstPoint.GetIsEnabled();
        bool useFormat = false;
        if (textFormat.IsAutoText && firstPoint != null)
        {
            useFormat = true;
        }

        int extent = 0;
        Size textSize = default(Size);
        for (int index = 0; index < axis.values.Count; index++)
        {
            double value = axis.FromLog((double)axis.values[index]);
            // For this series kind each value is divided by 100 and is formatted with the string
            // returned by RecordTableEnumerator.b.
            if (series.IsUnaryOperator())
            {
                value /= 100d;
                format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", formatKey);
            }

            string text;
            if (useFormat)
            {
                text = CellTextRenderer.FormatValue(owner.RendererHost(), value, format, linked);
            }
            else
            {
                text = LabelRenderer.FormatAxisValue(axis, value);
            }

            Size available = new Size(bounds.Width, bounds.Height);
            textSize = RotatedTextHelper.MeasureRotatedSize(axis.Owner2().Canvas, text, textFormat.Depth(), textFormat.Font(), available, PatternKind.Center, PatternKind.Center);

            // Three labels 20 wide laid out horizontally give 10 - 1 + 20 - 2 + 10 - 1 = 36.
            bool isEdge = index == 0 || index == axis.values.Count - 1;
            if (horizontal)
            {
                extent += isEdge ? textSize.Width / 2 : textSize.Width;
            }
            else
            {
                extent += isEdge ? textSize.Height / 2 : textSize.Height;
            }

            if (isEdge)
            {
                extent--;
            }
            else
            {
                extent -= 2;
            }
        }
        return (int)(extent + 0.5);
    }

    /// <summary>
    /// Rounds toward positive infinity: 2.3 gives 3, 2 stays 2, and -2.3 gives -2.
    /// </summary>
    private static double WholePartMagnitude(double value)
    {
        bool isPositive = true;
        if (value < 0d)
        {
            isPositive = false;
        }
        value = System.Math.Abs(value);
        if (!isPositive)
        {
            double floor = RenderHelpers.FloorToInt(value);
            return -floor;
        }
        double result = RenderHelpers.FloorToInt(value);
        if (result == value)
        {
            return result;
        }
        result++;
        return result;
    }

    /// <summary>
    /// Rounds toward negative infinity: 2.3 gives 2, -2 stays -2, and -2.3 gives -3.
    /// </summary>
    private static double WholePart(double value)
    {
        bool isPositive = true;
        if (value < 0d)
        {
            isPositive = false;
        }
        value = System.Math.Abs(value);
        if (isPositive)
        {
            return RenderHelpers.FloorToInt(value);
        }
        double result = RenderHelpers.FloorToInt(value);
        if (result == value)
        {
            return -result;
        }
        result++;
        return -result;
    }

    /// <summary>
    /// Returns false as soon as any item's token is NameX, Area3D or Ref3D, so this check runs over
    /// the whole list first.
    /// </summary>
    private static bool IsSimpleReference(PagePreview preview)
    {
        for (int index = 0; index < preview.PageListView().Count; index++)
        {
            CellItem item = preview.PageListView().GetItem(index);
            if (item.NextToken() == PatternKind2.NameX
                || item.NextToken() == PatternKind2.Area3D
                || item.NextToken() == PatternKind2.Ref3D)
            {
                return false;
            }
        }

        // Once no such token is found, the result is true if any item is smooth; an empty list
        // gives false.
        for (int index = 0; index < preview.PageListView().Count; index++)
        {
            CellItem item = preview.PageListView().GetItem(index);
            if (item.IsSmooth())
            {
                return true;
            }
        }
        return false;
    }
}
