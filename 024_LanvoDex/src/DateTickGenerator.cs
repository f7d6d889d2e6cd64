/// <summary>
/// Produces the entries of a date axis from labels whose values are OLE Automation dates.
/// DetectTimeUnits fills in unset time units on reb from the label spacing. BuildDateSeries must
/// call it first, because its walk reads reb.ukd(), reb.uks() and reb.ukt(). The walk steps from
/// start to end one ukd() unit at a time, making a ChartValue at each nextMajor step and a
/// ValueSeries elsewhere, with all date arithmetic going through AddUnits.
/// </summary>
internal class DateTickGenerator : TickGeneratorBase
{
    internal DateTickGenerator(Axis axis) : base(axis)
    {
    }

    /// <summary>
    /// Days keeps fractional amounts, while Years and Months truncate with (int), so 1.9 adds one
    /// year; any other unit is handled as months.
    /// </summary>
    internal static System.DateTime AddUnits(System.DateTime date, double amount, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit unit)
    {
        System.DateTime result;
        switch (unit)
        {
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Days:
                result = date.AddDays(amount);
                break;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Years:
                result = date.AddYears((int)amount);
                break;
            default:
                result = date.AddMonths((int)amount);
                break;
        }
        return result;
    }

    protected override AxisLabel[] BuildDateSeries(AxisLabel[] labels)
    {
        DetectTimeUnits(labels);
        // A NaN in reb.uky() falls back to the first or last label, so labels must then be
        // non-empty.
        System.DateTime start = System.DateTime.FromOADate(double.IsNaN(reb.uky().ahbw()) ? labels[0].wfb() : reb.uky().ahbw());
        System.DateTime end = System.DateTime.FromOADate(double.IsNaN(reb.uky().ahbx()) ? labels[labels.Length - 1].wfb() : reb.uky().ahbx());
        int count = 1;
        System.DateTime current = start;
        // The walk stops at the first step on or past end: start Jan 1 and end Jan 3 in Days give
        // a count of 3, and a start at or after end gives 1.
        while (current < end)
        {
            count = checked(count + 1);
            current = AddUnits(current, 1.0, reb.ukd());
        }
        System.DateTime date = start;
        System.DateTime nextMajor = start;
        AxisLabel[] result = new AxisLabel[count];
        for (int i = 0; i < count; i = checked(i + 1))
        {
            // This is exact equality: with a Days base and a 7-day nextMajor step, indices 0, 7
            // and 14 become ChartValue.
            if (nextMajor == date)
            {
                result[i] = new ChartValue(i, date.ToOADate(), reb.uls(), reb.ult());
                nextMajor = AddUnits(nextMajor, reb.ukt(), reb.uks());
            }
            else
            {
                result[i] = new ValueSeries(i, (float)date.ToOADate(), false);
            }
            date = AddUnits(date, 1.0, reb.ukd());
        }
        return reg(result);
    }

    private void DetectTimeUnits(AxisLabel[] labels)
    {
        // Past this return, ukd() is always recomputed below, even if it was already set.
        if ((int)reb.ukd() != 0 && (int)reb.uks() != 0)
        {
            return;
        }
        System.DateTime first = System.DateTime.FromOADate(labels[0].wfb());
        System.DateTime last = System.DateTime.FromOADate(labels[labels.Length - 1].wfb());
        int span = System.Math.Abs((last - first).Days);
        // This is the integer average gap: 13 labels over 365 days give 30, which picks Months
        // with a step of 30 / 28 = 1; one label or equal dates give 1.
        int interval = labels.Length > 1 ? span / (labels.Length - 1) : 0;
        if (interval == 0)
        {
            interval = 1;
        }
        if ((int)reb.uks() == 0)
        {
            if (interval >= 365)
            {
                reb.uko(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Years);
                reb.uko(double.IsNaN(reb.ukt()) ? interval / 365 : reb.ukt());
            }
            else if (interval >= 28)
            {
                reb.uko(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Months);
                reb.uko(double.IsNaN(reb.ukt()) ? interval / 28 : reb.ukt());
            }
            else
            {
                reb.uko(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Days);
                reb.uko(double.IsNaN(reb.ukt()) ? interval : reb.ukt());
            }
        }
        // Starting at 365 makes a single label choose Years.
        int minGap = 365;
        for (int i = 0; i < labels.Length - 1; i = checked(i + 1))
        {
            System.DateTime current = System.DateTime.FromOADate(labels[i].wfb());
            System.DateTime next = System.DateTime.FromOADate(labels[i + 1].wfb());
            minGap = System.Math.Min(minGap, System.Math.Abs((next - current).Days));
        }
        if (minGap >= 365)
        {
            reb.uke(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Years);
        }
        else if (minGap >= 28)
        {
            reb.uke(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Months);
        }
        else
        {
            reb.uke(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Days);
        }
    }
}
