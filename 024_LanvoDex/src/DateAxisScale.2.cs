/// <summary>
/// Builds the tick array for a date axis whose values are OLE Automation dates. If either unit in
/// this.rfl is unset, DetectTimeUnits first picks units from the gaps between the given ticks. amxe
/// then steps from start to end by one ull() unit at a time. At each step that lands on the next
/// umd() × umc() step it makes a DateValueRange, otherwise a ScaledChartValue, and passes the array
/// to rfo. Both loops step dates only through AddInterval, so units must be settled before either
/// loop runs.
/// </summary>
internal class DateAxisScale : AxisTickBase
{
    internal DateAxisScale(AxisModel axis) : base(axis)
    {
    }
    /// <summary>
    /// Days keep a fractional amount, while Years and Months cast it to int, which truncates toward
    /// zero, so 1.7 months adds one month; any other unit falls back to months.
    /// </summary>
    internal static System.DateTime AddInterval(
        System.DateTime date, double amount, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit unit)
    {
        switch (unit)
        {
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Days:
                return date.AddDays(amount);
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Years:
                return date.AddYears((int)amount);
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Months:
            default:
                return date.AddMonths((int)amount);
        }
    }
    protected override AxisTick[] amxe(AxisTick[] ticks)
    {
        this.DetectTimeUnits(ticks);

        // A non-NaN umi().ahdc() wins, otherwise the first tick is used, so ticks must not be
        // empty; the end value below follows the same rule with ahdd() and the last tick.
        double startValue;
        if (double.IsNaN(this.rfl.umi().ahdc()))
        {
            startValue = ticks[0].wgk();
        }
        else
        {
            startValue = this.rfl.umi().ahdc();
        }
        System.DateTime start = System.DateTime.FromOADate(startValue);
        double endValue;
        if (double.IsNaN(this.rfl.umi().ahdd()))
        {
            endValue = ticks[ticks.Length - 1].wgk();
        }
        else
        {
            endValue = this.rfl.umi().ahdd();
        }
        System.DateTime end = System.DateTime.FromOADate(endValue);
        // count is the number of base steps needed to reach or pass end, plus one for start: daily
        // steps from day 0 to day 3 give 4, an end between steps puts the last tick past it, and
        // start at or after end gives 1.
        int count = 1;
        System.DateTime current = start;
        while (current < end)
        {
            count++;
            current = DateAxisScale.AddInterval(
                current, 1.0, this.rfl.ull());
        }
        System.DateTime date = start;
        System.DateTime nextMajor = start;
        AxisTick[] array = new AxisTick[count];
        int num = 0;
        // nextMajor moves only when a tick lands on it exactly, so once a base step skips past it
        // no later tick is major.
        while (num < count)
        {
            if (nextMajor == date)
            {
                array[num] = new DateValueRange(num, date.ToOADate(),
                    this.rfl.unc(), this.rfl.und());
                nextMajor = DateAxisScale.AddInterval(
                    nextMajor, this.rfl.umd(), this.rfl.umc());
            }
            else
            {
                array[num] = new ScaledChartValue(num, (float)date.ToOADate(), false);
            }
            date = DateAxisScale.AddInterval(date, 1.0, this.rfl.ull());
            num++;
        }
        return this.rfo(array);
    }
    /// <summary>
    /// Runs unless both units are set, and then always assigns the base unit through ulm, even if
    /// ull() was already set.
    /// </summary>
    private void DetectTimeUnits(AxisTick[] ticks)
    {
        if ((int)this.rfl.ull() != 0 && (int)this.rfl.umc() != 0)
        {
            return;
        }
        System.DateTime dateTime = System.DateTime.FromOADate((double)ticks[0].wgk());
        System.DateTime dateTime2 = System.DateTime.FromOADate((double)ticks[ticks.Length - 1].wgk());
        System.TimeSpan timeSpan = dateTime2 - dateTime;
        int num = System.Math.Abs(timeSpan.Days);
        // Average whole-day gap from first to last tick, floored at 1: 270 days over 4 ticks gives
        // 90.
        int num2 = ticks.Length > 1 ? num / (ticks.Length - 1) : 0;
        if (num2 == 0)
        {
            num2 = 1;
        }

        // The major amount keeps umd() unless it is NaN, else uses integer division, so a 90-day
        // gap gives Months with 90 / 28 = 3.
        if ((int)this.rfl.umc() == 0)
        {
            if (num2 < 28)
            {
                this.rfl.ulw(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Days);
                this.rfl.ulw(double.IsNaN(this.rfl.umd()) ? num2 : this.rfl.umd());
            }
            else if (num2 < 365)
            {
                this.rfl.ulw(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Months);
                this.rfl.ulw(double.IsNaN(this.rfl.umd()) ? num2 / 28 : this.rfl.umd());
            }
            else
            {
                this.rfl.ulw(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Years);
                this.rfl.ulw(double.IsNaN(this.rfl.umd()) ? num2 / 365 : this.rfl.umd());
            }
        }

        // The base unit comes from the smallest adjacent gap, starting at 365, so a single tick
        // skips the loop and yields Years.
        int num3 = 365;
        for (int i = 0; i < ticks.Length - 1; i++)
        {
            System.DateTime dateTime3 = System.DateTime.FromOADate((double)ticks[i].wgk());
            System.DateTime dateTime4 = System.DateTime.FromOADate((double)ticks[i + 1].wgk());
            int v = num3;
            System.TimeSpan timeSpan2 = dateTime4 - dateTime3;
            num3 = System.Math.Min(v, System.Math.Abs(timeSpan2.Days));
        }
        if (num3 < 28)
        {
            this.rfl.ulm(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Days);
            return;
        }
        if (num3 < 365)
        {
            this.rfl.ulm(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Months);
            return;
        }
        this.rfl.ulm(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Years);
    }
}
