/*
 * Builds the labels for a date axis by stepping from a start date to an end date one base time
 * unit at a time, marking a label as a major tick whenever that step lands exactly on the next
 * major date. Before stepping, DetectTimeUnits fills in a missing base or major time unit, and a
 * missing major step, from the gaps between the input values. A scaling minimum or maximum that is
 * not NaN replaces the first or last input value as the range end.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using System;

internal class DateAxisRenderer : CategoryAxisRenderer
{
	internal DateAxisRenderer(AxisLine axis)
		: base(axis)
	{
	}

	/// <summary>
	/// Only days keep a fractional amount; years and months are truncated toward zero, so 1.5
	/// months adds one month. Any unit other than Days or Years is treated as months.
	/// </summary>
	internal static DateTime AddTimeUnit(DateTime date, double amount, TimeUnit unit)
	{
		switch (unit)
		{
		case TimeUnit.Days:
			return date.AddDays(amount);
		case TimeUnit.Years:
			return date.AddYears((int)amount);
		default:
			return date.AddMonths((int)amount);
		}
	}

	protected override AxisLabel[] GenerateDatePoints(AxisLabel[] values)
	{
		DetectTimeUnits(values);
		double minimum = double.IsNaN(Axis.Scaling().Minimum()) ? values[0].Value() : Axis.Scaling().Minimum();
		DateTime start = DateTime.FromOADate(minimum);
		double maximum = double.IsNaN(Axis.Scaling().Maximum()) ? values[values.Length - 1].Value() : Axis.Scaling().Maximum();
		DateTime end = DateTime.FromOADate(maximum);
		// Counts the start plus one entry per step until the end is reached or passed. For a
		// 10-day range stepped in days this gives 11 labels; an end that is not on a step still
		// gets one label past it.
		int count = 1;
		DateTime date = start;
		while (date < end)
		{
			count++;
			date = AddTimeUnit(date, 1.0, Axis.BaseTimeUnit());
		}
		DateTime current = start;
		DateTime nextMajor = start;
		AxisLabel[] labels = new AxisLabel[count];
		for (int i = 0; i < count; i++)
		{
			// Equality is exact, so a major label appears only where major stepping and base
			// stepping reach the same date. For example, base Days with a 7-day major step marks
			// indices 0, 7 and 14.
			if (nextMajor == current)
			{
				labels[i] = new ChartPointValue(i, current.ToOADate(), Axis.MajorTickMark(), Axis.MinorTickMark());
				nextMajor = AddTimeUnit(nextMajor, Axis.MajorUnit(), Axis.MajorTimeUnit());
			}
			else
			{
				labels[i] = new ChartDataLabel(i, (float)current.ToOADate(), false);
			}
			current = AddTimeUnit(current, 1.0, Axis.BaseTimeUnit());
		}
		return FinishLabels(labels);
	}

	private void DetectTimeUnits(AxisLabel[] values)
	{
		// The method returns early only when both units are set; if only the major unit is
		// missing, the base unit is still recomputed below.
		if (Axis.BaseTimeUnit() != default(TimeUnit) && Axis.MajorTimeUnit() != default(TimeUnit))
		{
			return;
		}
		DateTime first = DateTime.FromOADate(values[0].Value());
		DateTime last = DateTime.FromOADate(values[values.Length - 1].Value());
		TimeSpan span = last - first;
		// Uses whole days. For example, 5 values spanning 120 days average 30 days, which selects
		// Months with a major step of 30 / 28 = 1.
		int totalDays = Math.Abs(span.Days);
		int averageDays = values.Length > 1 ? totalDays / (values.Length - 1) : 0;
		if (averageDays == 0)
		{
			averageDays = 1;
		}
		if (Axis.MajorTimeUnit() == default(TimeUnit))
		{
			if (averageDays < 365)
			{
				if (averageDays < 28)
				{
					Axis.SetMajorTimeUnit(TimeUnit.Days);
					Axis.SetMajorUnit(double.IsNaN(Axis.MajorUnit()) ? averageDays : Axis.MajorUnit());
				}
				else
				{
					Axis.SetMajorTimeUnit(TimeUnit.Months);
					Axis.SetMajorUnit(double.IsNaN(Axis.MajorUnit()) ? averageDays / 28 : Axis.MajorUnit());
				}
			}
			else
			{
				Axis.SetMajorTimeUnit(TimeUnit.Years);
				Axis.SetMajorUnit(double.IsNaN(Axis.MajorUnit()) ? averageDays / 365 : Axis.MajorUnit());
			}
		}
		// Starts at 365, so a single value or gaps of a year or more give Years.
		int minimumDays = 365;
		for (int i = 0; i < values.Length - 1; i++)
		{
			DateTime current = DateTime.FromOADate(values[i].Value());
			DateTime next = DateTime.FromOADate(values[i + 1].Value());
			TimeSpan gap = next - current;
			minimumDays = Math.Min(minimumDays, Math.Abs(gap.Days));
		}
		if (minimumDays < 365)
		{
			if (minimumDays < 28)
			{
				Axis.SetBaseTimeUnit(TimeUnit.Days);
				return;
			}
			Axis.SetBaseTimeUnit(TimeUnit.Months);
			return;
		}
		Axis.SetBaseTimeUnit(TimeUnit.Years);
	}
}
