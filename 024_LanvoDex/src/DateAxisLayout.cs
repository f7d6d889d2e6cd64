/*
 * Lays out a date axis as ticks spaced one base time unit apart and labels those that land on the
 * major interval. BuildDateSeries first lets AdjustingGreaterAxisUnit fill in any Auto base or
 * major unit from the spacing of the source values. It then takes the range from the label style's
 * limits or from the first and last source values, counts the steps and fills the tick array.
 * Dates are held as OLE Automation doubles and converted to and from DateTime.
 */
using System;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class DateAxisLayout : AxisFormat
{
    #region ctor.
    internal DateAxisLayout(ChartAxis axisSeed)
        : base(axisSeed)
    {
    }
    #endregion

    #region method.
    /// <summary>
    /// Days accept fractional intervals, while months and years truncate the interval to a whole
    /// number, so 1.5 months adds one month. Any other unit, Auto included, falls to the months
    /// branch.
    /// </summary>
    internal static DateTime AddInterval(DateTime src, double interval, TimeUnit unit)
    {
        switch (unit)
        {
            case TimeUnit.Days:
                return src.AddDays(interval);

            case TimeUnit.Months:
            default:
                return src.AddMonths((int)interval);
            case TimeUnit.Years:
                return src.AddYears((int)interval);
        }
    }
    #endregion

    #region override methods.
    protected override AxisTick[] BuildDateSeries(AxisTick[] source)
    {
        DateTime min, max;
        int count;
        DateTime step, nextMajor;

        // This must run first, because the loops below step by BaseTimeUnit, which it may just
        // have changed from Auto; source must hold at least one tick.
        this.AdjustingGreaterAxisUnit(source);

        if (!double.IsNaN(this.axis.LabelStyle.MinimumValue))
            min = DateTime.FromOADate(this.axis.LabelStyle.MinimumValue);
        else
            min = DateTime.FromOADate(source[0].GetValue());

        if (!double.IsNaN(this.axis.LabelStyle.MaximumValue))
            max = DateTime.FromOADate(this.axis.LabelStyle.MaximumValue);
        else
            max = DateTime.FromOADate(source[source.Length - 1].GetValue());

        count = 1;
        step = min;

        // Counts min plus each step taken while still below max. With days, Jan 1 to Jan 3 gives 3
        // ticks; if max is not on a step, the last tick lands past it.
        while (step < max)
        {
            count++;
            step = DateAxisLayout.AddInterval(step, 1, this.axis.BaseTimeUnit);
        }

        AxisTick[] result = new AxisTick[count];
        step = min;
        nextMajor = min;

        for (int i = 0; i < count; i++)
        {
            // Equality is exact: with base Days and major 7 Days, ticks 0, 7 and 14 get labels and
            // the rest become unlabeled ticks.
            if (nextMajor == step)
            {
                result[i] = new NumericValue(i, step.ToOADate(), this.axis.TitleText, this.axis.LineWidth);
                nextMajor = DateAxisLayout.AddInterval(nextMajor, this.axis.MajorUnit, this.axis.MajorTimeUnit);
            }
            else
            {
                result[i] = new UnlabeledTick(i, (float)step.ToOADate(), false);
            }

            step = DateAxisLayout.AddInterval(step, 1, this.axis.BaseTimeUnit);
        }

        return this.FinalizeTicks(result);
    }

    private void AdjustingGreaterAxisUnit(AxisTick[] source)
    {
        DateTime currentTime, nextTime;
        TimeSpan count;
        int maxIntervalDay = 365;

        // It returns early only when both units are explicit; otherwise the base unit below is
        // recomputed as well.
        if (this.axis.BaseTimeUnit != TimeUnit.Auto && this.axis.MajorTimeUnit != TimeUnit.Auto)
            return;

        currentTime = DateTime.FromOADate(source[0].GetValue());
        nextTime = DateTime.FromOADate(source[source.Length - 1].GetValue());
        count = nextTime - currentTime;

        int maxGapDayCount = Math.Abs(count.Days), maxGapDay;

        // This is the average gap, total span over the number of intervals, not the largest; 730
        // days across 3 values gives 365, so Years with MajorUnit 365/365 = 1 if unset. It is
        // raised to at least 1 day.
        maxGapDay = source.Length > 1 ? maxGapDayCount / (source.Length - 1) : 0;
        if (maxGapDay == 0)
            maxGapDay = 1;

        if (this.axis.MajorTimeUnit == TimeUnit.Auto)
        {
            if (maxGapDay >= maxIntervalDay)
            {
                this.axis.MajorTimeUnit = TimeUnit.Years;
                this.axis.MajorUnit = double.IsNaN(this.axis.MajorUnit) ? maxGapDay / 365 : this.axis.MajorUnit;
            }
            else if (maxGapDay >= 28)
            {
                this.axis.MajorTimeUnit = TimeUnit.Months;
                this.axis.MajorUnit = double.IsNaN(this.axis.MajorUnit) ? maxGapDay / 28 : this.axis.MajorUnit;
            }
            else
            {
                this.axis.MajorTimeUnit = TimeUnit.Days;
                this.axis.MajorUnit = double.IsNaN(this.axis.MajorUnit) ? maxGapDay : this.axis.MajorUnit;
            }
        }

        maxIntervalDay = 365;
        int minGapDay = maxIntervalDay;

        // The smallest neighboring gap picks the base unit; with one value the loop is skipped and
        // 365 remains, giving Years.
        for (int i = 0; i < source.Length - 1; i++)
        {
            currentTime = DateTime.FromOADate(source[i].GetValue());
            nextTime = DateTime.FromOADate(source[i + 1].GetValue());

            minGapDay = Math.Min(minGapDay, Math.Abs((nextTime - currentTime).Days));
        }

        if (minGapDay >= maxIntervalDay)
            this.axis.BaseTimeUnit = TimeUnit.Years;
        else if (minGapDay >= 28)
            this.axis.BaseTimeUnit = TimeUnit.Months;
        else
            this.axis.BaseTimeUnit = TimeUnit.Days;
    }
    #endregion
}
