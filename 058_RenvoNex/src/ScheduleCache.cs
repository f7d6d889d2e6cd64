using System;
using System.Collections.Generic;

internal class ScheduleCache
{
	private readonly Dictionary<int, DateTime> cache;

	private DayRule rule;

	private int month;

	private TimeSpan offset;

	private RoutingMode periodKind;

	internal ScheduleCache()
	{
		this.cache = new Dictionary<int, DateTime>();
	}

	public DayRule GetRule()
	{
		return this.rule;
	}

	internal void SetRule(DayRule value)
	{
		this.rule = value;
	}

	public int GetMonth()
	{
		return this.month;
	}

	internal void SetMonth(int value)
	{
		this.month = value;
	}

	public TimeSpan GetOffset()
	{
		return this.offset;
	}

	internal void SetOffset(TimeSpan value)
	{
		this.offset = value;
	}

	public RoutingMode GetPeriodKind()
	{
		return this.periodKind;
	}

	internal void SetPeriodKind(RoutingMode value)
	{
		this.periodKind = value;
	}

	public DateTime GetBoundaryDate(int year)
	{
		if (this.cache.ContainsKey(year))
		{
			return this.cache[year];
		}
		DateTime result = DateTime.MinValue;
		if (this.GetRule().GetKind() == SourceKind.Fixed)
		{
			// Fixed rule: the change falls on the rule's day in the configured month, e.g. day 15
			// of month 3 gives 15 March of the requested year.
			result = new DateTime(year, this.GetMonth(), this.GetRule().GetDay(), 0, 0, 0, DateTimeKind.Unspecified);
		}
		else if (this.GetRule().GetKind() == SourceKind.OnOrBefore)
		{
			// Start from the month's last day: first of the month plus one month minus one day,
			// e.g. 31 for March, 28 or 29 for February.
			DateTime lastDay = new DateTime(year, this.GetMonth(), 1, 0, 0, 0, DateTimeKind.Unspecified).AddMonths(1).AddDays(-1.0);
			// Day -1 means the last given weekday of the month, with no day limit.
			if (this.GetRule().GetDay() == -1)
			{
				while (lastDay.DayOfWeek != this.GetRule().GetDayOfWeek())
				{
					lastDay = lastDay.AddDays(-1.0);
				}
			}
			else
			{
				// Walk back until the date is on or before the rule's day and falls on the rule's
				// weekday, e.g. the last Sunday on or before the 25th.
				while (lastDay.Day > this.GetRule().GetDay() || lastDay.DayOfWeek != this.GetRule().GetDayOfWeek())
				{
					lastDay = lastDay.AddDays(-1.0);
				}
			}
			result = lastDay;
		}
		else
		{
			DateTime firstDay;
			// A positive day is a lower bound; zero or negative counts back from the first of the
			// next month, so -7 starts seven days before it.
			if (this.GetRule().GetDay() > 0)
			{
				firstDay = new DateTime(year, this.GetMonth(), this.GetRule().GetDay(), 0, 0, 0, DateTimeKind.Unspecified);
			}
			else
			{
				firstDay = new DateTime(year, this.GetMonth(), 1, 0, 0, 0, DateTimeKind.Unspecified).AddMonths(1).AddDays((double)this.GetRule().GetDay());
			}
			// Walk forward to the first matching weekday on or after the start day.
			while (firstDay.DayOfWeek != this.GetRule().GetDayOfWeek())
			{
				firstDay = firstDay.AddDays(1.0);
			}
			result = firstDay;
		}
		// MinValue is left unshifted so adding the offset cannot overflow.
		if (result != DateTime.MinValue)
		{
			result = result.Add(this.GetOffset());
		}
		// Each year's date is computed once; later calls return the cached value and do not see
		// later rule changes.
		this.cache[year] = result;
		return result;
	}

	public override string ToString()
	{
		return string.Format("{0, -10} {1, -10} {2}{3}", new object[]
		{
			DateCalculator.MonthNames[this.GetMonth() - 1],
			this.GetRule(),
			this.GetOffset(),
			this.PeriodSuffix(this.GetPeriodKind())
		});
	}

	/// <summary>
	/// Wall time prints no suffix; any other value throws.
	/// </summary>
	public string PeriodSuffix(RoutingMode value)
	{
		switch (value)
		{
		case RoutingMode.Wall:
			return "";
		case RoutingMode.Standard:
			return "s";
		case RoutingMode.Universal:
			return "u";
		default:
			throw new ArgumentOutOfRangeException("value");
		}
	}
}
