/*
 * Draws the major and minor grid lines of one chart axis inside a plot rectangle. It first picks
 * the pixel extent along the axis and a scale in pixels per unit, which is per category on
 * non-scatter category axes and per value otherwise. It then walks values from the minimum up to
 * the maximum and turns each into an offset from the left or bottom edge, or from the right or top
 * edge when the axis is reversed. Date category axes step by calendar intervals and measure
 * offsets by counting base units between dates. Log axes use their own minor-line loop and return
 * early.
 */
using System;
using System.Drawing;

internal partial struct AxisGridPainter
{
    internal static void PaintAxisTicks(Canvas context, AxisScale3 axis, Rectangle bounds, bool swapped, DataSeries2 series)
    {
        // Nothing is drawn into an empty rectangle.
        if (GeometryHelper2.IsEmpty(bounds))
        {
            return;
        }
        // With both grid line sets hidden there is nothing to draw, so the scale work is skipped.
        if (!axis.MajorGridLines().IsVisible() && !axis.MinorGridLines().IsVisible())
        {
            return;
        }

        ScaleMode mode = axis.GetScaleMode();
        // Category and series axes run across the plot and value axes run up it, and swapping
        // flips that. An unswapped category axis uses Width, while a swapped one uses Height.
        bool isCategory = mode == ScaleMode.Category || mode == ScaleMode.Series;
        int extent;
        if (swapped)
        {
            extent = isCategory ? bounds.Height : bounds.Width;
        }
        else
        {
            extent = isCategory ? bounds.Width : bounds.Height;
        }

        double scale = 0d;
        bool isDate = axis.CategoryType() == Orientation2.Time && isCategory;
        bool isLog = axis.IsLogScale();
        // On a log axis the maximum and major unit are moved into transformed space so they can be
        // compared with the transformed minimum below.
        double maxValue = isLog ? axis.TransformValue(axis.MaxValue()) : axis.MaxValue();
        double majorUnit = isLog ? axis.TransformValue(axis.MajorUnit()) : axis.MajorUnit();
        double rangeEnd;
        double minValue;

        // Non-scatter category axes divide the extent by a category count. All other axes divide
        // it by the value span.
        if (!series.IsScatter() && isCategory)
        {
            rangeEnd = (int)axis.MaxValue();
            minValue = (int)axis.MinValue();
            bool padded = axis.Chart().Options().HasPaddedCategories() || axis.Chart().IsBetweenCategories();
            int categoryCount;
            if (isDate)
            {
                if (padded)
                {
                    // A padded date axis gets one extra slot, and maxValue is moved forward by one
                    // interval so the major loop also reaches the far edge.
                    categoryCount = CountMonthsBetween(axis.BaseUnit(), (int)rangeEnd, (int)minValue, axis.Chart().IsDate1904()) + 1;
                    maxValue = AddDateInterval(axis.BaseUnit(), axis.MajorUnitScale(), 1, (int)maxValue, axis.Chart().IsDate1904());
                }
                else
                {
                    categoryCount = CountMonthsBetween(axis.BaseUnit(), (int)rangeEnd, (int)minValue, axis.Chart().IsDate1904());
                    // A single date guards the division below against a zero count.
                    if (categoryCount == 0)
                    {
                        categoryCount = 1;
                    }
                }
            }
            else if (padded)
            {
                // Padded example: min 1, max 5 and width 500 give 5 categories at 100 px each.
                // maxValue becomes 6, so the last line lands at 500.
                categoryCount = (int)rangeEnd - (int)minValue + 1;
                maxValue++;
            }
            else
            {
                // Unpadded example: min 1, max 5 and width 500 give 4 gaps at 125 px each. A min
                // equal to the max is forced to 1 to avoid dividing by zero.
                categoryCount = (int)rangeEnd - (int)minValue;
                if (categoryCount == 0)
                {
                    categoryCount = 1;
                }
            }
            scale = (double)extent / (double)categoryCount;
        }
        else
        {
            rangeEnd = isLog ? axis.TransformValue(axis.MaxValue()) : axis.MaxValue();
            minValue = isLog ? axis.TransformValue(axis.MinValue()) : axis.MinValue();
            // Example: min 0, max 100 and height 200 give 2 px per unit, so the value 30 sits 60
            // px from the edge.
            scale = extent / (rangeEnd - minValue);
        }

        // Lines are vertical when exactly one of swapped and isCategory is true, as on an
        // unswapped category axis.
        bool vertical = swapped != isCategory;

        // A positive major unit is required, because a zero or negative step would never pass
        // maxValue.
        if (axis.MajorGridLines().IsVisible() && majorUnit > 0d)
        {
            double majorValue = minValue;
            while (majorValue <= maxValue)
            {
                double majorOffset;
                if (isDate)
                {
                    // Date offsets count base units between the two dates instead of subtracting
                    // serial values, so uneven months still map to whole slots.
                    int units = CountMonthsBetween(axis.BaseUnit(), (int)majorValue, (int)minValue, axis.Chart().IsDate1904());
                    majorOffset = scale * units;
                }
                else
                {
                    majorOffset = scale * (majorValue - minValue);
                }

                // When the plot area border has a line, major lines at the minimum and maximum are
                // skipped because the border already sits there.
                if (!(axis.Chart().PlotArea().Border().HasLine() && (majorValue == minValue || majorValue == maxValue)))
                {
                    if (vertical)
                    {
                        // Reversed axes measure from the right edge instead of the left.
                        if (!axis.IsReversed())
                        {
                            axis.MajorGridLines().DrawLine((float)(bounds.X + majorOffset), (float)bounds.Y, (float)(bounds.X + majorOffset), (float)bounds.Bottom);
                        }
                        else
                        {
                            axis.MajorGridLines().DrawLine((float)(bounds.Right - majorOffset), (float)bounds.Y, (float)(bounds.Right - majorOffset), (float)bounds.Bottom);
                        }
                    }
                    else if (!axis.IsReversed())
                    {
                        // Horizontal lines measure up from Bottom because screen y grows downward.
                        // Reversed axes measure down from the top.
                        axis.MajorGridLines().DrawLine((float)bounds.X, (float)(bounds.Bottom - majorOffset), (float)bounds.Right, (float)(bounds.Bottom - majorOffset));
                    }
                    else
                    {
                        axis.MajorGridLines().DrawLine((float)bounds.X, (float)(bounds.Y + majorOffset), (float)bounds.Right, (float)(bounds.Y + majorOffset));
                    }
                }

                if (isDate)
                {
                    // Date axes advance by majorUnit calendar intervals from the current date.
                    majorValue = AddDateInterval(axis.BaseUnit(), axis.MajorUnitScale(), (int)majorUnit, (int)majorValue, axis.Chart().IsDate1904());
                }
                else if (!series.IsScatter() && isCategory)
                {
                    // Category axes advance by the unit multiplied by StepFactor.
                    majorValue += majorUnit * axis.StepFactor();
                }
                else
                {
                    majorValue = GeometryHelper2.Add(majorValue, majorUnit);
                }
            }
        }

        // The log branch always returns, so the linear minor code below never runs for log axes.
        if (isLog)
        {
            double logMinorUnit = axis.MinorUnit();
            int exponent = GeometryHelper2.GetExponent(logMinorUnit);
            double logStep = axis.IsLogScale() ? axis.TransformValue(logMinorUnit) : logMinorUnit;
            if (!axis.MinorGridLines().IsVisible() || !(logMinorUnit > 0d) || !(logStep > 0d))
            {
                return;
            }

            // The loop runs one step past maxValue so points inside the last step are generated.
            // Points beyond maxValue are dropped at the check further down.
            for (double decade = minValue; decade <= maxValue + logStep; decade = GeometryHelper2.Add(decade, logStep))
            {
                for (int multiplier = 1; multiplier <= 10; multiplier++)
                {
                    double minorLogValue = Math.Pow((double)multiplier, (double)exponent) * Math.Pow(10d, decade);
                    minorLogValue = axis.TransformValue(minorLogValue);
                    // Multiplier 1 is drawn only in the first step.
                    if (multiplier == 1 && decade != minValue)
                    {
                        continue;
                    }
                    if (!(minorLogValue <= maxValue))
                    {
                        continue;
                    }

                    // Offsets use the transformed value, so points crowd toward each step's upper
                    // end.
                    double logOffset = scale * (minorLogValue - minValue);
                    if (vertical)
                    {
                        if (!axis.IsReversed())
                        {
                            axis.MinorGridLines().DrawLine((float)(bounds.X + logOffset), (float)bounds.Y, (float)(bounds.X + logOffset), (float)bounds.Bottom);
                        }
                        else
                        {
                            axis.MinorGridLines().DrawLine((float)(bounds.Right - logOffset), (float)bounds.Y, (float)(bounds.Right - logOffset), (float)bounds.Bottom);
                        }
                    }
                    else if (!axis.IsReversed())
                    {
                        axis.MinorGridLines().DrawLine((float)bounds.X, (float)(bounds.Bottom - logOffset), (float)bounds.Right, (float)(bounds.Bottom - logOffset));
                    }
                    else
                    {
                        axis.MinorGridLines().DrawLine((float)bounds.X, (float)(bounds.Y + logOffset), (float)bounds.Right, (float)(bounds.Y + logOffset));
                    }
                }
            }
            return;
        }

        double minorUnit = axis.MinorUnit();
        if (!axis.MinorGridLines().IsVisible() || !(minorUnit > 0d))
        {
            return;
        }

        // On a date axis this counts how many base units one major interval spans from the start.
        // The count is used to detect minor positions that fall on major lines.
        int stepsPerMajor = 0;
        if (isDate)
        {
            int nextMajor = AddDateInterval(axis.BaseUnit(), axis.MajorUnitScale(), (int)majorUnit, (int)minValue, axis.Chart().IsDate1904());
            stepsPerMajor = CountMonthsBetween(axis.BaseUnit(), nextMajor, (int)minValue, axis.Chart().IsDate1904());
        }

        double minorValue = minValue;
        while (minorValue <= maxValue)
        {
            bool onMajor = false;
            double minorOffset;
            if (isDate)
            {
                int unitsFromStart = CountMonthsBetween(axis.BaseUnit(), (int)minorValue, (int)minValue, axis.Chart().IsDate1904());
                minorOffset = scale * unitsFromStart;
                // A minor date is on a major line when its unit count is a whole multiple of that
                // span and major lines are shown, so it is not drawn twice.
                if (unitsFromStart % stepsPerMajor == 0 && axis.MajorGridLines().IsVisible())
                {
                    onMajor = true;
                }
            }
            else
            {
                minorOffset = scale * (minorValue - minValue);
                // A non-date minor value is on a major line only when its distance from the
                // minimum is an exact multiple of majorUnit. Values that are merely close still
                // get a minor line.
                if (GeometryHelper2.Difference(minorValue, minValue) % majorUnit == 0d && axis.MajorGridLines().IsVisible())
                {
                    onMajor = true;
                }
            }

            // The end positions are skipped when the plot border is visible. This check uses
            // IsVisible, while the major loop uses HasLine.
            if (!(axis.Chart().PlotArea().Border().IsVisible() && (minorValue == minValue || minorValue == maxValue)) && !onMajor)
            {
                if (vertical)
                {
                    if (!axis.IsReversed())
                    {
                        axis.MinorGridLines().DrawLine((float)(bounds.X + minorOffset), (float)bounds.Y, (float)(bounds.X + minorOffset), (float)bounds.Bottom);
                    }
                    else
                    {
                        axis.MinorGridLines().DrawLine((float)(bounds.Right - minorOffset), (float)bounds.Y, (float)(bounds.Right - minorOffset), (float)bounds.Bottom);
                    }
                }
                else if (!axis.IsReversed())
                {
                    axis.MinorGridLines().DrawLine((float)bounds.X, (float)(bounds.Bottom - minorOffset), (float)bounds.Right, (float)(bounds.Bottom - minorOffset));
                }
                else
                {
                    axis.MinorGridLines().DrawLine((float)bounds.X, (float)(bounds.Y + minorOffset), (float)bounds.Right, (float)(bounds.Y + minorOffset));
                }
            }

            if (isDate)
            {
                // Minor date steps use the minor unit scale, which can differ from the major one.
                minorValue = AddDateInterval(axis.BaseUnit(), axis.MinorUnitScale(), (int)minorUnit, (int)minorValue, axis.Chart().IsDate1904());
            }
            else if (!series.IsScatter() && isCategory)
            {
                minorValue += minorUnit * axis.StepFactor();
            }
            else
            {
                // Scatter and value axes advance through GeometryHelper2.Add, the same helper the
                // major loop uses.
                minorValue = GeometryHelper2.Add(minorValue, minorUnit);
            }
        }
    }
}
