/*
 * Draws an axis's major and minor gridlines inside a rectangle on a canvas. PaintGridLines turns
 * the axis range into a pixels-per-unit scale, which is per category or date unit on category-like
 * axes and per value or log decade otherwise. It walks the range by the major unit, then by the
 * minor unit, and passes each pixel offset to DrawGridLine. DrawGridLine turns the offset into a
 * full-width or full-height line drawn with the major or minor line format. Lines at the range
 * ends are skipped when the axis border line is shown, and on linear axes minor lines that fall on
 * a visible major line are skipped too.
 */
using System;
using System.Drawing;

internal partial struct LabelRenderer2
{
    internal static void PaintGridLines(Canvas context, AxisScale2 scale, Rectangle bounds, bool isVertical, DataSeries3 series)
    {
        if (ChartRenderHelper.IsRectangleEmpty(bounds))
        {
            return;
        }

        if (!scale.GetMajorGridLines().IsVisible() && !scale.GetMinorGridLines().IsVisible())
        {
            return;
        }

        bool isCategoryLike = (int)scale.GetScaleMode() == (int)ScaleMode.Category || scale.GetScaleMode() == ScaleMode.Series;
        // A vertical category or series axis, or a non-vertical value axis, gets horizontal lines;
        // the other two combinations get vertical lines.
        bool horizontalLines = isVertical == isCategoryLike;
        bool reversed = scale.IsReversed();
        bool date1904 = scale.GetAxis().Is1904DateSystem();

        // length is the pixel span that the whole axis range is spread across, chosen by the same
        // orientation and mode pairing.
        int length;
        if (isVertical)
        {
            length = isCategoryLike ? bounds.Height : bounds.Width;
        }
        else
        {
            length = isCategoryLike ? bounds.Width : bounds.Height;
        }

        double pixelsPerUnit = 0d;
        bool isDateAxis = scale.GetOrientation() == Orientation2.Time && isCategoryLike;
        // On a logarithmic scale, maximum and majorUnit are moved into log10 space, so a major
        // unit of 10 steps exactly one decade.
        double maximum = scale.IsLogarithmic() ? ChartRenderHelper.ComputeLog10(scale.GetMaximum()) : scale.GetMaximum();
        double majorUnit = scale.IsLogarithmic() ? ChartRenderHelper.ComputeLog10(scale.GetMajorUnit()) : scale.GetMajorUnit();
        // Steps are counted per category only when the series is not value based; otherwise the
        // axis is scaled by its numeric range.
        bool usesCategorySteps = !series.IsValueBased() && isCategoryLike;
        double minimum;

        if (usesCategorySteps)
        {
            double upper = (int)scale.GetMaximum();
            minimum = (int)scale.GetMinimum();
            bool betweenCategories = scale.GetAxis().GetCrossAxis().IsBetweenCategories() || scale.GetAxis().IsBetweenCategories();
            int count;
            if (isDateAxis)
            {
                if (betweenCategories)
                {
                    // Between categories, the date count gains one slot, and maximum moves one
                    // interval further so that a closing line can fall at the far edge.
                    count = DiffDatesByUnit(scale.GetBaseUnit(), (int)upper, (int)minimum, date1904) + 1;
                    maximum = AddDateInterval(scale.GetBaseUnit(), scale.GetMajorUnitScale(), 1, (int)maximum, date1904);
                }
                else
                {
                    count = DiffDatesByUnit(scale.GetBaseUnit(), (int)upper, (int)minimum, date1904);
                    if (count == 0)
                    {
                        count = 1;
                    }
                }
            }
            else
            {
                // Example: categories 1 to 5 and a length of 500. Between categories, count is 5,
                // so each category is 100 px, and maximum becomes 6 so the last line lands at 500.
                // On categories, count is 4, so each is 125 px. A zero count is raised to 1 to
                // keep the division finite.
                if (betweenCategories)
                {
                    count = (int)upper - (int)minimum + 1;
                    maximum++;
                }
                else
                {
                    count = (int)upper - (int)minimum;
                    if (count == 0)
                    {
                        count = 1;
                    }
                }
            }

            pixelsPerUnit = (double)length / (double)count;
        }
        else
        {
            double upper = scale.IsLogarithmic() ? ChartRenderHelper.ComputeLog10(scale.GetMaximum()) : scale.GetMaximum();
            minimum = scale.IsLogarithmic() ? ChartRenderHelper.ComputeLog10(scale.GetMinimum()) : scale.GetMinimum();
            // Value axes spread the min-to-max span, or its log10 span, evenly over length.
            pixelsPerUnit = length / (upper - minimum);
        }

        bool axisLineVisible;

        // A unit that is not positive draws no major lines, because the loop below could never
        // advance.
        if (scale.GetMajorGridLines().IsVisible() && majorUnit > 0d)
        {
            double value = minimum;
            while (value <= maximum)
            {
                double offset;
                if (isDateAxis)
                {
                    // On date axes, the offset comes from the number of base units since minimum,
                    // not from the raw difference between the values.
                    int units = DiffDatesByUnit(scale.GetBaseUnit(), (int)value, (int)minimum, date1904);
                    offset = pixelsPerUnit * units;
                }
                else
                {
                    offset = pixelsPerUnit * (value - minimum);
                }

                axisLineVisible = scale.GetAxis().GetBorder().GetLine().IsVisible();
                // When the axis border line is visible, lines at the very ends are left to the
                // border so they are not drawn twice.
                if (!axisLineVisible || (value != minimum && value != maximum))
                {
                    DrawGridLine(context, scale, bounds, horizontalLines, reversed, offset, true);
                }

                if (isDateAxis)
                {
                    value = AddDateInterval(scale.GetBaseUnit(), scale.GetMajorUnitScale(), (int)majorUnit, (int)value, date1904);
                }
                else if (usesCategorySteps)
                {
                    value += majorUnit * scale.GetUnitScale();
                }
                else
                {
                    value = ChartRenderHelper.AddWithPrecision(value, majorUnit);
                }
            }
        }

        if (scale.IsLogarithmic())
        {
            double logBase = scale.GetMinorUnit();
            int power = ChartRenderHelper.GetOrderOfMagnitude(logBase);
            double step = ChartRenderHelper.ComputeLog10(logBase);
            // A minor unit of 1 or less gives a step that is not positive, and then no minor lines
            // are drawn.
            if (!scale.GetMinorGridLines().IsVisible() || !(logBase > 0d) || !(step > 0d))
            {
                return;
            }

            // The loop runs one step past maximum so that the subdivisions of the last partial
            // decade are reached; positions beyond maximum are filtered out below.
            for (double decade = minimum; decade <= maximum + step; decade = ChartRenderHelper.AddWithPrecision(decade, step))
            {
                for (int multiplier = 1; multiplier <= 10; multiplier++)
                {
                    // With power 1 and minimum 0, multipliers 1 to 10 give log10 positions 0,
                    // 0.301, 0.477 and so on up to 1.
                    double position = Math.Pow((double)multiplier, (double)power) * Math.Pow(10d, decade);
                    position = ChartRenderHelper.ComputeLog10(position);
                    // Multiplier 1 is drawn only for the first decade; in later decades that
                    // position is skipped.
                    if (multiplier == 1 && decade != minimum)
                    {
                        continue;
                    }

                    if (!(position <= maximum))
                    {
                        continue;
                    }

                    DrawGridLine(context, scale, bounds, horizontalLines, reversed, pixelsPerUnit * (position - minimum), false);
                }
            }
        }
        else
        {
            double minorUnit = scale.GetMinorUnit();
            if (!scale.GetMinorGridLines().IsVisible() || !(minorUnit > 0d))
            {
                return;
            }

            // stepsPerMajor is the number of base units in one major interval measured from
            // minimum, so that minor dates can be tested for falling on a major line.
            int stepsPerMajor = 0;
            if (isDateAxis)
            {
                int majorEnd = AddDateInterval(scale.GetBaseUnit(), scale.GetMajorUnitScale(), (int)majorUnit, (int)minimum, date1904);
                stepsPerMajor = DiffDatesByUnit(scale.GetBaseUnit(), majorEnd, (int)minimum, date1904);
            }

            double value = minimum;
            while (value <= maximum)
            {
                bool onMajorLine = false;
                double offset;
                if (isDateAxis)
                {
                    int units = DiffDatesByUnit(scale.GetBaseUnit(), (int)value, (int)minimum, date1904);
                    offset = pixelsPerUnit * units;
                    if (stepsPerMajor != 0 && units % stepsPerMajor == 0 && scale.GetMajorGridLines().IsVisible())
                    {
                        onMajorLine = true;
                    }
                }
                else
                {
                    offset = pixelsPerUnit * (value - minimum);
                    // Example: minimum 0, major 10, minor 2. At value 10, 10 % 10 is 0, so that
                    // minor line is skipped because the major pass already drew it. A zero
                    // majorUnit gives NaN here, so the line is not treated as major.
                    if (ChartRenderHelper.SubtractWithPrecision(value, minimum) % majorUnit == 0d && scale.GetMajorGridLines().IsVisible())
                    {
                        onMajorLine = true;
                    }
                }

                axisLineVisible = scale.GetAxis().GetBorder().GetLine().IsVisible();
                // Log-scale minor lines above skip neither this end test nor the major-overlap
                // test; only this linear branch does.
                bool onAxisLine = axisLineVisible && (value == minimum || value == maximum);
                if (!onAxisLine && !onMajorLine)
                {
                    DrawGridLine(context, scale, bounds, horizontalLines, reversed, offset, false);
                }

                if (isDateAxis)
                {
                    value = AddDateInterval(scale.GetBaseUnit(), scale.GetMinorUnitScale(), (int)minorUnit, (int)value, date1904);
                }
                else if (usesCategorySteps)
                {
                    value += minorUnit * scale.GetUnitScale();
                }
                else
                {
                    value = ChartRenderHelper.AddWithPrecision(value, minorUnit);
                }
            }
        }
    }

