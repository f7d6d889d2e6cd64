/*
 * Computes the numeric ticks for a value axis. InitializeRange reads any fixed minimum, maximum
 * and major unit from the axis, pins the range to zero in some cases, and picks a starting unit.
 * GenerateTicks then snaps the free ends to multiples of the unit and builds evenly spaced ticks.
 * It coarsens the unit and retries until the labels fit, up to four attempts. The range values and
 * fixed flags live in fields shared by both methods, so InitializeRange must run first.
 */
using System;

/// <summary>
/// Computes the numeric ticks of a value axis.
/// </summary>
internal class AxisTickGenerator : AxisFormat
{
    internal AxisTickGenerator(ChartAxis axis)
        : base(axis)
    {
    }

    protected override AxisTick[] GenerateTicks(AxisTick[] sourceTicks)
    {
        InitializeRange(sourceTicks);
        AxisTick[] ticks = null;
        for (int attempt = 0; attempt < 4; attempt++)
        {
            // The first attempt leaves a quarter-unit margin beyond the data unless the axis is
            // dual. Later attempts snap exactly. Each attempt starts from the ends snapped by the
            // one before.
            bool exact = attempt != 0 || axis.IsDualAxis;
            minimum = minFixed ? minimum : AdjustMinimum(minimum, majorUnit, exact);
            maximum = maxFixed ? maximum : AdjustMaximum(maximum, majorUnit, exact);
            // On a dual axis whose data maximum lies in (0, unit], the top is one unit. For
            // example, a maximum of 3 with unit 5 gives a top of 5.
            if (!maxFixed && axis.IsDualAxis && originalMaximum > 0d && originalMaximum <= majorUnit)
            {
                maximum = majorUnit;
            }

            // For example, 0 to 80 with unit 10 gives 80 / 10 + 1 = 9 ticks. Rounding absorbs
            // floating error in the quotient.
            int count = (int)Math.Round(Math.Abs(maximum - minimum) / majorUnit) + 1;
            ticks = new AxisTick[count];
            int decimals = GetDecimals(majorUnit);
            for (int i = 0; i < count; i++)
            {
                // Rounding to the unit's decimals keeps sums like 0.1 * 3 from carrying binary
                // noise into the tick value.
                ticks[i] = new NumericValue(i, Math.Round(minimum + majorUnit * i, decimals), axis.TitleText, axis.LineWidth);
            }

            // Rounded tick values can fall short of the computed ends. When they do, the axis gets
            // the end values themselves.
            if (maximum > ticks[ticks.Length - 1].Value)
            {
                SetMaximum((float)maximum);
            }
            if (minimum < ticks[0].Value)
            {
                SetMinimum((float)minimum);
            }

            // If the unit is never fixed, labels are never locked and labels never fit, the ticks
            // from the fourth attempt are returned anyway.
            if (majorUnitFixed || axis.IsLabelLocked || axis.LabelsFitWithin(ticks))
            {
                break;
            }
            // Units step through 1, 2, 5, 10 times a power of ten, so 20 becomes 50.
            majorUnit = NextMajorUnit(majorUnit);
        }
        return ticks;
    }

    /// <summary>
    /// Expects sourceTicks in ascending order with at least one element when an end is not fixed.
    /// </summary>
    private void InitializeRange(AxisTick[] sourceTicks)
    {
        minFixed = !double.IsNaN(axis.LabelStyle.MinValue);
        maxFixed = !double.IsNaN(axis.LabelStyle.MaxValue);
        majorUnitFixed = !double.IsNaN(axis.MajorUnit);

        minimum = minFixed ? axis.LabelStyle.MinValue : sourceTicks[0].Value;
        maximum = maxFixed ? axis.LabelStyle.MaxValue : sourceTicks[sourceTicks.Length - 1].Value;
        originalMaximum = maximum;

        if (axis.IsDeleted && MathHelper.AreEqual(maximum, 1d))
        {
            maxFixed = true;
        }
        // Positive data spanning enough range starts at zero. For example, 10 to 50 gives 0 to 50,
        // while 40 to 45 keeps 40 because 45 is not above 48.
        if (!minFixed && minimum > 0d && maximum > minimum * 1.2)
        {
            minimum = 0d;
            minFixed = true;
        }
        if (!maxFixed && maximum < 0d && minimum < maximum * 1.2)
        {
            maximum = 0d;
            maxFixed = true;
        }
        // A single value such as 5 becomes 0 to 5. A negative value such as -5 becomes -5 to 0.
        if (MathHelper.AreEqual(minimum, maximum))
        {
            if (minimum >= 0d)
            {
                minimum = 0d;
                minFixed = true;
            }
            else
            {
                maximum = 0d;
                maxFixed = true;
            }
        }
        // An all-zero range would give a zero unit, so it becomes 0 to 1.
        if (MathHelper.IsZero(maximum) && MathHelper.IsZero(minimum))
        {
            maximum = 1d;
            maxFixed = true;
            minFixed = true;
        }

        // With fine set, ranges that normalize to 1, 2 or 5 get ten steps instead of a coarser
        // unit.
        majorUnit = majorUnitFixed ? (float)axis.MajorUnit : CalculateMajorUnit(minimum, maximum, maxFixed || axis.IsDualAxis && !axis.IsLabelLocked);
    }

