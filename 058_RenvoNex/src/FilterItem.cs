// Written from its callers (RecurrencePattern3: FilterItem.exc(text) for each RRULE/EXRULE line, ewn(start, from, to) for the
// dates a rule gives, exb() for the rule text it writes back; RecurrenceRuleCodec: GetDateTime() = the rule's UNTIL;
// FilterCollection.AddNew: new FilterItem()), declared in no copy: one recurrence rule of a recurrence set, the RRULE value
// (RecurrenceRule3) with the occurrence expansion of RFC 5545 3.3.10: FREQ periods from the start, stepped by INTERVAL, the
// BYMONTH / BYMONTHDAY / BYDAY (with ordinals) parts expanding or limiting each period as the RFC's table says, BYSETPOS picking
// from each period's set, COUNT counted from the start and UNTIL inclusive.
using System;
using System.Collections.Generic;

internal class FilterItem : RecurrenceRule3
{
	// Guard for rules whose parts never match (e.g. BYMONTHDAY=31;BYMONTH=2): stop after this many empty periods in a row.
	private const int MaxEmptyPeriods = 1000;

	public FilterItem()
	{
	}

	public FilterItem(string text) : base(text)
	{
	}

	// The setters and lists RecurrenceParser.2 fills from the XML recurrence pattern (its readable twin RecurrenceParser.3 names
	// them RecurrenceType, Interval, EndType, FirstDayOfWeek, MaxOccurrences, EndDate, Days, Month, DaysOfWeek, Occurrences).
	private RecurrenceEndType endType;

	internal void ewn(RecurrenceFrequency frequency)
	{
		Frequency = frequency.ToString().ToUpperInvariant();
	}

	internal void ewn(int interval)
	{
		Interval = interval;
	}

	internal int ewo()
	{
		return Interval;
	}

	/// <summary>The range end kind; the bound itself is COUNT (ewl(int)) or UNTIL (ews(DateTime)).</summary>
	internal void ewn(RecurrenceEndType value)
	{
		endType = value;
	}

	internal RecurrenceEndType ewp()
	{
		return endType;
	}

	/// <summary>WKST as the two-letter day code.</summary>
	internal void ewl(DayOfWeek weekStart)
	{
		WeekStart = ToDayCode(weekStart);
	}

	internal void ewl(int count)
	{
		Count = count;
	}

	internal void ews(DateTime until)
	{
		Until = new DateValue(until);
	}

	internal System.Collections.ArrayList ews()
	{
		return ByMonthDay;
	}

	internal System.Collections.ArrayList eww()
	{
		return ByMonth;
	}

	internal WeekDayList ewx()
	{
		return ByDay;
	}

	internal System.Collections.ArrayList ewy()
	{
		return BySetPosition;
	}

	internal static string ToDayCode(DayOfWeek day)
	{
		return day.ToString().Substring(0, 2).ToUpperInvariant();
	}

	/// <summary>
	/// Reads an RRULE/EXRULE content line as RecurrencePattern3 passes it ("RRULE:FREQ=WEEKLY;BYDAY=MO"), or the bare value.
	/// </summary>
	internal static FilterItem exc(string text)
	{
		text = text.Trim();
		int colon = text.IndexOf(':');
		int equals = text.IndexOf('=');
		if (colon >= 0 && (equals < 0 || colon < equals))
		{
			text = text.Substring(colon + 1);
		}
		return new FilterItem(text);
	}

	/// <summary>
	/// The rule text as written in the content line.
	/// </summary>
	internal string exb()
	{
		return ToString();
	}

	/// <summary>
	/// The UNTIL date of the rule, MinValue when the rule has none.
	/// </summary>
	internal DateTime GetDateTime()
	{
		return Until == null ? DateTime.MinValue : Until.GetDateTime();
	}

