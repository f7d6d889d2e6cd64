internal partial class AxisTickCalculator : DateScaleBase
{
    internal AxisTickCalculator(ChartAxis chartAxis)
        : base(chartAxis)
    {
    }

    protected override CategoryLabel[] CreateLabels(CategoryLabel[] labels)
    {
        // Sets the starting range and step, then makes up to four attempts. Each attempt rounds
        // the range out to whole steps, builds evenly spaced labels and returns them if the step
        // is fixed, the axis has fixed labels or the labels fit. Otherwise the step grows through
        // NextStep and the loop tries again. After the fourth attempt the last label set is
        // returned whether it fits or not.
        this.InitializeRange(labels);
        CategoryLabel[] result = null;
        for (int attempt = 0; attempt < 4; attempt++)
        {
            // The first attempt rounds tightly only when the axis enables rounding. Later attempts
            // always round tightly, which drops the quarter-step margin used by RoundUp and
            // RoundDown.
            bool rounded = attempt != 0 || axis.IsRoundingEnabled();
            minimum = minimumFixed
                ? minimum
                : RoundDown(minimum, step, rounded);
            maximum = maximumFixed
                ? maximum
                : RoundUp(maximum, step, rounded);
            // With rounding enabled, a positive maximum that is no larger than one step becomes
            // exactly one step. For example, a maximum of 3 with a step of 5 gives 5.
            if (!maximumFixed && axis.IsRoundingEnabled() && originalMaximum > 0d && originalMaximum <= step)
            {
                maximum = step;
            }

            // Rounding absorbs floating error in the division. For example, a minimum of 0, a
            // maximum of 10 and a step of 2 give 5 intervals, so 6 labels.
            int count = (int)System.Math.Round(System.Math.Abs(maximum - minimum) / step) + 1;
            result = new CategoryLabel[count];
            // Each label value is rounded to the step's decimals, so an accumulated sum such as 0
            // + 0.1 * 3 is shown as 0.3.
            int decimals = GetDecimals(step);
            for (int i = 0; i < count; i++)
            {
                result[i] = new DateCategory(i,
                    System.Math.Round(minimum + step * i, decimals),
                    axis.IsDateAxis(), axis.GetNumberFormat());
            }

            if (maximum > result[result.Length - 1].GetValue())
            {
                this.SetMaximum((float)maximum);
            }

            if (minimum < result[0].GetValue())
            {
                this.SetMinimum((float)minimum);
            }

            if (stepFixed || axis.HasFixedLabels() || axis.LabelsFit(result))
            {
                return result;
            }

            step = NextStep(step);
        }

        return result;
    }

    /// <summary>
    /// A NaN scaling minimum, maximum or major unit means that value is automatic. Automatic bounds
    /// come from the first and last labels, so the labels must be non-empty and ordered.
    /// </summary>
    private void InitializeRange(CategoryLabel[] labels)
    {
        minimumFixed = !double.IsNaN(axis.GetScaling().Minimum());
        maximumFixed = !double.IsNaN(axis.GetScaling().Maximum());
        stepFixed = !double.IsNaN(axis.MajorUnit());
        minimum = minimumFixed
            ? axis.GetScaling().Minimum()
            : labels[0].GetValue();
        maximum = maximumFixed
            ? axis.GetScaling().Maximum()
            : labels[labels.Length - 1].GetValue();
        originalMaximum = maximum;
        if (axis.IsPercentScale() && FloatConverter.AlmostEquals(maximum, 1d))
        {
            maximumFixed = true;
        }

        // Positive data starts at zero when the maximum exceeds 1.2 times the minimum. A range of
        // 10 to 15 becomes 0 to 15, while 10 to 11 keeps its minimum.
        if (!minimumFixed && minimum > 0d && maximum > minimum * 1.2)
        {
            minimum = 0d;
            minimumFixed = true;
        }

        // Negative data mirrors this: a range of -15 to -10 ends at 0, because -15 is less than
        // -12.
        if (!maximumFixed && maximum < 0d && minimum < maximum * 1.2)
        {
            maximum = 0d;
            maximumFixed = true;
        }

        // Equal bounds would give a zero span, so the range is anchored at zero on the side that
        // matches the sign.
        if (FloatConverter.AlmostEquals(minimum, maximum))
        {
            if (minimum >= 0d)
            {
                minimum = 0d;
                minimumFixed = true;
            }
            else
            {
                maximum = 0d;
                maximumFixed = true;
            }
        }

        // When both bounds are zero, the range becomes 0 to 1 and both bounds are pinned.
        if (FloatConverter.AlmostEquals(maximum) && FloatConverter.AlmostEquals(minimum))
        {
            maximum = 1d;
            maximumFixed = true;
            minimumFixed = true;
        }

        step = stepFixed
            ? (float)axis.MajorUnit()
            : CalculateStep(minimum, maximum,
                maximumFixed || axis.IsRoundingEnabled() && !axis.HasFixedLabels());
    }

    /// <summary>
    /// Multiplies the value, converted through float to decimal, by ten until it has no fraction,
    /// counting the steps. For example, 0.25 gives 2.
    /// </summary>
    private static int GetDecimals(double value)
    {
        if (value == System.Math.Floor(value))
        {
            return 0;
        }

        decimal scaled = new decimal((float)value);
        int decimals = 0;
        while (scaled != decimal.Truncate(scaled))
        {
            scaled *= 10m;
            decimals++;
        }
        return decimals;
    }

    /// <summary>
    /// Starts from the quotient truncated toward zero, then climbs a step at a time until the
    /// result reaches the value plus the margin. When not rounded, a value of 15 with an interval
    /// of 5 gives 20, because the quarter-step margin of 1.25 pushes it past 15. When rounded, the
    /// same value stays at 15.
    /// </summary>
    private static double RoundUp(double value, double interval, bool rounded)
    {
        int quotient = (int)(value / interval);
        double result = interval * quotient;
        if (value % interval > 0d)
        {
            result += value < 0d ? interval : -interval;
        }

        double margin = rounded ? 0d : interval * 0.25;
        while (result < value + margin)
        {
            result += interval;
        }

        return result;
    }

    /// <summary>
    /// Mirrors RoundUp downward. For example, a value of 11 with an interval of 5 gives 10 when
    /// rounded and 5 when not rounded. A value near zero is returned unchanged, so an axis that
    /// starts at zero stays at zero.
    /// </summary>
    private static double RoundDown(double value, double interval, bool rounded)
    {
        int quotient = (int)(value / interval);
        double result = interval * quotient;
        if (value % interval > 0d)
        {
            result += value > 0d ? interval : -interval;
        }

        double margin = rounded ? 0d : interval * 0.25;
        while (result > value - margin)
        {
            result -= interval;
        }

        if (FloatConverter.AlmostEquals(value))
        {
            return value;
        }

        return result;
    }

    /// <summary>
    /// Moves through the 1, 2, 5, 10 sequence using the leading digit. For example, 2 gives 5, 5
    /// gives 10, and 20 gives 50.
    /// </summary>
    private static double NextStep(double value)
    {
        int exponent = (int)System.Math.Floor(System.Math.Log10(value));
        double magnitude = System.Math.Pow(10d, exponent);
        int leading = (int)(value / magnitude);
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
    /// Takes the power of ten below the range and picks a step from the ratio of the range to that
    /// power. For example, a range of 37 gives a magnitude of 10 and a ratio of 3.7, so the step is
    /// 5. With exact set, a ratio of 1, 2 or 5 yields a tenth of the range instead, so a range of
    /// 20 gets a step of 2 rather than 5.
    /// </summary>
    private static double CalculateStep(double start,
        double end, bool exact)
    {
        double range = System.Math.Abs(end - start);
        int exponent = (int)System.Math.Log10(range);
        if (range * System.Math.Pow(10d, exponent) < 1d)
        {
            exponent--;
        }

        double magnitude = System.Math.Pow(10d, exponent);
        double ratio = range / magnitude;
        if (exact && (FloatConverter.AlmostEquals(ratio, 1d) || FloatConverter.AlmostEquals(ratio, 2d)
            || FloatConverter.AlmostEquals(ratio, 5d)))
        {
            return range / 10d;
        }

        if (ratio >= 1d && ratio < 2d)
        {
            return 2d * (magnitude / 10d);
        }

        if (ratio >= 2d && ratio < 4d)
        {
            return 5d * (magnitude / 10d);
        }

        if (ratio >= 4d && ratio < 10d)
        {
            return 10d * (magnitude / 10d);
        }

        return range / 10d;
    }
}
