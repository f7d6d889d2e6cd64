/*
 * Chooses axis bounds, major unit and tick layout for a chart's value axis. SolveTicks is the
 * entry point: it handles the zero range and percent cases, picks a rounding mode from which ends
 * are automatic, then calls SolveScaleRef. SolveScaleRef compares tick spacing with the renderer's
 * measured label width and makes the major unit finer or coarser, re-laying labels after each
 * change. SolveScale walks candidate bounds in major-unit steps until they enclose the value
 * range, trims or pads them against the data extremes, then normalizes the unit against a
 * tick-count limit.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class AxisScaleSolver
{
    /// <summary>
    /// mode 1 computes only the minimum and mode 2 only the maximum, each walking from the opposite
    /// bound; any other mode walks both from zero. majorUnit is in-out and may be replaced by its
    /// NormalizeUp or NormalizeDown result.
    /// </summary>
    internal static void SolveScale(ChartLayout layout, double minValue, double maxValue, ref double majorUnit, int mode, double dataMax, double dataMin, bool trimMax, bool trimMin, bool forceTrim)
    {
        double axisMin = minValue;
        double axisMax = maxValue;
        bool allowZero = IsNewlineCode(layout.Model().GetChartType()) && layout.IsConnectionValid();
        IsValueToken(layout.Model());
        double step = majorUnit;
        int digits = DrawingUtils.CountSignificantDigits(step);

        if (mode == 1)
        {
            double candidate = maxValue;
            if (layout.PrintComments())
            {
                // Steps down from maxValue and keeps the last value the loop accepted. Example:
                // max 10, min 3, step 2 gives 10, 8, 6, 4, 2; at 0 the gap of 3 is not under 2, so
                // axisMin ends at 2.
                while (candidate >= minValue || minValue - candidate < majorUnit)
                {
                    candidate = DrawingUtils.RoundToSignificantDigits(candidate, digits);
                    axisMin = candidate;
                    candidate = DrawingUtils.SubtractWithPrecision(candidate, step);
                }
                // A minimum a full step or more below the data is raised by one step, unless it is
                // zero or trimming is off.
                if ((forceTrim || IsValueToken(layout.Model())) && axisMin <= DrawingUtils.SubtractWithPrecision(dataMin, step) && axisMin != 0d && trimMin)
                {
                    axisMin = DrawingUtils.AddWithPrecision(axisMin, step);
                }
                // When the data fills nearly all of the span, above the fixed ratio, the minimum
                // drops one more unit so the lowest point is not on the edge; zero is moved only
                // when allowZero holds.
                if (!(DrawingUtils.SubtractWithPrecision(dataMin, axisMin) > majorUnit) && (dataMin - maxValue) / (axisMin - maxValue) > 0.9523809523809523 && (axisMin != 0d || allowZero))
                {
                    axisMin = DrawingUtils.RoundToSignificantDigits(axisMin - majorUnit, digits);
                }
            }
            else
            {
                axisMin = layout.BottomMargin();
            }
        }
        else if (mode == 2)
        {
            double candidate = minValue;
            if (layout.CenterVertically())
            {
                // Mirror of the downward walk: climbs from minValue until the candidate is both
                // above maxValue and at least one unit beyond it.
                while (candidate <= maxValue || candidate < maxValue + majorUnit)
                {
                    candidate = DrawingUtils.RoundToSignificantDigits(candidate, digits);
                    axisMax = candidate;
                    candidate = DrawingUtils.AddWithPrecision(candidate, step);
                }
                if ((forceTrim || IsValueToken(layout.Model())) && axisMax >= dataMax + majorUnit && axisMax != 0d && trimMax)
                {
                    axisMax = DrawingUtils.SubtractWithPrecision(axisMax, step);
                }
                if (!(DrawingUtils.SubtractWithPrecision(axisMax, dataMax) > majorUnit) && (dataMax - minValue) / (axisMax - minValue) > 0.9523809523809523 && (axisMax != 0d || allowZero))
                {
                    axisMax = DrawingUtils.RoundToSignificantDigits(axisMax + majorUnit, digits);
                }
            }
            else
            {
                axisMax = layout.LeftMargin();
            }
        }
        else
        {
            // With no fixed bound, both walks start at zero, so the resulting range always
            // contains zero.
            double candidate = 0d;
            if (layout.PrintComments())
            {
                while (candidate >= minValue || minValue - candidate < majorUnit)
                {
                    candidate = DrawingUtils.RoundToSignificantDigits(candidate, digits);
                    axisMin = candidate;
                    candidate = DrawingUtils.SubtractWithPrecision(candidate, step);
                }
                if ((forceTrim || IsValueToken(layout.Model())) && axisMin <= DrawingUtils.SubtractWithPrecision(dataMin, step) && axisMin != 0d && trimMin)
                {
                    axisMin = DrawingUtils.AddWithPrecision(axisMin, step);
                }
                // Unlike mode 1, a zero minimum is never padded here, whatever allowZero says.
                if (!(DrawingUtils.SubtractWithPrecision(dataMin, axisMin) > majorUnit) && (dataMin - maxValue) / (axisMin - maxValue) > 0.9523809523809523 && axisMin != 0d)
                {
                    axisMin = DrawingUtils.RoundToSignificantDigits(axisMin - majorUnit, digits);
                }
            }
            else
            {
                axisMin = layout.BottomMargin();
            }

            candidate = 0d;
            if (layout.CenterVertically())
            {
                while (candidate <= maxValue || candidate < maxValue + majorUnit)
                {
                    candidate = DrawingUtils.RoundToSignificantDigits(candidate, digits);
                    axisMax = candidate;
                    candidate = DrawingUtils.AddWithPrecision(candidate, step);
                }
                if ((forceTrim || IsValueToken(layout.Model())) && axisMax >= dataMax + majorUnit && axisMax != 0d && trimMax)
                {
                    axisMax = DrawingUtils.SubtractWithPrecision(axisMax, step);
                }
                if (!(DrawingUtils.SubtractWithPrecision(axisMax, dataMax) > majorUnit) && (dataMax - minValue) / (axisMax - minValue) > 0.9523809523809523 && axisMax != 0d)
                {
                    axisMax = DrawingUtils.RoundToSignificantDigits(axisMax + majorUnit, digits);
                }
            }
            else
            {
                axisMax = layout.LeftMargin();
            }
        }

        double savedUnit = majorUnit;
        // Example: span 12 with unit 1 gives 12 ticks, at or over either limit, so the unit is
        // coarsened and kept.
        double tickCount = (axisMax - axisMin) / majorUnit;
        int limit = IsNewlineCode(layout.Model().GetChartType()) ? 10 : 11;
        if (tickCount >= limit)
        {
            NormalizeUp(ref majorUnit);
            return;
        }
        NormalizeDown(ref majorUnit);
        // If the finer unit would produce more than ten intervals, the original unit is restored.
        // Example: span 6, unit 1 refined to 0.5 gives 12 intervals, so 1 is kept.
        if (axisMax - axisMin > 10d * majorUnit)
        {
            majorUnit = savedUnit;
        }
    }

    internal static void SolveTicks(ChartLayout layout, double minValue, double maxValue, PatternKind2 valueKind, float axisLength, bool autoScale, ChartSeriesGroup group, bool autoMin, bool autoMax, bool autoUnit)
    {
        layout.Model();
        ArrayList values = layout.tickValues;
        if (layout.Scaling() == Alignment6.Logarithmic)
        {
            return;
        }
        // Two or fewer ticks are left as they are, and logarithmic axes are not tuned here.
        if (values.Count <= 2)
        {
            return;
        }

        double lower = minValue;
        double upper = maxValue;
        // An all-zero range is given fixed limits, and both ends stop being automatic for the rest
        // of this call.
        if (minValue == maxValue && minValue == 0d)
        {
            layout.LowerLimit(1d);
            minValue = 1d;
            lower = 1d;
            layout.UpperLimit(0d);
            autoMin = false;
            autoMax = false;
        }

        // Nothing further is adjusted unless both automatic scaling and automatic major unit are
        // on.
        if (!autoScale || !autoUnit)
        {
            return;
        }

        bool isPercent = IsOperatorCode(valueKind);
        if (isPercent)
        {
            if (minValue == 100d && autoMin)
            {
                layout.LowerLimit(100d);
            }
            if (maxValue == -100d && autoMax)
            {
                layout.UpperLimit(-100d);
            }
        }

        double lastValue = (double)layout.tickValues[layout.tickValues.Count - 1];
        double firstValue = (double)layout.tickValues[0];
        int roundMode;
        // A zero first tick is checked last, so it wins over a zero last tick when both ends are
        // automatic. When neither end is automatic the mode is 2.
        if (autoMin && autoMax)
        {
            roundMode = 3;
            if (lastValue == 0d)
            {
                roundMode = 2;
            }
            if (firstValue == 0d)
            {
                roundMode = 1;
            }
        }
        else if (autoMax)
        {
            roundMode = 1;
        }
        else
        {
            roundMode = 2;
        }

        double unit = layout.TopMargin();
        SolveScaleRef(ref unit, layout, group, axisLength, roundMode, lastValue, firstValue, lower, upper, autoMin, autoMax, isPercent);
        if (values.Count < 2)
        {
            return;
        }
        // The axis limits are copied from the first and last entries of the tick list after
        // layout.
        layout.LowerLimit((double)values[0]);
        layout.UpperLimit((double)values[values.Count - 1]);
        layout.LowerBound(unit);
        if (layout.DraftQuality())
        {
            layout.UpperBound(layout.TopMargin() / 5d);
        }
    }

    /// <summary>
    /// Recurses while the labels stay crowded, each time coarsening the unit and laying the labels
    /// out again.
    /// </summary>
    private static void SolveScaleRef(ref double majorUnit, ChartLayout layout, ChartSeriesGroup group, float axisLength, int roundMode, double lastValue, double firstValue, double lower, double upper, bool autoMin, bool autoMax, bool isPercent)
    {
        ChartView view = layout.Model();
        ArrayList values = layout.tickValues;
        if (layout.Scaling() == Alignment6.Logarithmic)
        {
            return;
        }
        if (values.Count <= 2)
        {
            return;
        }

        float labelWidth = layout.Renderer().MeasuredWidth();
        // Example: a 300 long axis with 6 ticks gives a spacing of 60. A label width of 30 gives a
        // ratio of 2, under 3, so the unit is coarsened; a width of 5 gives 12, over 9, so it is
        // refined. Ratios from 3 to 9 are left alone.
        float spacing = axisLength / (layout.tickValues.Count - 1);
        if (spacing / labelWidth > 9f && (IsValueToken(view) || !autoMin || !autoMax))
        {
            NormalizeDown(ref majorUnit);
            // If refining would make the first-to-last span exceed eleven units, the refinement is
            // undone and no relayout happens.
            if ((double)values[0] - (double)values[values.Count - 1] > 11d * majorUnit)
            {
                NormalizeUp(ref majorUnit);
                return;
            }
            LayoutLabels(layout, roundMode, majorUnit, lastValue, firstValue, values, lower, upper, autoMin, autoMax, isPercent);
            return;
        }

        if (spacing / labelWidth < 3f)
        {
            NormalizeUp(ref majorUnit);
            LayoutLabels(layout, roundMode, majorUnit, lastValue, firstValue, values, lower, upper, autoMin, autoMax, isPercent);
            SolveScaleRef(ref majorUnit, layout, group, axisLength, roundMode, lastValue, firstValue, lower, upper, autoMin, autoMax, isPercent);
        }
    }

    /// <summary>
    /// Returns the narrowest, not the widest, formatted tick label. With no tick values the large
    /// starting value is returned unchanged.
    /// </summary>
    private static float MeasureLabelWidth(ChartLayout layout, ChartSeriesGroup group, float axisLength)
    {
        PatternKind2 valueKind = group.GetBaseType();
        TextStyle style = layout.Renderer();
        ShapeElement label = group.GetPoints().ItemAt(0);
        string numberFormat = label != null ? label.GetSubtitleText() : null;
        bool sourceLinked = label != null && label.GetIsEnabled();
        // The first point's format is used only when the renderer style is active and the group
        // has a first point; otherwise the axis formatter is used.
        bool useLabelFormat = style.IsActive() && label != null;

        float minWidth = 2.1474836E+09f;
        for (int index = 0; index < layout.tickValues.Count; index++)
        {
            double value = (double)layout.tickValues[index];
            if (IsOperatorCode(valueKind))
            {
                // Percent values are divided by 100 and switch to a fixed format. The division
                // applies to each freshly read tick value, so it does not accumulate.
                value /= 100d;
                numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 7);
            }
            // Scales the value by ten to the power of the legend panel's status before formatting.
            value *= Math.Pow(10d, (int)layout.LegendPanel().Status());

            string text;
            if (useLabelFormat)
            {
                text = CellRenderer2.FormatValue(layout.Model().RendererHost(), value, numberFormat, sourceLinked);
            }
            else
            {
                text = CellRenderer3.FormatAxisLabel(layout, value);
            }

            Size area = new Size(layout.Model().Width, layout.Model().get_Height());
            // Each label is measured with the style's rotation and font, inside the chart's full
            // width and height.
            Size size = TextMeasure.MeasureRotatedTextInSize(layout.Model().GetCanvas(), text, style.GetDepth(), style.TextFont(), area, PatternKind.Center, PatternKind.Center);
            if (size.Width < minWidth)
            {
                minWidth = size.Width;
            }
        }
        return minWidth;
    }
}
