/*
 * Works out the numeric tick values for a chart axis. InitializeRange reads any fixed minimum,
 * maximum and major unit from the axis, otherwise takes the first and last data values, may widen
 * the range to zero, and picks a starting interval with ComputeInterval. GenerateTicks then rounds
 * the ends outward to multiples of the interval and builds evenly spaced ticks. While the axis
 * reports that the ticks do not fit, it retries with a coarser interval from NextInterval. The
 * range fields and the fixed flags are shared state, so InitializeRange has to run before the
 * rounding loop.
 */
using System;

internal partial class AxisTickGenerator : AxisTickGeneratorBase
{
    internal AxisTickGenerator(ChartAxis chartAxis)
        : base(chartAxis)
    {
    }

    /// <summary>
    /// Expects a non-empty values array with its smallest value first and its largest last, because
    /// only the two end elements are read.
    /// </summary>
    protected override DataPoint[] GenerateTicks(DataPoint[] values)
    {
        this.InitializeRange(values);
        DataPoint[] ticks = null;
        // Makes at most four passes, and each pass widens the interval. The ticks from the last
        // pass are returned even if they still do not fit.
        for (int attempt = 0; attempt < 4; attempt++)
        {
            // With extend false, the rounding keeps at least a quarter interval of headroom past
            // the data. Passes after the first always round tightly.
            bool extend = attempt != 0 || this.axis.IsExtended();
            this.minimum = this.minimumFixed ? this.minimum : RoundDownMinimum(this.minimum, this.interval, extend);
            this.maximum = this.maximumFixed ? this.maximum : RoundUpMaximum(this.maximum, this.interval, extend);
            // On an extended axis, a positive data maximum that lies within one interval is capped
            // at exactly one interval. For example, a maximum of 0.8 with an interval of 1 gives a
            // maximum of 1.
            if (!this.maximumFixed && this.axis.IsExtended() && this.dataMaximum > 0.0 && this.dataMaximum <= this.interval)
            {
                this.maximum = this.interval;
            }
            // For example, a minimum of 0, a maximum of 10 and an interval of 2 give 5 + 1 = 6
            // ticks. The Round absorbs floating error in the division.
            int count = (int)Math.Round(Math.Abs(this.maximum - this.minimum) / this.interval) + 1;
            ticks = new DataPoint[count];
            // Each tick is rounded to the interval's decimal places, so sums such as 0.1 * 3 come
            // out as 0.3 rather than a long binary fraction.
            int decimals = GetDecimals(this.interval);
            for (int i = 0; i < count; i++)
            {
                ticks[i] = new DataValue(i, Math.Round(this.minimum + this.interval * i, decimals), this.axis.GetLabelFormat(), this.axis.GetLabelCulture());
            }
            if (this.maximum > ticks[ticks.Length - 1].GetValue())
            {
                this.SetMaximum((float)this.maximum);
            }
            if (this.minimum < ticks[0].GetValue())
            {
                this.SetMinimum((float)this.minimum);
            }
            // The loop stops early when the interval came from the axis, when the axis is locked,
            // or when the ticks fit.
            if (this.intervalFixed || this.axis.IsLocked() || this.axis.FitsTicks(ticks))
            {
                break;
            }
            this.interval = NextInterval(this.interval);
        }
        return ticks;
    }

    private void InitializeRange(DataPoint[] values)
    {
        this.minimumFixed = !double.IsNaN(this.axis.GetScaling().GetMinimum());
        this.maximumFixed = !double.IsNaN(this.axis.GetScaling().GetMaximum());
        this.intervalFixed = !double.IsNaN(this.axis.GetMajorUnit());
        this.minimum = this.minimumFixed ? this.axis.GetScaling().GetMinimum() : values[0].GetValue();
        this.maximum = this.maximumFixed ? this.axis.GetScaling().GetMaximum() : values[values.Length - 1].GetValue();
        this.dataMaximum = this.maximum;
        // On a percent scale whose maximum equals 1.0, that maximum is kept as the top of the
        // axis.
        if (this.axis.IsPercentScale() && MathUtil2.AreEqual(this.maximum, 1.0))
        {
            this.maximumFixed = true;
        }
        // All-positive data is based at zero when its maximum is more than 1.2 times its minimum.
        // Data from 50 to 70 starts at 0 (70 > 60), while data from 50 to 55 keeps 50.
        if (!this.minimumFixed && this.minimum > 0.0 && this.maximum > this.minimum * 1.2)
        {
            this.minimum = 0.0;
            this.minimumFixed = true;
        }
        // The negative mirror of the zero-basing rule: data from -70 to -50 ends at 0, because -70
        // < -60.
        if (!this.maximumFixed && this.maximum < 0.0 && this.minimum < this.maximum * 1.2)
        {
            this.maximum = 0.0;
            this.maximumFixed = true;
        }
        // When every value is the same, zero becomes the other end of the range. A single value of
        // 5 gives 0 to 5, and a single value of -5 gives -5 to 0.
        if (MathUtil2.AreEqual(this.minimum, this.maximum))
        {
            if (this.minimum >= 0.0)
            {
                this.minimum = 0.0;
                this.minimumFixed = true;
            }
            else
            {
                this.maximum = 0.0;
                this.maximumFixed = true;
            }
        }
        // A range that is zero at both ends becomes 0 to 1, so the range width is never zero when
        // the interval is computed.
        if (MathUtil2.IsZero(this.maximum) && MathUtil2.IsZero(this.minimum))
        {
            this.maximum = 1.0;
            this.maximumFixed = true;
            this.minimumFixed = true;
        }
        this.interval = this.intervalFixed ? (float)this.axis.GetMajorUnit() : ComputeInterval(this.minimum, this.maximum, this.maximumFixed || (this.axis.IsExtended() && !this.axis.IsLocked()));
    }