    private static int GetDecimals(double step)
    {
        if (step == Math.Floor(step))
        {
            return 0;
        }
        // The step passes through float and decimal, so the count reflects the float's short
        // decimal form. For example, 0.25 gives 2.
        decimal scaled = new decimal((float)step);
        int decimals = 0;
        while (scaled != decimal.Truncate(scaled))
        {
            scaled *= 10m;
            decimals++;
        }
        return decimals;
    }

    /// <summary>
    /// Example: 73 with step 10 starts at 70 and drops to 60. Without exact, the loop rises past
    /// 75.5 to 80. With exact it rises past 73, also to 80.
    /// </summary>
    private static double AdjustMaximum(double value, double step, bool exact)
    {
        int count = (int)(value / step);
        double result = step * count;
        if (value % step > 0d)
        {
            result += value < 0d ? step : -step;
        }
        double margin = exact ? 0d : step * 0.25;
        while (result < value + margin)
        {
            result += step;
        }
        return result;
    }

    private static double AdjustMinimum(double value, double step, bool exact)
    {
        int count = (int)(value / step);
        double result = step * count;
        if (value % step > 0d)
        {
            result += value > 0d ? step : -step;
        }
        double margin = exact ? 0d : step * 0.25;
        while (result > value - margin)
        {
            result -= step;
        }
        // A zero minimum stays zero, even though the loop would push it a step lower.
        return MathHelper.IsZero(value) ? value : result;
    }

    private static double NextMajorUnit(double step)
    {
        int exponent = (int)Math.Floor(Math.Log10(step));
        double magnitude = Math.Pow(10d, exponent);
        int leading = (int)(step / magnitude);
        if (leading == 1)
        {
            return 2d * magnitude;
        }
        if (leading == 2)
        {
            return 5d * magnitude;
        }
        return 10d * magnitude;
    }

    /// <summary>
    /// Example: range 73 gives exponent 1 and normalized 7.3, so the unit is 10. Range 0.5 drops
    /// the exponent to -1, giving normalized 5.
    /// </summary>
    private static double CalculateMajorUnit(double minimum, double maximum, bool fine)
    {
        double range = Math.Abs(maximum - minimum);
        int exponent = (int)Math.Log10(range);
        // Lowers the exponent for ranges below one, so the normalized value lands at one or above.
        if (range * Math.Pow(10d, exponent) < 1d)
        {
            exponent--;
        }
        double magnitude = Math.Pow(10d, exponent);
        double normalized = range / magnitude;

        if (fine && (MathHelper.AreEqual(normalized, 1d) || MathHelper.AreEqual(normalized, 2d) || MathHelper.AreEqual(normalized, 5d)))
        {
            return range / 10d;
        }
        if (normalized >= 1d && normalized < 2d)
        {
            return 2d * (magnitude / 10d);
        }
        if (normalized >= 2d && normalized < 4d)
        {
            return 5d * (magnitude / 10d);
        }
        if (normalized >= 4d && normalized < 10d)
        {
            return 10d * (magnitude / 10d);
        }
        return range / 10d;
    }

    /// <summary>
    /// Fixed flags mark ends and units the adjust steps must leave unchanged. Pinning an end to
    /// zero sets its flag as well.
    /// </summary>
    private bool minFixed;
    private bool maxFixed;
    private bool majorUnitFixed;
    private double minimum;
    private double maximum;
    private double majorUnit;
    private double originalMaximum;
}
