/*
 * Builds the numeric major ticks for a chart axis. Initialize picks the lower and upper bounds and
 * a step, taken from the user's scaling or from the first and last incoming ticks. CreateTicks
 * then rounds any bounds the user did not fix out to multiples of the step and emits one tick per
 * step. If the chart rejects the ticks, it widens the step and tries again, up to four attempts.
 * The m_ fields carry state between these methods, so each retry starts from the bounds the
 * previous attempt rounded.
 */
using System;

class AxisTickGenerator : ChartAxis
{
    private double m_min;
    private double m_max;
    private double m_major;
    private double m_originalMax;
    private bool m_hasMin;
    private bool m_hasMax;
    private bool m_hasMajor;

    internal AxisTickGenerator(AxisModel axis) : base(axis) { }

    /// <summary>
    /// Computes the major ticks.
    /// </summary>
    protected override DataPoint[] CreateTicks(DataPoint[] AllTicks)
    {
        Initialize(AllTicks);
        DataPoint[] dtArray = null;
        int attempt = 0;

        while (attempt < 4)
        {
            // Only the first attempt on a non-stacked chart is inexact; inexact rounding leaves a
            // quarter-step margin beyond the data.
            bool exact = attempt != 0 || Chart.IsStacked();

            m_min = m_hasMin ? m_min : FloorToStep(m_min, m_major, exact);
            m_max = m_hasMax ? m_max : CeilToStep(m_max, m_major, exact);
            // On a stacked chart whose real maximum is positive but no larger than one step, the
            // top is pinned to exactly one step.
            if (!m_hasMax && Chart.IsStacked() && m_originalMax > 0d && m_originalMax <= m_major)
            {
                m_max = m_major;
            }

            // For example, min 0, max 100 and step 20 give 100/20 + 1 = 6 ticks, 0 through 100.
            int size = (int)Math.Round(Math.Abs(m_max - m_min) / m_major) + 1;
            dtArray = new DataPoint[size];
            // Tick values are rounded to the step's decimals, so the sums for steps like 0.1 do
            // not show floating-point noise.
            int decimals = GetDecimals(m_major);
            for (int i = 0; i < size; i++)
            {
                dtArray[i] = new NumericChartValue(i, Math.Round(m_min + m_major * i, decimals), Chart.NumberFormat(), Chart.Culture());
            }

            if (m_max > dtArray[dtArray.Length - 1].Value())
            {
                this.SetMax((float)m_max);
            }
            if (m_min < dtArray[0].Value())
            {
                SetMin((float)m_min);
            }

            // A user-given major unit, a fixed scale or ticks that fit all end the loop; otherwise
            // the step grows, for example 20 to 50.
            if (m_hasMajor || Chart.IsFixedScale() || Chart.FitsTicks(dtArray))
            {
                break;
            }

            m_major = NextStep(m_major);
            attempt++;
        }
        return dtArray;
    }

    private void Initialize(DataPoint[] AllTicks)
    {
        m_hasMin = !double.IsNaN(Chart.Scaling().Minimum());
        m_hasMax = !double.IsNaN(Chart.Scaling().Maximum());
        m_hasMajor = !double.IsNaN(Chart.MajorUnit());

        m_min = m_hasMin ? Chart.Scaling().Minimum() : AllTicks[0].Value();
        m_max = m_hasMax ? Chart.Scaling().Maximum() : AllTicks[AllTicks.Length - 1].Value();
        m_originalMax = m_max;

        // On a percent-stacked chart whose maximum is about 1, the top is treated as fixed.
        if (Chart.IsPercentStacked() && ByteConverter.NearlyEquals(m_max, 1d))
        {
            m_hasMax = true;
        }

        // A positive range is anchored at zero when its maximum is more than 1.2 times its
        // minimum; for example, min 10 and max 50 give 50 > 12, so min becomes 0.
        if (!m_hasMin && m_min > 0d && m_max > m_min * 1.2)
        {
            m_min = 0d;
            m_hasMin = true;
        }

        // The mirror case for negative ranges: max -10 and min -50 give -50 < -12, so max becomes
        // 0.
        if (!m_hasMax && m_max < 0d && m_min < m_max * 1.2)
        {
            m_max = 0d;
            m_hasMax = true;
        }

        // A range with equal ends is widened by moving the end nearer zero to zero.
        if (ByteConverter.NearlyEquals(m_min, m_max))
        {
            if (m_min >= 0d)
            {
                m_min = 0d;
                m_hasMin = true;
            }
            else
            {
                m_max = 0d;
                m_hasMax = true;
            }
        }

        if (ByteConverter.NearlyEquals(m_max) && ByteConverter.NearlyEquals(m_min))
        {
            m_max = 1d;
            m_hasMax = true;
            m_hasMin = true;
        }

        // Because && binds tighter than ||, the exact flag is hasMax || (stacked && !fixedScale).
        m_major = m_hasMajor ? (float)Chart.MajorUnit() : AutoStep(m_min, m_max, m_hasMax || Chart.IsStacked() && !Chart.IsFixedScale());
    }