    /// <summary>
    /// Counts fractional digits by multiplying by 10 until no fraction is left, so 0.25 yields 2.
    /// The float conversion limits the decimal to about seven significant digits, so 0.1 yields 1.
    /// </summary>
    private static int GetDecimals(double interval)
    {
        int result;
        if (interval == Math.Floor(interval))
        {
            result = 0;
        }
        else
        {
            decimal scaled = new decimal((float)interval);
            result = 0;
            while (scaled != decimal.Truncate(scaled))
            {
                scaled *= 10m;
                result++;
            }
        }
        return result;
    }

    /// <summary>
    /// Trace with value 7 and interval 2: truncation gives 6, the positive remainder steps it down
    /// to 4, and the loop climbs to 8. A value of 8 stays at 8 when extend is true, but without
    /// extend the quarter-interval margin pushes it to 10.
    /// </summary>
    private static double RoundUpMaximum(double value, double interval, bool extend)
    {
        int count = (int)(value / interval);
        double result = interval * count;
        if (value % interval > 0.0)
        {
            result += (value < 0.0) ? interval : -interval;
        }
        double margin = extend ? 0.0 : interval * 0.25;
        while (result < value + margin)
        {
            result += interval;
        }
        return result;
    }

    /// <summary>
    /// Trace with value 3 and interval 2: truncation gives 2, the remainder steps it up to 4, and
    /// the loop drops it to 2. A value of 2 without extend falls to 0.
    /// </summary>
    private static double RoundDownMinimum(double value, double interval, bool extend)
    {
        int count = (int)(value / interval);
        double result = interval * count;
        if (value % interval > 0.0)
        {
            result += (value > 0.0) ? interval : -interval;
        }
        double margin = extend ? 0.0 : interval * 0.25;
        while (result > value - margin)
        {
            result -= interval;
        }
        // A zero minimum is returned as is, because the margin loop would otherwise carry it below
        // zero (0 becomes -2 with interval 2).
        if (MathUtil2.IsZero(value))
        {
            return value;
        }
        return result;
    }

    /// <summary>
    /// Steps the interval along a 1-2-5 sequence by its leading digit. For example, 0.1 becomes
    /// 0.2, 0.2 becomes 0.5, and 0.5 becomes 1.
    /// </summary>
    private static double NextInterval(double interval)
    {
        int exponent = (int)Math.Floor(Math.Log10(interval));
        double magnitude = Math.Pow(10.0, (double)exponent);
        int leading = (int)(interval / magnitude);
        double result;
        if (leading == 1)
        {
            result = 2.0 * magnitude;
        }
        else if (leading == 2)
        {
            result = 5.0 * magnitude;
        }
        else
        {
            result = 10.0 * magnitude;
        }
        return result;
    }

    /// <summary>
    /// Chooses an interval from the order of magnitude of the range. A range of 70 has magnitude 10
    /// and normalized value 7, so the interval is 10. A range of 15 gives 2 and a range of 30 gives
    /// 5. A range of 0.5 drops the exponent to -1 and gives 0.1.
    /// </summary>
    private static double ComputeInterval(double min, double max, bool exact)
    {
        double range = Math.Abs(max - min);
        int exponent = (int)Math.Log10(range);
        if (range * Math.Pow(10.0, (double)exponent) < 1.0)
        {
            exponent--;
        }
        double magnitude = Math.Pow(10.0, (double)exponent);
        double normalized = range / magnitude;
        // With exact set, a range of 100 normalizes to 1 and gets 10 ticks of 10. Without exact it
        // gets an interval of 20.
        if (exact && (MathUtil2.AreEqual(normalized, 1.0) || MathUtil2.AreEqual(normalized, 2.0) || MathUtil2.AreEqual(normalized, 5.0)))
        {
            return range / 10.0;
        }
        if (normalized >= 1.0 && normalized < 2.0)
        {
            return 2.0 * (magnitude / 10.0);
        }
        if (normalized >= 2.0 && normalized < 4.0)
        {
            return 5.0 * (magnitude / 10.0);
        }
        if (normalized >= 4.0 && normalized < 10.0)
        {
            return 10.0 * (magnitude / 10.0);
        }
        return range / 10.0;
    }
}