    /// <summary>
    /// Offsets grow from the bottom edge for horizontal lines and from the left edge for vertical
    /// ones; reversed flips them to the top and right edges.
    /// </summary>
    private static void DrawGridLine(Canvas context, AxisScale2 scale, Rectangle bounds, bool horizontal, bool reversed, double offset, bool major)
    {
        if (horizontal)
        {
            // Example: Y 10 and Height 200 put Bottom at 210, so offset 50 gives y 160, or 60 when
            // reversed.
            float y = reversed ? (float)(bounds.Y + offset) : (float)(bounds.Bottom - offset);
            if (major)
            {
                LineStyleRenderer.DrawLineXY(context, bounds.X, y, bounds.Right, y, scale.GetMajorGridLines());
            }
            else
            {
                LineStyleRenderer.DrawLineXY(context, bounds.X, y, bounds.Right, y, scale.GetMinorGridLines());
            }
        }
        else
        {
            float x = reversed ? (float)(bounds.Right - offset) : (float)(bounds.X + offset);
            if (major)
            {
                LineStyleRenderer.DrawLineXY(context, x, bounds.Y, x, bounds.Bottom, scale.GetMajorGridLines());
            }
            else
            {
                LineStyleRenderer.DrawLineXY(context, x, bounds.Y, x, bounds.Bottom, scale.GetMinorGridLines());
            }
        }
    }
}
