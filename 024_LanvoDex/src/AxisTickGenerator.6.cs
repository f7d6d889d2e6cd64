/*
 * Builds evenly spaced numeric axis labels. SetUpRange first fills the shared min, max,
 * originalMax, interval and "fixed" flags from the axis scale or the first and last existing
 * points. CreateLabels then rounds each unfixed bound to a multiple of the step and lays out one
 * label per step. If the labels do not fit, it coarsens the step with NextInterval and tries
 * again, up to four times, so SetUpRange must run before the loop.
 */
using System;

internal partial class AxisTickGenerator : AxisScaleBase
{
    internal AxisTickGenerator(ChartAxis space) : base(space) { }

    protected override ChartPoint[] CreateLabels(ChartPoint[] existing)
    {
        // The existing array must be non-empty, because SetUpRange reads its first and last
        // elements.
        SetUpRange(existing);

        ChartPoint[] labels = null;
        int attempt = 0;

        while (attempt < 4)
        {
            // The first attempt keeps a quarter-step margin unless the axis auto-extends, while
            // every retry rounds straight to the next multiple.
            bool roundOutward = attempt != 0 || Axis.IsAutoExtended;

            min = minFixed ? min : RoundMinimum(min, interval, roundOutward);
            max = maxFixed ? max : RoundMaximum(max, interval, roundOutward);

            // When the original maximum lies in (0, interval], an auto-extended axis ends at
            // exactly one step.
            if (!maxFixed && Axis.IsAutoExtended && originalMax > 0 && originalMax <= interval)
                max = interval;

            // For example, min 0, max 100 and interval 20 give 100/20 + 1 = 6 labels.
            int maxNumLabels = (int)Math.Round(Math.Abs(max - min) / interval) + 1;
            labels = new ChartPoint[maxNumLabels];
            // Each label is rounded to the step's decimal count so that repeated additions do not
            // leave floating-point tails.
            int labelDecimals = GetDecimals(interval);

            for (int i = 0; i < maxNumLabels; i++)
                labels[i] = new DateRangePoint(i, Math.Round(min + interval * i, labelDecimals),
                    Axis.LabelOffsetX, Axis.LabelOffsetY);

            if (max > labels[labels.Length - 1].Value)
                this.SetMaximum((float)max);

            if (min < labels[0].Value)
                SetMinimum((float)min);

            // The labels are accepted when the step is fixed, overlap is allowed, or they fit;
            // otherwise the next, coarser step is tried.
            if (intervalFixed || Axis.AllowOverlap || Axis.LabelsFit(labels))
                return labels;

            interval = NextInterval(interval);
            attempt++;
        }

        // After four failed attempts, the last set of labels is returned even though it does not
        // fit.
        return labels;
    }

    private void SetUpRange(ChartPoint[] existing)
    {
        minFixed = !double.IsNaN(Axis.Scale.Minimum);
        maxFixed = !double.IsNaN(Axis.Scale.Maximum);
        intervalFixed = !double.IsNaN(Axis.MajorUnit);

        min = minFixed ? Axis.Scale.Minimum : existing[0].Value;
        max = maxFixed ? Axis.Scale.Maximum : existing[existing.Length - 1].Value;
        originalMax = max;

        // A percentage axis that ends at 1 keeps that maximum.
        if (Axis.IsPercentage && MathUtil.AreEqual(max, 1))
            maxFixed = true;

        // An all-positive range whose max exceeds min by more than 20% is anchored at zero: min 10
        // with max 50 gives min 0, while min 10 with max 11 keeps min 10.
        if (!minFixed && min > 0 && max > min * 1.2)
        {
            min = 0;
            minFixed = true;
        }

        // This mirrors the previous rule for all-negative ranges, pinning max to zero.
        if (!maxFixed && max < 0 && min < max * 1.2)
        {
            max = 0;
            maxFixed = true;
        }

        // A degenerate range is widened by moving the side nearer zero onto zero.
        if (MathUtil.AreEqual(min, max))
        {
            if (min >= 0)
            {
                min = 0;
                minFixed = true;
            }
            else
            {
                max = 0;
                maxFixed = true;
            }
        }

        // When both bounds are zero, the range becomes 0..1 with both bounds fixed.
        if (MathUtil.IsZero(max) && MathUtil.IsZero(min))
        {
            max = 1;
            maxFixed = true;
            minFixed = true;
        }

        interval = intervalFixed
            ? (float)Axis.MajorUnit
            : CalculateInterval(min, max, maxFixed || Axis.IsAutoExtended && !Axis.AllowOverlap);
    }