    /// <summary>
    /// Counts the decimal places of the step by multiplying it by 10 until it is whole; for
    /// example, 0.25 gives 2.
    /// </summary>
    private static int GetDecimals(double step)
    {
        if (step == Math.Floor(step))
        {
            return 0;
        }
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
    /// For example, value 37 and step 10: the truncated count gives 30, the remainder moves it to
    /// 20, and the loop climbs to 40. With the inexact margin of 2.5, value 38 gives 50, because 40
    /// &lt; 40.5.
    /// </summary>
    private static double CeilToStep(double value, double step, bool exact)
    {
        int count = (int)(value / step);
        double retValue = step * count;
        if (value % step > 0d)
        {
            retValue += value < 0d ? step : -step;
        }

        double margin = exact ? 0d : step * 0.25;
        while (retValue < value + margin)
        {
            retValue += step;
        }
        return retValue;
    }

    /// <summary>
    /// For example, value 12 and step 10: 10 becomes 20, and the loop drops it to 10. With the
    /// inexact margin of 2.5, 10 &gt; 9.5 drops it to 0.
    /// </summary>
    private static double FloorToStep(double value, double step, bool exact)
    {
        int count = (int)(value / step);
        double retValue = step * count;
        if (value % step > 0d)
        {
            retValue += value > 0d ? step : -step;
        }

        double margin = exact ? 0d : step * 0.25;
        while (retValue > value - margin)
        {
            retValue -= step;
        }
        return ByteConverter.NearlyEquals(value) ? value : retValue;
    }

    /// <summary>
    /// Moves the leading digit of the step through the sequence 1, 2, 5, 10; for example, 20 gives
    /// 50 and 50 gives 100.
    /// </summary>
    private static double NextStep(double step)
    {
        int pow = (int)Math.Floor(Math.Log10(step));
        double unit = Math.Pow(10d, pow);
        int leading = (int)(step / unit);

        if (leading == 1)
        {
            return 2d * unit;
        }
        if (leading == 2)
        {
            return 5d * unit;
        }
        return 10d * unit;
    }

    /// <summary>
    /// For example, a range of 100 gives unit 100 and ratio 1, so the step is 10 when exact and 20
    /// otherwise. A range of 30 gives unit 10, ratio 3 and step 5.
    /// </summary>
    private static double AutoStep(double min, double max, bool exact)
    {
        double range = Math.Abs(max - min);
        int pow = (int)Math.Log10(range);
        // For example, a range of 0.5 truncates log10 to 0; since 0.5 * 1 < 1, pow becomes -1, so
        // unit is 0.1, ratio is 5 and the step is 0.1.
        if (range * Math.Pow(10d, pow) < 1d)
        {
            pow--;
        }

        double unit = Math.Pow(10d, pow);
        double ratio = range / unit;

        if (exact && (ByteConverter.NearlyEquals(ratio, 1d) || ByteConverter.NearlyEquals(ratio, 2d) || ByteConverter.NearlyEquals(ratio, 5d)))
        {
            return range / 10d;
        }
        if (ratio >= 1d && ratio < 2d)
        {
            return 2d * (unit / 10d);
        }
        if (ratio >= 2d && ratio < 4d)
        {
            return 5d * (unit / 10d);
        }
        if (ratio >= 4d && ratio < 10d)
        {
            return 10d * (unit / 10d);
        }
        return range / 10d;
    }
}
