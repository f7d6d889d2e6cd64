/*
 * Builds the category segments of a date axis from values that hold OLE Automation dates. If the
 * base or major time unit is unset, DetectTimeUnits first fills it in from the gaps between the
 * values. BuildDateCategories then steps from the minimum date to the maximum date one base unit
 * at a time. It makes a labelled segment wherever the step meets the major-unit sequence and a
 * plain scaled value everywhere else.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class DateAxisScale : AxisBase
{
	internal DateAxisScale(ChartAxis chartAxis) : base(chartAxis)
	{
	}

	/// <summary>
	/// Only days keep a fractional count; years and months cast it to int, so 1.9 months adds one
	/// month. Any other unit is handled as months.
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

	protected override AxisSegment[] BuildDateCategories(AxisSegment[] values)
	{
		DetectTimeUnits(values);

		// A NaN scaling minimum means none is set, so the first value's date is used instead;
		// values must hold at least one element.
		double minimum = double.IsNaN(axis.GetScaling().GetMinimum()) ? values[0].GetScaleFactor() : axis.GetScaling().GetMinimum();
		DateTime start = DateTime.FromOADate(minimum);

		double maximum = double.IsNaN(axis.GetScaling().GetMaximum()) ? values[values.Length - 1].GetScaleFactor() : axis.GetScaling().GetMaximum();
		DateTime end = DateTime.FromOADate(maximum);

		// The count starts at 1 so the end slot is included: from Jan 1 to Jan 3 in days the loop
		// runs twice, giving three slots (Jan 1, Jan 2 and Jan 3).
		int count = 1;
		for (DateTime date = start; date < end; date = AddTimeUnits(date, 1d, axis.GetBaseTimeUnit()))
		{
			count++;
		}

		DateTime current = start;
		DateTime nextLabel = start;
		AxisSegment[] segments = new AxisSegment[count];

		for (int i = 0; i < count; i++)
		{
			// A label is made only where the base-unit walk lands exactly on the next major date;
			// with base days and major 7 days, slots 0, 7 and 14 get labels.
			if (nextLabel == current)
			{
				segments[i] = new ChartDataLabel(i, current.ToOADate(), axis.GetNumberFormat(), axis.IsSourceLinked());
				nextLabel = AddTimeUnits(nextLabel, axis.GetMajorUnit(), axis.GetMajorTimeUnit());
			}
			else
			{
				segments[i] = new ScaledValueDescriptor(i, (float)current.ToOADate(), false);
			}

			current = AddTimeUnits(current, 1d, axis.GetBaseTimeUnit());
		}

		return ApplySegments(segments);
	}

	private void DetectTimeUnits(AxisSegment[] values)
	{
		// Detection runs only when at least one of the two units still holds its default value.
		if (axis.GetBaseTimeUnit() != default(TimeUnit) && axis.GetMajorTimeUnit() != default(TimeUnit))
		{
			return;
		}

		DateTime first = DateTime.FromOADate(values[0].GetScaleFactor());
		DateTime last = DateTime.FromOADate(values[values.Length - 1].GetScaleFactor());
		// The average gap sets the major unit. For example, 5 values spanning 120 days average 30
		// days, which selects Months with a major unit of 30 / 28 = 1 by integer division.
		int totalDays = Math.Abs((last - first).Days);
		// A single value has no gap, so it counts as zero days.
		int averageDays = values.Length > 1 ? totalDays / (values.Length - 1) : 0;

		if (averageDays == 0)
		{
			averageDays = 1;
		}

		if (axis.GetMajorTimeUnit() == default(TimeUnit))
		{
			if (averageDays >= 365)
			{
				axis.SetMajorTimeUnit(TimeUnit.Years);
				axis.SetMajorUnit(double.IsNaN(axis.GetMajorUnit()) ? averageDays / 365 : axis.GetMajorUnit());
			}
			else if (averageDays >= 28)
			{
				axis.SetMajorTimeUnit(TimeUnit.Months);
				axis.SetMajorUnit(double.IsNaN(axis.GetMajorUnit()) ? averageDays / 28 : axis.GetMajorUnit());
			}
			else
			{
				axis.SetMajorTimeUnit(TimeUnit.Days);
				axis.SetMajorUnit(double.IsNaN(axis.GetMajorUnit()) ? averageDays : axis.GetMajorUnit());
			}
		}

		// The smallest gap between neighbours sets the base unit; starting at 365 means a single
		// value leaves the loop unrun and selects Years.
		int minimalDays = 365;
		for (int i = 0; i < values.Length - 1; i++)
		{
			DateTime from = DateTime.FromOADate(values[i].GetScaleFactor());
			DateTime to = DateTime.FromOADate(values[i + 1].GetScaleFactor());
			minimalDays = Math.Min(minimalDays, Math.Abs((to - from).Days));
		}

		if (minimalDays >= 365)
		{
			axis.SetBaseTimeUnit(TimeUnit.Years);
		}
		else if (minimalDays >= 28)
		{
			axis.SetBaseTimeUnit(TimeUnit.Months);
		}
		else
		{
			axis.SetBaseTimeUnit(TimeUnit.Days);
		}
	}
}
