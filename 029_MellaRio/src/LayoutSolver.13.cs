/*
 * Works out an axis's displayed minimum, maximum and major unit from the data extent held in low
 * and high, and reports through fixedBound which end, if any, is held fixed. The work splits on
 * whether the axis picks its own major unit. In each half, data that is all positive or all
 * negative and packed far from zero gets an offset start or end snapped to the step grid;
 * otherwise that end is pinned to zero. Bounds the user fixed on the axis then override the
 * computed ones and are copied back into low and high. In the auto-unit half the tick layout may
 * follow, and a separate predicate tells whether a renderer's element kind counts as numeric.
 */
using System;

internal partial struct LayoutSolver
{
    private static void LayoutAxisRange(
        ref double maximum, ref double minimum, ref double low,
        ref double high, ref double majorUnit, ref int fixedBound,
        AxisScale3 axis, bool checkChartKind, double dataMax, double dataMin,
        bool primaryFlag, bool secondaryFlag)
    {
        // These rounded copies are used only in the equality tests that decide whether low and
        // high are one value or a real spread.
        double roundedHigh = GeometryHelper2.Round(high, GeometryHelper2.GetPrecision(high));
        double roundedLow = GeometryHelper2.Round(low, GeometryHelper2.GetPrecision(low));

        if (axis.IsAutoMajorUnit())
        {
            double lowStep, lowBound, highStep, highBound;
            ToScientificParts(low, out lowStep, out lowBound);
            ToScientificParts(high, out highStep, out highBound);
            // Starting guess: each end moves outward to the bound ToScientificParts gives for it,
            // and the step is the larger of the two step magnitudes.
            minimum = low < lowBound ? low : lowBound;
            maximum = high > highBound ? high : highBound;
            majorUnit = Math.Abs(highStep) > Math.Abs(lowStep) ? Math.Abs(highStep) : Math.Abs(lowStep);

            if (roundedHigh != roundedLow && high > 0d && low > 0d)
            {
                double span = GeometryHelper2.Subtract(high, low);
                double spanStep, spanBound;
                ToScientificParts(span, out spanStep, out spanBound);
                // Data at least five spans above zero, such as low 100 and high 110, is drawn from
                // an offset start rather than from zero.
                if (low / span >= 5d)
                {
                    minimum = GeometryHelper2.Subtract(low, spanBound / 2d);
                    maximum = low + spanBound;
                    majorUnit = Math.Abs(spanStep);
                    double lower = low - majorUnit;
                    double upper = high + majorUnit;
                    // Counts steps across the data plus one step of margin on each side; above ten
                    // steps the unit goes through NormalizeToUnit.
                    int tickCount = (int)(GeometryHelper2.Subtract(upper, lower) / majorUnit);
                    if (tickCount > 10)
                        NormalizeToUnit(ref majorUnit);

                    int digits = GeometryHelper2.GetPrecision(majorUnit);
                    double start = 0d;
                    TokenKind5 kind = axis.GetRenderer().ElementKindValue();
                    if (kind == TokenKind5.Time || kind == TokenKind5.Percent || kind == TokenKind5.Currency
                        || kind == TokenKind5.Date || kind == TokenKind5.Fraction || kind == TokenKind5.Scientific)
                    {
                        // For these element kinds, start walks up from zero one step at a time
                        // until it reaches a point 5% of the span below low, then backs off one
                        // step to sit under it. With low 100, high 110 and unit 2, the limit is
                        // 99.5, start stops at 100 and ends at 98.
                        double limit = low - (high - low) * 0.05;
                        while (start < limit)
                        {
                            start = GeometryHelper2.Round(start, digits);
                            start += majorUnit;
                        }
                        start -= majorUnit;
                    }
                    else
                    {
                        // (3·low − high)/2 equals low minus half the span, floored to a multiple
                        // of the unit. With low 100, high 110 and unit 2 that is 95, floored to
                        // 94.
                        start = GeometryHelper2.Round(Math.Floor((3d * low - high) / (2d * majorUnit)) * majorUnit, digits);
                    }

                    if (axis.IsAutoMin() && axis.IsAutoMax())
                    {
                        ScaleMode mode = axis.GetScaleMode();
                        if (mode == ScaleMode.Auto || mode == ScaleMode.Custom)
                        {
                            // Moves start up while more than one full step separates it from
                            // dataMin, so no empty step is left below the data. A start of zero is
                            // never moved.
                            while (GeometryHelper2.Subtract(dataMin, start) > majorUnit && start != 0d)
                                start += majorUnit;
                        }
                        axis.SetMinimum(start);
                        minimum = start;
                    }
                }
                else
                {
                    // Data close to zero relative to its spread keeps zero as its minimum.
                    if (axis.IsAutoMin() && axis.IsAutoMax())
                        axis.SetMinimum(0d);
                    minimum = 0d;
                }
            }
            else if (roundedHigh != roundedLow && high < 0d && low < 0d)
            {
                // low − high is the negative of the spread here, so low / span gives the same
                // ratio as in the positive branch.
                double span = low - high;
                double spanStep, spanBound;
                ToScientificParts(span, out spanStep, out spanBound);
                if (low / span >= 5d)
                {
                    maximum = high - spanBound / 2d;
                    minimum = high + spanBound;
                    majorUnit = Math.Abs(spanStep);
                    if ((high - low) / majorUnit >= 8d)
                        NormalizeToUnit(ref majorUnit);

                    int digits = GeometryHelper2.GetPrecision(majorUnit);
                    double end = 0d;
                    // Mirror of the positive case: end walks down from zero until it is no more
                    // than three steps above high.
                    while (end - 3d * majorUnit > high)
                    {
                        end = GeometryHelper2.Round(end, digits);
                        end -= majorUnit;
                    }

                    if (axis.IsAutoMax() && axis.IsAutoMin())
                    {
                        ScaleMode mode = axis.GetScaleMode();
                        if (mode == ScaleMode.Auto || mode == ScaleMode.Custom)
                        {
                            while (GeometryHelper2.Subtract(end, dataMax) > majorUnit && end != 0d)
                                end -= majorUnit;
                        }
                        axis.SetMaximum(end);
                        maximum = end;
                    }
                }
                else
                {
                    if (axis.IsAutoMax() && axis.IsAutoMin())
                        axis.SetMaximum(0d);
                    maximum = 0d;
                }
            }
            else if (roundedHigh != roundedLow && high > 0d && low < 0d)
            {
                double span = high - low;
                double spanStep, spanBound;
                ToScientificParts(span, out spanStep, out spanBound);
                // Data spanning zero keeps both bounds from the starting guess and only takes its
                // step from the full spread, normalized above 8.5 steps.
                majorUnit = Math.Abs(spanStep);
                if ((high - low) / majorUnit > 8.5)
                    NormalizeToUnit(ref majorUnit);
            }

            if (axis.IsAutoMax() && axis.IsAutoMin())
            {
                fixedBound = 3;
                // Zero at the low end, or a single positive value, pins the minimum to zero and
                // sets fixedBound to 2. The next check can override this with 1.
                if (low == 0d || (high == low && high > 0d))
                {
                    axis.SetMinimum(0d);
                    fixedBound = 2;
                    minimum = 0d;
                }
                if (high == 0d || (high == low && high < 0d))
                {
                    axis.SetMaximum(0d);
                    fixedBound = 1;
                    maximum = 0d;
                }
            }
            else if (!axis.IsAutoMax() && axis.IsAutoMin())
            {
                // A fixed maximum replaces the computed one and is copied into high for the
                // caller.
                fixedBound = 1;
                maximum = axis.GetMaximum();
                high = axis.GetMaximum();
            }
            else if (axis.IsAutoMax() && !axis.IsAutoMin())
            {
                fixedBound = 2;
                minimum = axis.GetMinimum();
                low = axis.GetMinimum();
            }
            else
            {
                // With both bounds fixed, the step is recomputed from the fixed range and is not
                // taken as an absolute value.
                fixedBound = 2;
                minimum = axis.GetMinimum();
                maximum = axis.GetMaximum();
                low = axis.GetMinimum();
                high = axis.GetMaximum();
                double range = GeometryHelper2.Subtract(high, low);
                double rangeStep, rangeBound;
                ToScientificParts(range, out rangeStep, out rangeBound);
                majorUnit = rangeStep;
            }

            // Ticks are laid out unconditionally when checkChartKind is false, and otherwise only
            // for kinds IsLineBreakKey accepts.
            if (!checkChartKind || IsLineBreakKey(axis.GetRenderer().ElementKindValue()))
                ComputeAxisTicks(axis, minimum, maximum, ref majorUnit, fixedBound, dataMax, dataMin, primaryFlag, secondaryFlag);
        }
        else
        {
            // With a fixed major unit the bounds start as the raw data extent. Only the offset
            // cases change them.
            majorUnit = axis.GetMajorUnit();
            minimum = low;
            maximum = high;

            if (roundedHigh != roundedLow && high > 0d && low > 0d)
            {
                double span = high - low;
                double spanStep, spanBound;
                ToScientificParts(span, out spanStep, out spanBound);
                if (low / span >= 5d)
                {
                    minimum = low - spanBound / 2d;
                    maximum = low + spanBound;
                    double step = Math.Abs(spanStep);
                    int digits = GeometryHelper2.GetPrecision(step);
                    double start = 0d;
                    TokenKind5 kind = axis.GetRenderer().ElementKindValue();
                    if (kind == TokenKind5.Time || kind == TokenKind5.Percent || kind == TokenKind5.Currency
                        || kind == TokenKind5.Date || kind == TokenKind5.Fraction || kind == TokenKind5.Scientific)
                    {
                        // For these kinds the minimum becomes low minus 5% of the span. Start is
                        // then the largest multiple of step at or below it.
                        minimum = low - (high - low) * 0.05;
                        while (start < minimum)
                        {
                            start = GeometryHelper2.Round(start, digits);
                            start += step;
                        }
                        start -= step;
                    }
                    else
                    {
                        // Here start ends at the smallest multiple of step at or above the
                        // minimum.
                        while (start < minimum)
                        {
                            start = GeometryHelper2.Round(start, digits);
                            start += step;
                        }
                    }

                    if (axis.IsAutoMin() && axis.IsAutoMax())
                    {
                        digits = GeometryHelper2.GetPrecision(majorUnit);
                        double tick = 0d;
                        // Snaps to the axis's own unit: the loop exits at the first multiple above
                        // start, so one step back is the largest multiple at or below it. Start 94
                        // with unit 5 gives 90.
                        while (tick <= start)
                        {
                            tick = GeometryHelper2.Round(tick, digits);
                            tick += majorUnit;
                        }
                        axis.SetMinimum(tick - majorUnit);
                        low = axis.GetMinimum();
                        minimum = axis.GetMinimum();
                    }
                }
                else
                {
                    if (axis.IsAutoMin() && axis.IsAutoMax())
                    {
                        axis.SetMinimum(0d);
                        low = axis.GetMinimum();
                    }
                    minimum = 0d;
                }
            }
            else if (roundedHigh != roundedLow && high < 0d && low < 0d)
            {
                double span = low - high;
                double spanStep, spanBound;
                ToScientificParts(span, out spanStep, out spanBound);
                if (low / span >= 5d)
                {
                    maximum = high - spanBound / 2d;
                    minimum = high + spanBound;
                    double step = Math.Abs(spanStep);
                    int digits = GeometryHelper2.GetPrecision(step);
                    double end = 0d;
                    // End becomes the largest multiple of step at or below maximum, counting down
                    // from zero.
                    while (end > maximum)
                    {
                        end = GeometryHelper2.Round(end, digits);
                        end -= step;
                    }

                    if (axis.IsAutoMax() && axis.IsAutoMin())
                    {
                        digits = GeometryHelper2.GetPrecision(majorUnit);
                        double tick = 0d;
                        // The loop exits below end, so one step up is the smallest multiple of the
                        // axis unit at or above end.
                        while (tick >= end)
                        {
                            tick = GeometryHelper2.Round(tick, digits);
                            tick -= majorUnit;
                        }
                        axis.SetMaximum(tick + majorUnit);
                        high = axis.GetMaximum();
                        maximum = axis.GetMaximum();
                    }
                }
                else
                {
                    if (axis.IsAutoMax() && axis.IsAutoMin())
                    {
                        axis.SetMaximum(0d);
                        high = axis.GetMaximum();
                    }
                    maximum = 0d;
                }
            }

            if (axis.IsAutoMax() && axis.IsAutoMin())
            {
                fixedBound = 3;
                // Unlike the auto-unit half, only an exact zero pins a bound here; a single
                // repeated value does not.
                if (low == 0d)
                {
                    axis.SetMinimum(0d);
                    fixedBound = 2;
                    minimum = 0d;
                }
                if (high == 0d)
                {
                    axis.SetMaximum(0d);
                    fixedBound = 1;
                    maximum = 0d;
                }
            }
            else if (!axis.IsAutoMax() && axis.IsAutoMin())
            {
                fixedBound = 1;
                maximum = axis.GetMaximum();
                high = axis.GetMaximum();
            }
            else if (axis.IsAutoMax() && !axis.IsAutoMin())
            {
                fixedBound = 2;
                minimum = axis.GetMinimum();
                low = axis.GetMinimum();
            }
            else
            {
                fixedBound = 2;
                minimum = axis.GetMinimum();
                maximum = axis.GetMaximum();
                low = axis.GetMinimum();
                high = axis.GetMaximum();
            }
        }
    }

    /// <summary>
    /// Returns true for any renderer that IsSupportedKind accepts, and otherwise only for the
    /// Number, Decimal and Integer element kinds.
    /// </summary>
    private static bool IsNumericToken(PageRenderer2 renderer)
    {
        if (renderer.IsSupportedKind())
            return true;

        return renderer.ElementKindValue() == TokenKind5.Number
            || renderer.ElementKindValue() == TokenKind5.Decimal
            || renderer.ElementKindValue() == TokenKind5.Integer;
    }
}