    /// <summary>
    /// Converting to float first trims double noise; for 0.25 the decimal scales 0.25, 2.5 and 25,
    /// giving 2 decimals.
    /// </summary>
    private static int GetDecimals(double value)
    {
        if (value == Math.Floor(value))
            return 0;

        decimal scaled = new decimal((float)value);
        int decimals = 0;
        while (scaled != decimal.Truncate(scaled))
        {
            scaled *= 10m;
            decimals++;
        }
        return decimals;
    }

    private static double RoundMaximum(double value, double step, bool roundOutward)
    {
        // For RoundMaximum(47, 10, outward), t1 starts at 40 and drops to 30, then the loop raises
        // it to 50. When not rounding outward, the margin is 2.5, so 48 rounds to 60.
        double t1 = step * (int)(value / step);

        if (value % step > 0)
            t1 += value < 0 ? step : -step;

        double gap = roundOutward ? 0 : step * 0.25;

        while (t1 < value + gap)
            t1 += step;

        return t1;
    }

    private static double RoundMinimum(double value, double step, bool roundOutward)
    {
        // For RoundMinimum(13, 5, outward), t1 is 10, is bumped to 15, and the loop lowers it back
        // to 10.
        double t1 = step * (int)(value / step);

        if (value % step > 0)
            t1 += value > 0 ? step : -step;

        double gap = roundOutward ? 0 : step * 0.25;

        while (t1 > value - gap)
            t1 -= step;

        // A zero minimum is returned exactly, ignoring the rounding margin.
        if (MathUtil.IsZero(value))
            return value;

        return t1;
    }

    private static double NextInterval(double rawDifference)
    {
        // The step's leading digit moves 1 to 2, 2 to 5 and anything else to 10 of the same power,
        // so 20 becomes 50 and 50 becomes 100.
        int exponent = (int)Math.Floor(Math.Log10(rawDifference));
        double powerTenExponent = Math.Pow(10, exponent);

        int multiplier = (int)(rawDifference / powerTenExponent);

        switch (multiplier)
        {
            case 1:
                return 2 * powerTenExponent;
            case 2:
                return 5 * powerTenExponent;
            default:
                return 10 * powerTenExponent;
        }
    }

    private static double CalculateInterval(double min, double max, bool inclZero)
    {
        double range = Math.Abs(max - min);
        // For a range of 47, the exponent is 1 and the residual is 4.7, so the step is 10. For a
        // range of 0.5, the exponent drops to -1, giving a residual of 5.
        int exponent = (int)Math.Log10(range);

        if (range * Math.Pow(10, exponent) < 1)
            exponent--;

        double powerTenExponent = Math.Pow(10, exponent);
        double residual = range / powerTenExponent;

        // A residual of exactly 1, 2 or 5 yields ten steps across the range when zero or the max
        // bound must land on a label.
        if (inclZero && (MathUtil.AreEqual(residual, 1) || MathUtil.AreEqual(residual, 2) || MathUtil.AreEqual(residual, 5)))
            return range / 10;

        if (residual >= 1 && residual < 2)
            return 2 * (powerTenExponent / 10);

        if (residual >= 2 && residual < 4)
            return 5 * (powerTenExponent / 10);

        if (residual >= 4 && residual < 10)
            return 10 * (powerTenExponent / 10);

        // Residuals outside [1, 10) fall back to ten equal steps.
        return range / 10;
    }
}
