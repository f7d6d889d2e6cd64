/*
 * Builds the tick list for a date axis from OLE Automation date values. UpdateTimeUnits first
 * fills in any unset major or base time unit from the day gaps between the incoming ticks and
 * writes them to the axis model. CreateDateSeries then steps from the axis minimum to the maximum
 * one base unit at a time, marking a major tick at each major interval.
 */
using System;

internal class DateAxisHelper : AxisBase
{
	internal DateAxisHelper(ChartAxis owner)
		: base(owner)
	{
	}

	/// <summary>
	/// Days keeps fractions, but Years and Months truncate the amount to an int, so 1.5 adds one;
	/// any unit other than Days or Years counts as Months.
	/// </summary>
	internal static System.DateTime AddTimeUnits(System.DateTime value, double amount, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit unit)
	{
		switch (unit)
		{
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Days:
			return value.AddDays(amount);
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Years:
			return value.AddYears((int)amount);
		default:
			return value.AddMonths((int)amount);
		}
	}

	protected override AxisTick[] CreateDateSeries(AxisTick[] ticks)
	{
		UpdateTimeUnits(ticks);
		// An unset (NaN) scaling bound falls back to the first or last tick value, so the ticks
		// must be non-empty.
		double minimum = double.IsNaN(AxisModel.GetScaling().GetMinimum()) ? ticks[0].GetValue() : AxisModel.GetScaling().GetMinimum();
		System.DateTime dateTime = System.DateTime.FromOADate(minimum);
		double maximum = double.IsNaN(AxisModel.GetScaling().GetMaximum()) ? ticks[ticks.Length - 1].GetValue() : AxisModel.GetScaling().GetMaximum();
		System.DateTime dateTime2 = System.DateTime.FromOADate(maximum);
		// The count is the number of base steps strictly before the maximum, plus one: from the
		// 1st to the 3rd in days gives 3 ticks, and a maximum between steps puts the last tick
		// past it.
		int num = 1;
		for (System.DateTime dateTime3 = dateTime; dateTime3 < dateTime2; dateTime3 = AddTimeUnits(dateTime3, 1.0, AxisModel.GetBaseTimeUnit()))
		{
			num++;
		}
		System.DateTime current = dateTime;
		System.DateTime nextMajor = dateTime;
		AxisTick[] array = new AxisTick[num];
		for (int num2 = 0; num2 < num; num2++)
		{
			// A tick is major only when stepping lands exactly on the next major date; with a
			// 2-day major unit over 1-day steps, ticks 0, 2 and 4 are major.
			if (nextMajor == current)
			{
				array[num2] = new DateSeriesPoint(num2, current.ToOADate(), AxisModel.GetNumberFormat(), AxisModel.IsSourceLinked());
				nextMajor = AddTimeUnits(nextMajor, AxisModel.GetMajorUnit(), AxisModel.GetMajorTimeUnit());
			}
			else
			{
				array[num2] = new ChartSeriesOptions(num2, (float)current.ToOADate(), false);
			}
			current = AddTimeUnits(current, 1.0, AxisModel.GetBaseTimeUnit());
		}
		return FinalizeTicks(array);
	}

	private void UpdateTimeUnits(AxisTick[] ticks)
	{
		if (AxisModel.GetBaseTimeUnit() != default(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit) && AxisModel.GetMajorTimeUnit() != default(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit))
		{
			return;
		}
		System.DateTime dateTime = System.DateTime.FromOADate((double)ticks[0].GetValue());
		System.DateTime dateTime2 = System.DateTime.FromOADate((double)ticks[ticks.Length - 1].GetValue());
		System.TimeSpan timeSpan = dateTime2 - dateTime;
		int totalDays = Math.Abs(timeSpan.Days);
		// The average whole-day gap picks the major unit: four ticks spanning 90 days give 30, so
		// Months with a major unit of 30 / 28 = 1, unless a major unit is already set.
		int num = ticks.Length > 1 ? totalDays / (ticks.Length - 1) : 0;
		if (num == 0)
		{
			num = 1;
		}
		if (AxisModel.GetMajorTimeUnit() == default(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit))
		{
			if (num < 365)
			{
				if (num < 28)
				{
					AxisModel.SetMajorTimeUnit(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Days);
					AxisModel.SetMajorUnit(double.IsNaN(AxisModel.GetMajorUnit()) ? num : AxisModel.GetMajorUnit());
				}
				else
				{
					AxisModel.SetMajorTimeUnit(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Months);
					AxisModel.SetMajorUnit(double.IsNaN(AxisModel.GetMajorUnit()) ? (num / 28) : AxisModel.GetMajorUnit());
				}
			}
			else
			{
				AxisModel.SetMajorTimeUnit(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Years);
				AxisModel.SetMajorUnit(double.IsNaN(AxisModel.GetMajorUnit()) ? (num / 365) : AxisModel.GetMajorUnit());
			}
		}
		// The base unit comes from the smallest adjacent gap, starting at 365, and is recomputed
		// whenever either unit was unset, replacing any existing base unit.
		int num2 = 365;
		for (int num3 = 0; num3 < ticks.Length - 1; num3++)
		{
			System.DateTime dateTime3 = System.DateTime.FromOADate((double)ticks[num3].GetValue());
			System.DateTime dateTime4 = System.DateTime.FromOADate((double)ticks[num3 + 1].GetValue());
			System.TimeSpan timeSpan2 = dateTime4 - dateTime3;
			num2 = Math.Min(num2, Math.Abs(timeSpan2.Days));
		}
		if (num2 < 365)
		{
			if (num2 < 28)
			{
				AxisModel.SetBaseTimeUnit(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Days);
			}
			else
			{
				AxisModel.SetBaseTimeUnit(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Months);
			}
		}
		else
		{
			AxisModel.SetBaseTimeUnit(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit.Years);
		}
	}
}
