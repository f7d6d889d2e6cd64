using System;

/// <summary>
/// Represents a date category axis.
/// </summary>
internal class DateAxisHelper : ChartAxis
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DateAxisHelper"/> class.
    /// </summary>
    /// <param name="axis">The axis model.</param>
    internal DateAxisHelper(AxisModel axis) : base(axis)
    {
    }

    /// <summary>
    /// Gets the specified DateTime value by adding unit to original.
    /// </summary>
    /// <param name="date">Original DateTime value.</param>
    /// <param name="value">Value added.</param>
    /// <param name="unit">TimeUnit.</param>
    /// <returns>The new DateTime value.</returns>
    internal static System.DateTime AddUnits(System.DateTime date, double value, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit unit)
    {
        System.DateTime result;

        switch (unit)
        {
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Days:
                result = date.AddDays(value);
                break;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Months:
            default:
                result = date.AddMonths((int)value);
                break;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Years:
                result = date.AddYears((int)value);
                break;
        }

        return result;
    }

    #region Override ChartAxis

    /// <summary>
    /// Creates the date ticks.
    /// </summary>
    /// <param name="values">The initial AxisTick array.</param>
    /// <returns>An array of AxisTick.</returns>
    protected override DataPoint[] ConvertSeries(DataPoint[] values)
    {
        var startDate = default(DateTime);
        var endDate = default(DateTime);

        DetermineTimeUnits(values);

        // Determine the span of the data set based on the minimum and maximum values

        // if the min is fixed
        if (!double.IsNaN(Chart.ugf().agvb()))
            startDate = DateTime.FromOADate(Chart.ugf().agvb());
        else
            startDate = DateTime.FromOADate((double)values[0].wai());

        // if the max is fixed
        if (!double.IsNaN(Chart.ugf().agvc()))
            endDate = System.DateTime.FromOADate(Chart.ugf().agvc());
        else
            endDate = DateTime.FromOADate((double)values[values.Length - 1].wai());

        // Gets the number of ticks required based on the defined span and tick frequency
        var sizeDays = 1;
        var sizeStartDate = startDate;
        while (sizeStartDate < endDate)
        {
            sizeDays++;
            sizeStartDate = AddUnits(sizeStartDate, 1, Chart.ufk());
        }

        // Add initial ticks
        var ticks = new DataPoint[sizeDays];

        var tickDate = startDate;
        var gridDate = startDate;

        var i = 0;
        while (i < sizeDays)
        {
            // tick

            if (tickDate == gridDate)
            {
                ticks[i] = new NumericChartValue(i, tickDate.ToOADate(), Chart.ugz(), Chart.uha());
                gridDate = AddUnits(gridDate, Chart.uga(), Chart.ufz());
            }
            else
            {
                ticks[i] = new ValueElement(i, (float)tickDate.ToOADate(), false);
            }

            // Increment to next tick
            tickDate = AddUnits(tickDate, 1, Chart.ufk());

            // increment to the next date
            i++;
        }

        return ExtendTicks(ticks);
    }

    /// <summary>
    /// Determines the best/auto TimeUnit.
    /// </summary>
    /// <param name="values">The initial AxisTick array.</param>
    private void DetermineTimeUnits(DataPoint[] values)
    {
        // nothing to determine if both units are set by the user
        if (Chart.ufk() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Auto
            && Chart.ufz() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Auto)
            return;

        var startDate = DateTime.FromOADate((double)(values[0].wai()));
        var endDate = DateTime.FromOADate((double)(values[values.Length - 1].wai()));

        var span = endDate - startDate;
        var spanDays = Math.Abs(span.Days);

        // average number of days between two values, at least one
        var averageDays = values.Length > 1 ? spanDays / (values.Length - 1) : 0;
        if (averageDays == 0)
            averageDays = 1;

        // if the major unit is not overridden by user
        if (Chart.ufz() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Auto)
        {
            // a year or more
            if (averageDays >= 365)
            {
                // split into days into Years
                Chart.ufv(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Years);
                Chart.ufv(double.IsNaN(Chart.uga()) ? (averageDays / 365) : Chart.uga());
            }
            else if (averageDays >= 28)
            {
                // more than a month

                // split into days into months
                Chart.ufv(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Months);
                Chart.ufv(double.IsNaN(Chart.uga()) ? (averageDays / 28) : Chart.uga());
            }
            else // else, it is days
            {
                // split into days into days
                Chart.ufv(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Days);
                Chart.ufv(double.IsNaN(Chart.uga()) ? averageDays : Chart.uga());
            }
        }

        // now determine the base unit from the smallest 'time space' between two values

        var space = 365; // start with a year
        for (int i = 0; i < values.Length - 1; i++)
        {
            var point1 = DateTime.FromOADate((double)values[i].wai());
            var point2 = DateTime.FromOADate((double)values[i + 1].wai());
            space = Math.Min(space, Math.Abs((point2 - point1).Days));
        }

        if (space >= 365)
        {
            Chart.ufl(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Years);
            return;
        }

        // 28 days is the shortest month
        if (space >= 28)
        {
            Chart.ufl(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Months);
            return;
        }

        Chart.ufl(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Days);
    }

    #endregion
}
