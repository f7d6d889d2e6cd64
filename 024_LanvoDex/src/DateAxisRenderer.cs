/*
 * Builds the category points of a date axis. GetDateCategories first has UpdateTimeUnits fill in
 * any missing base or major time unit, inferring them from the spacing of the input points. It
 * then walks from the start date to the end date in base-unit steps, emitting a labelled
 * DateRangePoint wherever a major step lands and an unlabelled SpacedItem elsewhere, and hands the
 * array to CreateScalePoints. AddTimeUnit is the shared stepping helper, and both methods read
 * points[0], so the input must not be empty.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// Date axis
/// </summary>
internal class DateAxisRenderer : AxisScaleBase
{
    #region Ctor

    /// <summary>
    /// Ctor
    /// </summary>
    /// <param name="axis"></param>
    internal DateAxisRenderer(ChartAxis axis)
        : base(axis)
    {
    }

    #endregion

    #region Methods

    /// <summary>
    /// Any unit other than Days or Years is treated as months. Months and years truncate count to
    /// an int, so a count of 1.5 adds one year, while days keep the fraction.
    /// </summary>
    internal static DateTime AddTimeUnit(DateTime date, double count, TimeUnit unit)
    {
        switch (unit)
        {
            case TimeUnit.Days:
                return date.AddDays(count);
            case TimeUnit.Years:
                return date.AddYears((int)count);
            default:
                return date.AddMonths((int)count);
        }
    }

    protected override ChartPoint[] GetDateCategories(ChartPoint[] points)
    {
        UpdateTimeUnits(points);

        // An unset (NaN) scaling bound falls back to the first or last point, so the point order
        // decides the default range.
        double minValue = double.IsNaN(Axis.Scaling.Min)
            ? points[0].Value
            : Axis.Scaling.Min;
        DateTime start = DateTime.FromOADate(minValue);

        double maxValue = double.IsNaN(Axis.Scaling.Max)
            ? points[points.Length - 1].Value
            : Axis.Scaling.Max;
        DateTime end = DateTime.FromOADate(maxValue);

        // Starting at 1 makes the end date part of the count. For a start of Jan 1 and an end of
        // Jan 3 in days, the loop counts Jan 1 and Jan 2, which gives 3 slots: Jan 1, Jan 2 and
        // Jan 3.
        int count = 1;
        for (DateTime date = start; date < end; date = AddTimeUnit(date, 1d, Axis.BaseTimeUnit))
        {
            count++;
        }

        ChartPoint[] result = new ChartPoint[count];
        DateTime current = start;
        DateTime nextMajor = start;
        for (int i = 0; i < count; i++)
        {
            // The comparison is exact equality, so a label appears only where a major step falls
            // exactly on a base step.
            if (nextMajor == current)
            {
                result[i] = new DateRangePoint(i, current.ToOADate(),
                    Axis.NumberFormat, Axis.SourceLinked);
                nextMajor = AddTimeUnit(nextMajor, Axis.MajorUnit, Axis.MajorTimeUnit);
            }
            else
            {
                result[i] = new SpacedItem(i, (float)current.ToOADate(), false);
            }
            current = AddTimeUnit(current, 1d, Axis.BaseTimeUnit);
        }

        return CreateScalePoints(result);
    }

    /// <summary>
    /// Returns early only when both units are already set. Otherwise the major unit is inferred
    /// from the average gap between points, and the base unit is recomputed from the smallest gap.
    /// </summary>
    private void UpdateTimeUnits(ChartPoint[] points)
    {
        if (Axis.BaseTimeUnit != default(TimeUnit) &&
            Axis.MajorTimeUnit != default(TimeUnit))
        {
            return;
        }

        DateTime first = DateTime.FromOADate(points[0].Value);
        DateTime last = DateTime.FromOADate(points[points.Length - 1].Value);
        int totalDays = Math.Abs((last - first).Days);
        // Integer division. For example, 5 points spread over 120 days average 30 days, which
        // selects Months with a MajorUnit of 30/28 = 1.
        int averageDays = points.Length > 1 ? totalDays / (points.Length - 1) : 0;
        // A single point, or points on the same day, give 0. This is clamped to 1, so the Days
        // branch never sets a zero major unit.
        if (averageDays == 0)
        {
            averageDays = 1;
        }

        if (Axis.MajorTimeUnit == default(TimeUnit))
        {
            if (averageDays < 28)
            {
                Axis.MajorTimeUnit = TimeUnit.Days;
                // A MajorUnit that is already set is kept, and only a NaN value is replaced by the
                // derived step.
                Axis.MajorUnit = double.IsNaN(Axis.MajorUnit) ? averageDays : Axis.MajorUnit;
            }
            else if (averageDays < 365)
            {
                Axis.MajorTimeUnit = TimeUnit.Months;
                Axis.MajorUnit = double.IsNaN(Axis.MajorUnit) ? averageDays / 28 : Axis.MajorUnit;
            }
            else
            {
                Axis.MajorTimeUnit = TimeUnit.Years;
                Axis.MajorUnit = double.IsNaN(Axis.MajorUnit) ? averageDays / 365 : Axis.MajorUnit;
            }
        }

        // Starts at 365, so with a single point no gaps are measured and the base unit becomes
        // Years.
        int minDays = 365;
        for (int i = 0; i < points.Length - 1; i++)
        {
            DateTime current = DateTime.FromOADate(points[i].Value);
            DateTime next = DateTime.FromOADate(points[i + 1].Value);
            minDays = Math.Min(minDays, Math.Abs((next - current).Days));
        }

        if (minDays >= 365)
        {
            Axis.BaseTimeUnit = TimeUnit.Years;
        }
        else if (minDays >= 28)
        {
            Axis.BaseTimeUnit = TimeUnit.Months;
        }
        else
        {
            Axis.BaseTimeUnit = TimeUnit.Days;
        }
    }

    #endregion
}