	/// <summary>
	/// The dates the rule gives for a series starting at <paramref name="start"/>, those between from and to (both included).
	/// </summary>
	internal DateTimeList ewn(DateTime start, DateTime from, DateTime to)
	{
		DateTimeList result = new DateTimeList();
		string frequency = Frequency == null ? "DAILY" : Frequency.ToUpperInvariant();
		int interval = Interval > 0 ? Interval : 1;
		DateTime until = Until == null ? DateTime.MaxValue : GetDateTime();
		if (Until != null && !(Until is DateTimeValue) && until < DateTime.MaxValue.Date)
		{
			// An UNTIL given as a DATE takes in the whole of that day.
			until = until.Date.AddDays(1).AddTicks(-1);
		}
		int produced = 0;
		int emptyPeriods = 0;
		for (int n = 0; ; n++)
		{
			DateTime periodStart;
			if (!TryGetPeriodStart(frequency, start, n * (long)interval, out periodStart) || periodStart > until || periodStart > to)
			{
				break;
			}
			List<DateTime> dates = GetPeriodDates(frequency, periodStart, start);
			dates.Sort();
			dates = ApplySetPositions(dates);
			emptyPeriods = dates.Count == 0 ? emptyPeriods + 1 : 0;
			if (emptyPeriods > MaxEmptyPeriods)
			{
				break;
			}
			foreach (DateTime date in dates)
			{
				// The start is the first instance; dates before it do not count.
				if (date < start)
				{
					continue;
				}
				if (date > until || (Count >= 0 && produced >= Count))
				{
					return result;
				}
				produced++;
				if (date >= from && date <= to)
				{
					result.Add(date);
				}
			}
			if (Count >= 0 && produced >= Count)
			{
				break;
			}
		}
		return result;
	}

	private bool TryGetPeriodStart(string frequency, DateTime start, long steps, out DateTime periodStart)
	{
		periodStart = DateTime.MinValue;
		try
		{
			switch (frequency)
			{
				case "SECONDLY":
					periodStart = start.AddSeconds(steps);
					break;
				case "MINUTELY":
					periodStart = start.AddMinutes(steps);
					break;
				case "HOURLY":
					periodStart = start.AddHours(steps);
					break;
				case "WEEKLY":
					DateTime weekStart = start.Date;
					while (weekStart.DayOfWeek != GetWeekStart())
					{
						weekStart = weekStart.AddDays(-1);
					}
					periodStart = weekStart.AddDays(7 * steps) + start.TimeOfDay;
					break;
				case "MONTHLY":
					periodStart = new DateTime(start.Year, start.Month, 1).AddMonths(checked((int)steps)) + start.TimeOfDay;
					break;
				case "YEARLY":
					periodStart = new DateTime(start.Year, 1, 1).AddYears(checked((int)steps)) + start.TimeOfDay;
					break;
				default:
					periodStart = start.Date.AddDays(steps) + start.TimeOfDay;
					break;
			}
			return true;
		}
		catch (ArgumentOutOfRangeException)
		{
			return false;
		}
		catch (OverflowException)
		{
			return false;
		}
	}

	private List<DateTime> GetPeriodDates(string frequency, DateTime periodStart, DateTime start)
	{
		List<DateTime> dates = new List<DateTime>();
		TimeSpan time = start.TimeOfDay;
		switch (frequency)
		{
			case "WEEKLY":
				for (int i = 0; i < 7; i++)
				{
					DateTime day = periodStart.Date.AddDays(i);
					bool dayMatches = ByDay.Count == 0 ? day.DayOfWeek == start.DayOfWeek : HasWeekday(day.DayOfWeek);
					if (dayMatches && MonthMatches(day))
					{
						dates.Add(day + time);
					}
				}
				break;
			case "MONTHLY":
				if (MonthMatches(periodStart))
				{
					AddMonthDates(dates, periodStart.Year, periodStart.Month, start, ByDay.Count > 0 || ByMonthDay.Count > 0);
				}
				break;
			case "YEARLY":
				List<int> months = new List<int>();
				foreach (object month in ByMonth)
				{
					months.Add(Convert.ToInt32(month));
				}
				if (months.Count == 0 && ByDay.Count > 0 && ByMonthDay.Count == 0)
				{
					// BYDAY alone in a yearly rule counts its ordinals within the year.
					AddYearWeekdays(dates, periodStart.Year, time);
					break;
				}
				if (months.Count == 0)
				{
					months.Add(start.Month);
				}
				months.Sort();
				foreach (int month in months)
				{
					if (month >= 1 && month <= 12)
					{
						AddMonthDates(dates, periodStart.Year, month, start, ByDay.Count > 0 || ByMonthDay.Count > 0);
					}
				}
				break;
			default:
				// DAILY and the sub-day frequencies: one instance per period, limited by the BY parts.
				if (MonthMatches(periodStart) && MonthDayMatches(periodStart) && (ByDay.Count == 0 || HasWeekday(periodStart.DayOfWeek)))
				{
					dates.Add(periodStart);
				}
				break;
		}
		return dates;
	}

