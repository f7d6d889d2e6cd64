/*
 * Builds a date axis for a chart. When either the base or the major time unit is unset, both are
 * worked out from the spacing of the points. The chart then gets one slot per base unit between
 * the axis minimum and maximum. Slots that land on a major date become labelled values and the
 * rest become plain points. The chosen units are written back into the chart's settings, so the
 * unit choice must run before the slots are laid out.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class DateAxisScaler : ChartAxis
{
    internal DateAxisScaler(ChartAxis2 axis) : base(axis)
    {
    }

    /// <summary>
    /// Days take a fractional count. Months and years truncate the count toward zero, so 1.5 months
    /// adds one month. Any other unit falls back to months.
    /// </summary>
    internal static DateTime AddUnits(DateTime self,double times,TimeUnit timeUnit)
    {
        switch (timeUnit)
        {
            case TimeUnit.Days: return self.AddDays(times);
            case TimeUnit.Months: return self.AddMonths((int)times);
            case TimeUnit.Years: return self.AddYears((int)times);
        }
        return self.AddMonths((int)times);
    }

    protected override DataPoint[] ScaleDateValues(DataPoint[] series)
    {
        _calcGeneratePara(series);
        // A NaN scaling bound means unset, and the first point's OLE date is used instead, so the
        // series must not be empty then.
        var startTime=DateTime.FromOADate(double.IsNaN(this.chart.Scaling().Minimum()) ? series[0].Value() : this.chart.Scaling().Minimum());
        var times=1;
        var currentDate=startTime;
        var endDate=DateTime.FromOADate(double.IsNaN(this.chart.Scaling().Maximum()) ? series[series.Length-1].Value() : this.chart.Scaling().Maximum());
        // Counts the start plus each step up to the first date at or past the end: start Jan 1,
        // end Jan 3 and daily steps give 3 slots.
        while (currentDate < endDate)
        {
            times++;
            currentDate = AddUnits(currentDate, 1, this.chart.BaseTimeUnit());
        }
        var newSeries = new DataPoint[times];
        currentDate = startTime;
        var majorDate = startTime;
        for (int i = 0; i < newSeries.Length; i++)
        {
            // A slot is major only on an exact date match. With a daily base and a 7-day major
            // unit starting Jan 1, slots 0, 7 and 14 are major.
            if (majorDate == currentDate)
            {
                newSeries[i] = new ChartNumericValue(i, currentDate.ToOADate(), this.chart.GetTitleText(), this.chart.GetScale());
                majorDate = AddUnits(majorDate, this.chart.MajorUnit(), this.chart.MajorTimeUnit());
            }
            else
            {
                newSeries[i] = new NumericSeriesItem(i, (float)currentDate.ToOADate(), false);
            }
            currentDate = AddUnits(currentDate, 1, this.chart.BaseTimeUnit());
        }
        return AddTick(newSeries);
    }

    private void _calcGeneratePara(DataPoint[] series) 
    {
        // Returns early only when both units are set. If only the base unit is set, it is
        // recomputed below.
        if (this.chart.BaseTimeUnit() != default(TimeUnit) && this.chart.MajorTimeUnit() != default(TimeUnit))
        {
            return;
        }
        var startTime=DateTime.FromOADate(series[0].Value()),
            endTime=DateTime.FromOADate(series[series.Length-1].Value());
        var duration=endTime-startTime;
        var totalDays=System.Math.Abs(duration.Days);
        // Integer days per gap, counting only the whole-day part. Max guards a single point, and a
        // zero result becomes 1. Five points over 730 days give 182.
        var dayAverage=totalDays/System.Math.Max(series.Length-1, 1);
        if (dayAverage == 0)
        {
            dayAverage = 1;
        }

        if (this.chart.MajorTimeUnit() == default(TimeUnit))
        {
            if (dayAverage >= 365) {
                this.chart.MajorTimeUnit(TimeUnit.Years);
                this.chart.MajorUnit(double.IsNaN(this.chart.MajorUnit())? dayAverage / 365: this.chart.MajorUnit());
            }
            else if (dayAverage >= 28)
            {
                this.chart.MajorTimeUnit(TimeUnit.Months);
                // Integer division, so an average of 182 days gives a major unit of 6 months. A
                // MajorUnit that is already set is kept.
                this.chart.MajorUnit(double.IsNaN(this.chart.MajorUnit()) ? dayAverage / 28 : this.chart.MajorUnit());
            }
            else
            {
                this.chart.MajorTimeUnit(TimeUnit.Days);
                this.chart.MajorUnit(double.IsNaN(this.chart.MajorUnit()) ? dayAverage : this.chart.MajorUnit());
            }
        }

        // Starts at 365 so the smallest gap is capped there, and a single point yields years. Gaps
        // of 31, 30 and 31 days give 30, so months.
        var minRange =365;
        for (int i = 0; i < series.Length-1; i++)
        {
            var current = DateTime.FromOADate(series[i].Value());
            var next = DateTime.FromOADate(series[i + 1].Value());
            minRange = System.Math.Min(minRange, System.Math.Abs((next - current).Days));
        }
        if (minRange >= 365)
        {
            this.chart.BaseTimeUnit(TimeUnit.Years);
        }
        else if (minRange >= 28)
        {
            this.chart.BaseTimeUnit(TimeUnit.Months);
        }
        else
        {
            this.chart.BaseTimeUnit(TimeUnit.Days);
        }
    }
}
