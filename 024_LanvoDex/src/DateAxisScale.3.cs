/*
 * Builds the category list for a date axis from OLE Automation date values. DetectTimeUnits first
 * fills in the time units from the spacing of the input categories wherever they are unset.
 * BuildDateCategories then steps from the minimum to the maximum date one unit of rdu.ujw() at a
 * time. It emits a DateCategory wherever the step lands on the next major date, which advances by
 * rdu.ukm() units of rdu.ukl(), and a ScaledValueSeries entry between those dates.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class DateAxisScale : DateScaleBase
{
    internal DateAxisScale(ChartAxis axis) : base(axis) { }

    /// <summary>
    /// Days keep a fractional count, but years and months truncate it toward zero, so 2.7 months
    /// adds 2. Any unit other than days or years is treated as months.
    /// </summary>
    internal static DateTime AddTimeUnits(DateTime date, double count, TimeUnit unit)
    {
        switch (unit)
        {
            case TimeUnit.Days:
                return date.AddDays(count);
            case TimeUnit.Years:
                return date.AddYears((int)count);
            case TimeUnit.Months:
            default:
                return date.AddMonths((int)count);
        }
    }

    protected override CategoryLabel[] BuildDateCategories(CategoryLabel[] categories)
    {
        DetectTimeUnits(categories);
        // A NaN bound means none was set, so the first or last category value is used instead;
        // categories must hold at least one entry.
        double minimum = double.IsNaN(rdu.ukr().ahbs()) ? categories[0].weu() : rdu.ukr().ahbs();
        DateTime minDate = DateTime.FromOADate(minimum);
        double maximum = double.IsNaN(rdu.ukr().ahbt()) ? categories[categories.Length - 1].weu() : rdu.ukr().ahbt();
        DateTime maxDate = DateTime.FromOADate(maximum);
        // The count starts at 1 for minDate itself and stops only once the walk reaches or passes
        // maxDate. With days from Jan 1 to Jan 3 it gives 3 slots, and with a maximum of noon on
        // Jan 2 it also gives 3, the last slot lying past the maximum. If minDate is not before
        // maxDate, there is a single slot.
        int dateAxisCategoryCount = 1;
        DateTime dateAxisCurrentDate = minDate;
        while (dateAxisCurrentDate < maxDate)
        {
            dateAxisCategoryCount++;
            dateAxisCurrentDate = AddTimeUnits(dateAxisCurrentDate, 1d, rdu.ujw());
        }
        DateTime currentDate = minDate;
        DateTime currentDateAligned = minDate;
        CategoryLabel[] result = new CategoryLabel[dateAxisCategoryCount];
        for (int index = 0; index < dateAxisCategoryCount; index++)
        {
            // Only an exact match gets a date label. With day steps and a major step of 7 days,
            // indices 0, 7 and 14 become DateCategory entries.
            if (currentDateAligned == currentDate)
            {
                result[index] = new DateCategory(index, currentDate.ToOADate(), rdu.ull(), rdu.ulm());
                currentDateAligned = AddTimeUnits(currentDateAligned, rdu.ukm(), rdu.ukl());
            }
            else
            {
                result[index] = new ScaledValueSeries(index, (float)currentDate.ToOADate(), false);
            }
            currentDate = AddTimeUnits(currentDate, 1d, rdu.ujw());
        }
        return rdx(result);
    }

    private void DetectTimeUnits(CategoryLabel[] categories)
    {
        // The method returns early only when both rdu.ujw() and rdu.ukl() are already non-zero.
        if ((int)rdu.ujw() != 0 && (int)rdu.ukl() == 0 == false)
        {
            return;
        }
        DateTime date1 = DateTime.FromOADate((double)categories[0].weu());
        DateTime date2 = DateTime.FromOADate((double)categories[categories.Length - 1].weu());
        TimeSpan span = date2 - date1;
        int interval = Math.Abs(span.Days);
        // This is the average whole-day gap, using integer division: 13 categories spanning 360
        // days give 30. A single category, or gaps under a day, give 0, which is raised to 1.
        int dateAxisMajorTimeInterval = categories.Length > 1 ? interval / (categories.Length - 1) : 0;
        if (dateAxisMajorTimeInterval == 0)
        {
            dateAxisMajorTimeInterval = 1;
        }
        // The major count is derived only when rdu.ukm() is NaN, again by integer division. An
        // average of 730 gives Years with 2, and an average of 30 gives Months with 1.
        if ((int)rdu.ukl() == 0)
        {
            if (dateAxisMajorTimeInterval >= 365)
            {
                rdu.ukh(TimeUnit.Years);
                rdu.ukh(double.IsNaN(rdu.ukm()) ? dateAxisMajorTimeInterval / 365 : rdu.ukm());
            }
            else if (dateAxisMajorTimeInterval >= 28)
            {
                rdu.ukh(TimeUnit.Months);
                rdu.ukh(double.IsNaN(rdu.ukm()) ? dateAxisMajorTimeInterval / 28 : rdu.ukm());
            }
            else
            {
                rdu.ukh(TimeUnit.Days);
                rdu.ukh(double.IsNaN(rdu.ukm()) ? dateAxisMajorTimeInterval : rdu.ukm());
            }
        }
        // This is the smallest absolute gap between neighbouring categories, capped at 365. It
        // sets rdu.ujx() on every path past the early return, even when rdu.ujw() was already set.
        // Gaps of 31, 30 and 1 give Days, and a single category leaves 365, which gives Years.
        int min = 365;
        for (int i = 0; i < categories.Length - 1; i++)
        {
            DateTime first = DateTime.FromOADate((double)categories[i].weu());
            DateTime second = DateTime.FromOADate((double)categories[i + 1].weu());
            int value = min;
            TimeSpan ts = second - first;
            min = Math.Min(value, Math.Abs(ts.Days));
        }
        if (min >= 365)
        {
            rdu.ujx(TimeUnit.Years);
        }
        else if (min >= 28)
        {
            rdu.ujx(TimeUnit.Months);
        }
        else
        {
            rdu.ujx(TimeUnit.Days);
        }
    }
}
