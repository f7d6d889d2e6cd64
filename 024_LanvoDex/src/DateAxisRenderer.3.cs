/*
 * Builds the tick sequence for a date axis from ticks whose wfw() values are OLE Automation dates.
 * BuildDateSeries first calls AdjustUnits, which fills in any time units that are unset, using the
 * spacing of the incoming ticks. It then walks from the start date to the end date one base unit
 * at a time. Each position that lands on a major step becomes a DatePoint, and every other
 * position becomes an unlabelled NumericPoint.
 */
using System;

internal class DateAxisRenderer : AxisRendererBase
{
	internal DateAxisRenderer(AxisBase axis)
		: base(axis)
	{
	}

	/// <summary>
	/// Only Days keeps a fractional amount. Months, Years and any other unit truncate the amount to
	/// int, so an amount of 1.5 with Months adds one month, and unknown units fall back to months.
	/// </summary>
	internal static DateTime AddTimeUnit(DateTime date, double amount, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit unit)
	{
		switch (unit)
		{
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Days:
			return date.AddDays(amount);
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Months:
			return date.AddMonths((int)amount);
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Years:
			return date.AddYears((int)amount);
		default:
			return date.AddMonths((int)amount);
		}
	}

	protected override AxisTick[] BuildDateSeries(AxisTick[] ticks)
	{
		// Must run first, because the loops below read the units that it may set.
		AdjustUnits(ticks);
		// An explicit start from ahcg() wins unless it is NaN; otherwise the first tick is used,
		// so the ticks must not be empty.
		DateTime start = DateTime.FromOADate((!double.IsNaN(rex.uls().ahcg())) ? rex.uls().ahcg() : ticks[0].wfw());
		DateTime end = DateTime.FromOADate((!double.IsNaN(rex.uls().ahch())) ? rex.uls().ahch() : ticks[ticks.Length - 1].wfw());
		// The count includes both ends: with Days from Jan 1 to Jan 4, the loop visits Jan 1, 2
		// and 3, so num ends at 4.
		int num = 1;
		for (DateTime current = start; current < end; current = AddTimeUnit(current, 1.0, rex.ukx()))
		{
			num++;
		}
		// dateTime is the next major date and dateTime2 is the current base-unit position; a
		// DatePoint is emitted only when they are equal.
		DateTime dateTime = start;
		DateTime dateTime2 = start;
		AxisTick[] source = new AxisTick[num];
		for (int num2 = 0; num2 < num; num2++)
		{
			if (dateTime == dateTime2)
			{
				DatePoint obj = new DatePoint(num2, dateTime2.ToOADate(), rex.umo(), rex.ump());
				source[num2] = obj;
				// With a Days base and a major step of 2 Days, indices 0 and 2 become DatePoints
				// and indices 1 and 3 become NumericPoints.
				dateTime = AddTimeUnit(dateTime, rex.uln(), rex.ulm());
			}
			else
			{
				source[num2] = new NumericPoint(num2, (float)dateTime2.ToOADate(), false);
			}
			dateTime2 = AddTimeUnit(dateTime2, 1.0, rex.ukx());
		}
		return rfa(source);
	}

	private void AdjustUnits(AxisTick[] ticks)
	{
		// Returns only when both units are already set; if only ukx() is set, the base unit is
		// still recomputed below.
		if (rex.ukx() != default(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit) && rex.ulm() != default(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit))
		{
			return;
		}
		DateTime dateTime = DateTime.FromOADate(ticks[0].wfw());
		DateTime dateTime2 = DateTime.FromOADate(ticks[ticks.Length - 1].wfw());
		TimeSpan timeSpan = dateTime2 - dateTime;
		int num = Math.Abs(timeSpan.Days);
		// Average whole days per tick gap, using integer division and at least 1: five ticks over
		// 730 days give 182.
		int num2 = ticks.Length > 1 ? num / (ticks.Length - 1) : 0;
		if (num2 == 0)
		{
			num2 = 1;
		}
		if (rex.ulm() == default(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit))
		{
			if (num2 >= 365)
			{
				rex.uli(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Years);
				// uli receives the unit and then the step; an existing non-NaN uln() is kept,
				// otherwise the integer quotient is used, so 182 days gives Months with a step of
				// 182 / 28 = 6.
				rex.uli((!double.IsNaN(rex.uln())) ? rex.uln() : (num2 / 365));
			}
			else if (num2 >= 28)
			{
				rex.uli(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Months);
				rex.uli((!double.IsNaN(rex.uln())) ? rex.uln() : (num2 / 28));
			}
			else
			{
				rex.uli(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Days);
				rex.uli((!double.IsNaN(rex.uln())) ? rex.uln() : num2);
			}
		}
		// The smallest gap between adjacent ticks, capped at 365; with a single tick the loop
		// never runs, which leaves Years.
		int num3 = 365;
		for (int i = 0; i < ticks.Length - 1; i++)
		{
			DateTime dateTime3 = DateTime.FromOADate(ticks[i].wfw());
			DateTime dateTime4 = DateTime.FromOADate(ticks[i + 1].wfw());
			int num4 = num3;
			TimeSpan timeSpan2 = dateTime4 - dateTime3;
			num3 = Math.Min(num4, Math.Abs(timeSpan2.Days));
		}
		// Gaps shorter than a day count as 0 whole days and therefore select Days.
		if (num3 >= 365)
		{
			rex.uky(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Years);
		}
		else if (num3 >= 28)
		{
			rex.uky(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Months);
		}
		else
		{
			rex.uky(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Days);
		}
	}
}