	// The days of one month the rule gives: BYMONTHDAY and/or BYDAY (ordinals within the month), else the start's day of month.
	private void AddMonthDates(List<DateTime> dates, int year, int month, DateTime start, bool hasDayParts)
	{
		int daysInMonth = DateTime.DaysInMonth(year, month);
		if (!hasDayParts)
		{
			if (start.Day <= daysInMonth)
			{
				dates.Add(new DateTime(year, month, start.Day) + start.TimeOfDay);
			}
			return;
		}
		for (int day = 1; day <= daysInMonth; day++)
		{
			DateTime date = new DateTime(year, month, day);
			if (!MonthDayMatches(date))
			{
				continue;
			}
			if (ByDay.Count > 0 && !WeekdayMatches(date, (day - 1) / 7 + 1, (daysInMonth - day) / 7 + 1))
			{
				continue;
			}
			dates.Add(date + start.TimeOfDay);
		}
	}

	private void AddYearWeekdays(List<DateTime> dates, int year, TimeSpan time)
	{
		int daysInYear = DateTime.IsLeapYear(year) ? 366 : 365;
		for (int day = 1; day <= daysInYear; day++)
		{
			DateTime date = new DateTime(year, 1, 1).AddDays(day - 1);
			if (WeekdayMatches(date, (day - 1) / 7 + 1, (daysInYear - day) / 7 + 1))
			{
				dates.Add(date + time);
			}
		}
	}

	// BYDAY entry for this weekday whose ordinal (none, the n-th from the start or the n-th from the end of the month/year) fits.
	private bool WeekdayMatches(DateTime date, int fromStart, int fromEnd)
	{
		foreach (object item in ByDay)
		{
			RecurrenceDay day = (RecurrenceDay)item;
			if (ToDayOfWeek(day.GetDayCode()) != date.DayOfWeek)
			{
				continue;
			}
			int ordinal = day.GetOrdinal();
			if (ordinal == 0 || ordinal == fromStart || -ordinal == fromEnd)
			{
				return true;
			}
		}
		return false;
	}

	private bool HasWeekday(DayOfWeek dayOfWeek)
	{
		foreach (object item in ByDay)
		{
			if (ToDayOfWeek(((RecurrenceDay)item).GetDayCode()) == dayOfWeek)
			{
				return true;
			}
		}
		return false;
	}

	private bool MonthMatches(DateTime date)
	{
		if (ByMonth.Count == 0)
		{
			return true;
		}
		foreach (object month in ByMonth)
		{
			if (Convert.ToInt32(month) == date.Month)
			{
				return true;
			}
		}
		return false;
	}

	// BYMONTHDAY: 1..31 from the start of the month, -1..-31 from its end.
	private bool MonthDayMatches(DateTime date)
	{
		if (ByMonthDay.Count == 0)
		{
			return true;
		}
		int daysInMonth = DateTime.DaysInMonth(date.Year, date.Month);
		foreach (object value in ByMonthDay)
		{
			int monthDay = Convert.ToInt32(value);
			if (monthDay == date.Day || (monthDay < 0 && daysInMonth + monthDay + 1 == date.Day))
			{
				return true;
			}
		}
		return false;
	}

	// BYSETPOS: the n-th (or n-th from the end) of each period's sorted dates.
	private List<DateTime> ApplySetPositions(List<DateTime> dates)
	{
		if (BySetPosition.Count == 0 || dates.Count == 0)
		{
			return dates;
		}
		List<DateTime> selected = new List<DateTime>();
		foreach (object value in BySetPosition)
		{
			int position = Convert.ToInt32(value);
			int index = position > 0 ? position - 1 : dates.Count + position;
			if (position != 0 && index >= 0 && index < dates.Count && !selected.Contains(dates[index]))
			{
				selected.Add(dates[index]);
			}
		}
		selected.Sort();
		return selected;
	}

	private DayOfWeek GetWeekStart()
	{
		return WeekStart == null ? DayOfWeek.Monday : ToDayOfWeek(WeekStart);
	}

	private static DayOfWeek ToDayOfWeek(string code)
	{
		switch (code == null ? string.Empty : code.Trim().ToUpperInvariant())
		{
			case "SU": return DayOfWeek.Sunday;
			case "TU": return DayOfWeek.Tuesday;
			case "WE": return DayOfWeek.Wednesday;
			case "TH": return DayOfWeek.Thursday;
			case "FR": return DayOfWeek.Friday;
			case "SA": return DayOfWeek.Saturday;
			default: return DayOfWeek.Monday;
		}
	}
}
