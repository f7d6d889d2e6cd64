/*
 * Draws an axis's major and minor gridlines across a plot rectangle. It first picks the line
 * direction and computes a pixels-per-unit scale, either from the continuous value range or from a
 * count of categories or date units. Major lines are then drawn from min up to limit with
 * MinorAxis(). For auto-scaled axes, minor lines are placed per decade with LabelAxis(); otherwise
 * they are placed at a linear minor step. Either way, edge lines are skipped when the overlay host
 * line is visible, and linear minor lines are skipped where a major line was already drawn.
 */
using System;
using System.Drawing;

internal partial struct LabelRenderer
{
    internal static void DrawGridLines(Canvas canvas, LogarithmicAxis axis, Rectangle bounds, bool rotated, ChartSeries2 series)
    {
        if (RenderHelpers.HasPositiveSize(bounds))
            return;
        if (!axis.MinorAxis().HasVisibleLine() && !axis.LabelAxis().HasVisibleLine())
            return;

        ElementKind kind = axis.Mode2();
        bool primaryKind = kind == ElementKind.Category || kind == ElementKind.Series;
        // A category axis that is not rotated gets vertical lines, and a value axis that is not
        // rotated gets horizontal lines; rotation swaps both, and length is taken along the chosen
        // direction.
        bool horizontal = rotated == primaryKind;
        int length = horizontal ? bounds.Height : bounds.Width;

        bool isDate = axis.Orientation() == Orientation2.Date && primaryKind;

        // limit is the last value at which a line may be drawn; in between-categories mode it is
        // pushed one step past max below.
        double limit = axis.IsAutoScaled() ? axis.ToLog(axis.LeftMargin()) : axis.LeftMargin();
        double majorUnit = axis.IsAutoScaled() ? axis.ToLog(axis.TopMargin()) : axis.TopMargin();

        bool continuous = series.IsLogicalOperator() || !primaryKind;
        double max;
        double min;
        double scale;
        if (continuous)
        {
            max = axis.IsAutoScaled() ? axis.ToLog(axis.LeftMargin()) : axis.LeftMargin();
            min = axis.IsAutoScaled() ? axis.ToLog(axis.BottomMargin()) : axis.BottomMargin();
            // Pixels per value unit, for example length 200 with max 10 and min 0 gives 20 pixels
            // per unit.
            scale = length / (max - min);
        }
        else
        {
            max = (int)axis.LeftMargin();
            min = (int)axis.BottomMargin();
            // In between mode lines sit on category boundaries, so one extra slot is counted and
            // limit moves one step further.
            bool between = axis.Owner2().HorizontalBar().IsBetweenCategories() || axis.Owner2().IsPrinting();
            int count;
            if (isDate)
            {
                // For dates the slot count is the number of units between min and max, not the raw
                // difference of the two values.
                count = GetUnitDifference(axis.Kind(), (int)max, (int)min, axis.Owner2().IsDirty());
                if (between)
                {
                    count++;
                    limit = AddInterval(axis.Kind(), axis.PaperSize(), 1, (int)limit, axis.Owner2().IsDirty());
                }
                else if (count == 0)
                {
                    count = 1;
                }
            }
            else
            {
                // For example min 1 and max 5 gives 4 slots, or 5 slots with limit 6 in between
                // mode; a zero count becomes 1 so the scale division cannot be by zero.
                count = (int)max - (int)min;
                if (between)
                {
                    count++;
                    limit++;
                }
                else if (count == 0)
                {
                    count = 1;
                }
            }
            scale = (double)length / (double)count;
        }

        // Major gridlines
        if (axis.MinorAxis().HasVisibleLine() && majorUnit > 0d)
        {
            double value = min;
            while (value <= limit)
            {
                double offset;
                if (isDate)
                {
                    int units = GetUnitDifference(axis.Kind(), (int)value, (int)min, axis.Owner2().IsDirty());
                    offset = scale * units;
                }
                else
                {
                    // Offset is the pixel distance from the min end of the axis.
                    offset = scale * (value - min);
                }

                // When the overlay host line is visible, lines at min and limit are skipped.
                bool atEdge = axis.Owner2().OverlayHost().Line.HasVisibleLine() && (value == min || value == limit);
                if (!atEdge)
                {
                    if (horizontal)
                    {
                        // FitToPage flips the direction, for example with offset 40 and Bottom 300
                        // the line is at 260, or at Y plus 40 when FitToPage is set.
                        float lineY = axis.FitToPage() ? (float)(bounds.Y + offset) : (float)(bounds.Bottom - offset);
                        axis.MinorAxis().DrawLine(bounds.X, lineY, bounds.Right, lineY);
                    }
                    else
                    {
                        float lineX = axis.FitToPage() ? (float)(bounds.Right - offset) : (float)(bounds.X + offset);
                        axis.MinorAxis().DrawLine(lineX, bounds.Y, lineX, bounds.Bottom);
                    }
                }

                // Date values advance by whole calendar intervals, continuous values by the major
                // unit through AddWithPrecision, and category values by the major unit times
                // FirstPageNumber().
                if (isDate)
                    value = AddInterval(axis.Kind(), axis.PaperSize(), (int)majorUnit, (int)value, axis.Owner2().IsDirty());
                else if (continuous)
                    value = RenderHelpers.AddWithPrecision(value, majorUnit);
                else
                    value += majorUnit * axis.FirstPageNumber();
            }
        }

        // Logarithmic minor gridlines
        if (axis.IsAutoScaled())
        {
            // RightMargin() supplies the base, and its order of magnitude is the exponent used for
            // each minor position.
            double logBase = axis.RightMargin();
            int exponent = RenderHelpers.GetOrderOfMagnitude(logBase);
            double step = axis.ToLog(logBase);
            if (!axis.LabelAxis().HasVisibleLine() || !(logBase > 0d) || !(step > 0d))
                return;

            // The loop runs one step past limit so the last decade's minor lines are reached;
            // positions beyond limit are dropped below.
            for (double decade = min; decade <= limit + step; decade = RenderHelpers.AddWithPrecision(decade, step))
            {
                for (int multiplier = 1; multiplier <= 10; multiplier++)
                {
                    double position = Math.Pow((double)multiplier, (double)exponent) * Math.Pow(10d, decade);
                    position = axis.ToLog(position);
                    // Multiplier 1 gives the decade value itself, so it is drawn only for the
                    // first decade.
                    if (multiplier == 1 && decade != min)
                        continue;
                    if (!(position <= limit))
                        continue;

                    double offset = scale * (position - min);
                    if (horizontal)
                    {
                        float lineY = axis.FitToPage() ? (float)(bounds.Y + offset) : (float)(bounds.Bottom - offset);
                        axis.LabelAxis().DrawLine(bounds.X, lineY, bounds.Right, lineY);
                    }
                    else
                    {
                        float lineX = axis.FitToPage() ? (float)(bounds.Right - offset) : (float)(bounds.X + offset);
                        axis.LabelAxis().DrawLine(lineX, bounds.Y, lineX, bounds.Bottom);
                    }
                }
            }
            // Returning here keeps the linear minor pass from also running.
            return;
        }

        // Linear minor gridlines
        double minorUnit = axis.RightMargin();
        if (!axis.LabelAxis().HasVisibleLine() || !(minorUnit > 0d))
            return;

        int majorSpan = 0;
        if (isDate)
        {
            // majorSpan is the major interval measured in date units from min, used to detect
            // minor dates that fall on a major line.
            int majorEnd = AddInterval(axis.Kind(), axis.PaperSize(), (int)majorUnit, (int)min, axis.Owner2().IsDirty());
            majorSpan = GetUnitDifference(axis.Kind(), majorEnd, (int)min, axis.Owner2().IsDirty());
        }

        double current = min;
        while (current <= limit)
        {
            bool onMajor = false;
            double offset;
            if (isDate)
            {
                int units = GetUnitDifference(axis.Kind(), (int)current, (int)min, axis.Owner2().IsDirty());
                offset = scale * units;
                if (units % majorSpan == 0 && axis.MinorAxis().HasVisibleLine())
                    onMajor = true;
            }
            else
            {
                offset = scale * (current - min);
                // A minor value whose distance from min is a multiple of the major unit lies on a
                // major line, for example min 0, major 5 and minor 1 skips 5 and 10.
                if (RenderHelpers.SubtractWithPrecision(current, min) % majorUnit == 0d && axis.MinorAxis().HasVisibleLine())
                    onMajor = true;
            }

            bool atEdge = axis.Owner2().OverlayHost().Line.HasVisibleLine() && (current == min || current == limit);
            if (!atEdge && !onMajor)
            {
                if (horizontal)
                {
                    float lineY = axis.FitToPage() ? (float)(bounds.Y + offset) : (float)(bounds.Bottom - offset);
                    axis.LabelAxis().DrawLine(bounds.X, lineY, bounds.Right, lineY);
                }
                else
                {
                    float lineX = axis.FitToPage() ? (float)(bounds.Right - offset) : (float)(bounds.X + offset);
                    axis.LabelAxis().DrawLine(lineX, bounds.Y, lineX, bounds.Bottom);
                }
            }

            // The step rule matches the major loop, using the minor unit instead.
            if (isDate)
                current = AddInterval(axis.Kind(), axis.PaperSource(), (int)minorUnit, (int)current, axis.Owner2().IsDirty());
            else if (continuous)
                current = RenderHelpers.AddWithPrecision(current, minorUnit);
            else
                current += minorUnit * axis.FirstPageNumber();
        }
    }
}
