/*
 * Turns recurrence settings into an RRuleProperty for each frequency. Each static builder reads
 * interval, end date, count and the day and position selectors from its argument, feeds them into
 * a new RecurrenceRule2, and wraps the result. Unset values are marked by sentinels and skipped:
 * an end date of DateTime.MinValue, a count of -1, and -1 in the selectors. Single weekdays map to
 * fixed ByDayEntry instances. The Day, WeekDay and WeekendDay groups replace the day list with one
 * comma-joined entry. Every builder ends by writing the week start through ToByDayEntry.
 */
using System;
using RenvoNex.Implementation.Parsing.Calendar;
using RenvoNex.Outlook;

/// <summary>
/// Base for recurrence patterns that hold the four shared settings; subclasses supply BuildRule to
/// produce their rule entity.
/// </summary>
internal abstract class RecurrencePattern
{
	/// <summary>
	/// A value of -1, the default, means unset; the builders emit a count for any value above -1,
	/// so 0 is written too.
	/// </summary>
	protected internal int Count;

	protected internal int Interval;

	/// <summary>
	/// DateTime.MinValue, the default, means no end date.
	/// </summary>
	protected internal DateTime Until;

	protected internal OutlookCalendarDay FirstDayOfWeek;

	internal abstract AbstractEntity BuildRule();

	/// <summary>
	/// Sets the defaults: interval 0, no end date, no count, and weeks starting on Monday. Every
	/// other constructor chains here first, so any setting it does not take keeps these values.
	/// </summary>
	protected RecurrencePattern()
	{
		Interval = 0;
		Until = DateTime.MinValue;
		Count = -1;
		FirstDayOfWeek = OutlookCalendarDay.Monday;
	}

	protected RecurrencePattern(DateTime A_0)
		: this()
	{
		Until = A_0;
	}

	protected RecurrencePattern(int A_0)
		: this()
	{
		Interval = A_0;
	}

	/// <summary>
	/// Chains through the DateTime constructor, so the result has this end date and count with
	/// interval 0.
	/// </summary>
	protected RecurrencePattern(DateTime A_0, int A_1)
		: this(A_0)
	{
		Count = A_1;
	}

	/// <summary>
	/// Chains through the int constructor, giving this interval and count with no end date.
	/// </summary>
	protected RecurrencePattern(int A_0, int A_1)
		: this(A_0)
	{
		Count = A_1;
	}

	public int GetCount()
	{
		return Count;
	}

	public void SetCount(int A_0)
	{
		Count = A_0;
	}

	public int GetInterval()
	{
		return Interval;
	}

	public void SetInterval(int A_0)
	{
		Interval = A_0;
	}

	public DateTime GetUntil()
	{
		return Until;
	}

	public void SetUntil(DateTime A_0)
	{
		Until = A_0;
	}

	public OutlookCalendarDay GetFirstDayOfWeek()
	{
		return FirstDayOfWeek;
	}

	public void SetFirstDayOfWeek(OutlookCalendarDay A_0)
	{
		FirstDayOfWeek = A_0;
	}

	/// <summary>
	/// Builds a YEARLY rule. The omq value is added when it is not -1, and an omk above -1 turns on
	/// the day selector. That selector's position comes from omo, with Last mapped to -1 and an
	/// unset position giving 0. Example: omo = Last with oml = Friday yields one Friday entry at
	/// position -1.
	/// </summary>
	internal static RRuleProperty BuildYearlyRule(RecurrenceBuilder A_0)
	{
		RecurrenceRule2 rule = new RecurrenceRule2("YEARLY", A_0.GetInterval());
		// A set end date becomes a DateTimeValue with true as its second argument.
		if (A_0.GetUntil() > DateTime.MinValue)
		{
			EndCondition until = new DateTimeValue(A_0.GetUntil(), true);
			rule.__n5feceb66ffc86f38d952786c(until);
		}
		if (A_0.GetCount() > -1)
		{
			rule.__n5feceb66ffc86f38d952786c(A_0.GetCount());
		}
		if ((int)A_0.omq() > -1)
		{
			rule.__n4b227777d4dd1fc61c6f884f().atw((int)A_0.omq());
		}
		if (A_0.omk() > -1)
		{
			int position = 0;
			if ((int)A_0.omo() > -1)
			{
				position = A_0.omo() == DayPosition.Last ? -1 : (int)A_0.omo();
			}
			switch (A_0.oml())
			{
			case OutlookCalendarDay.Monday:
				rule.__n2c624232cdd221771294dfbb().jpr(new ByDayEntry(ByDayEntry.mzz, position));
				break;
			case OutlookCalendarDay.Tuesday:
				rule.__n2c624232cdd221771294dfbb().jpr(new ByDayEntry(ByDayEntry.naa, position));
				break;
			case OutlookCalendarDay.Wednesday:
				rule.__n2c624232cdd221771294dfbb().jpr(new ByDayEntry(ByDayEntry.nab, position));
				break;
			case OutlookCalendarDay.Thursday:
				rule.__n2c624232cdd221771294dfbb().jpr(new ByDayEntry(ByDayEntry.nac, position));
				break;
			case OutlookCalendarDay.Friday:
				rule.__n2c624232cdd221771294dfbb().jpr(new ByDayEntry(ByDayEntry.nad, position));
				break;
			case OutlookCalendarDay.Saturday:
				rule.__n2c624232cdd221771294dfbb().jpr(new ByDayEntry(ByDayEntry.nae, position));
				break;
			case OutlookCalendarDay.Sunday:
				rule.__n2c624232cdd221771294dfbb().jpr(new ByDayEntry(ByDayEntry.mzy, position));
				break;
			// The group cases clear the day list and add one combined entry at position 0. If a
			// position is set, it goes into the list from the parameterless
			// __n5feceb66ffc86f38d952786c accessor instead. Example: WeekDay with omo = Last gives
			// "MO,TU,WE,TH,FR" at 0, plus -1 in that list.
			case OutlookCalendarDay.Day:
				rule.__n2c624232cdd221771294dfbb().Clear();
				rule.__n2c624232cdd221771294dfbb().jpr(new ByDayEntry("SU,MO,TU,WE,TH,FR,SA", 0));
				if ((int)A_0.omo() > -1)
				{
					rule.__n5feceb66ffc86f38d952786c().atw(A_0.omo() == DayPosition.Last ? -1 : (int)A_0.omo());
				}
				break;
			case OutlookCalendarDay.WeekDay:
				rule.__n2c624232cdd221771294dfbb().Clear();
				rule.__n2c624232cdd221771294dfbb().jpr(new ByDayEntry("MO,TU,WE,TH,FR", 0));
				if ((int)A_0.omo() > -1)
				{
					rule.__n5feceb66ffc86f38d952786c().atw(A_0.omo() == DayPosition.Last ? -1 : (int)A_0.omo());
				}
				break;
			case OutlookCalendarDay.WeekendDay:
				rule.__n2c624232cdd221771294dfbb().Clear();
				rule.__n2c624232cdd221771294dfbb().jpr(new ByDayEntry("SU,SA", 0));
				if ((int)A_0.omo() > -1)
				{
					rule.__n5feceb66ffc86f38d952786c().atw(A_0.omo() == DayPosition.Last ? -1 : (int)A_0.omo());
				}
				break;
			}
		}
		// Only day numbers 1 to 31 are added; 0, negatives and anything above 31 are dropped.
		if (A_0.omn() > 0 && A_0.omn() <= 31)
		{
			rule.__n3fdba35f04dc8c462986c992().atw(A_0.omn());
		}
		// Writes the week start as the nah() form of the ByDayEntry matching the argument's first
		// day of week.
		rule.__n6b86b273ff34fce19d6b804e(ToByDayEntry(A_0.GetFirstDayOfWeek()).nah());
		return new RRuleProperty(rule);
	}

	internal static RRuleProperty BuildMonthlyRule(DayRecurrenceRule A_0)
	{
		RecurrenceRule2 rule = new RecurrenceRule2("MONTHLY", A_0.GetInterval());
		if (A_0.GetUntil() > DateTime.MinValue)
		{
			EndCondition until = new DateTimeValue(A_0.GetUntil(), true);
			rule.__n5feceb66ffc86f38d952786c(until);
		}
		if (A_0.GetCount() > -1)
		{
			rule.__n5feceb66ffc86f38d952786c(A_0.GetCount());
		}
		// Overwrites the argument's week start with Monday before it is read below. The emitted
		// week start is therefore always Monday, and the caller's object keeps that change.
		A_0.SetFirstDayOfWeek(OutlookCalendarDay.Monday);
		// The day-of-month from qmv is limited to 1 to 31, as in the yearly builder.
		if (A_0.qmv() > 0 && A_0.qmv() <= 31)
		{
			rule.__n3fdba35f04dc8c462986c992().atw(A_0.qmv());
		}
		// Uses the same day and position mapping as the yearly builder, driven by qms, qmx and
		// qmt.
		if (A_0.qms() > -1)
		{
			int position = 0;
			if ((int)A_0.qmx() > -1)
			{
				position = A_0.qmx() == DayPosition.Last ? -1 : (int)A_0.qmx();
			}
			switch (A_0.qmt())
			{
			case OutlookCalendarDay.Monday:
				rule.__n2c624232cdd221771294dfbb().jpr(new ByDayEntry(ByDayEntry.mzz, position));
				break;
			case OutlookCalendarDay.Tuesday:
				rule.__n2c624232cdd221771294dfbb().jpr(new ByDayEntry(ByDayEntry.naa, position));
				break;
			case OutlookCalendarDay.Wednesday:
				rule.__n2c624232cdd221771294dfbb().jpr(new ByDayEntry(ByDayEntry.nab, position));
				break;
			case OutlookCalendarDay.Thursday:
				rule.__n2c624232cdd221771294dfbb().jpr(new ByDayEntry(ByDayEntry.nac, position));
				break;
			case OutlookCalendarDay.Friday:
				rule.__n2c624232cdd221771294dfbb().jpr(new ByDayEntry(ByDayEntry.nad, position));
				break;
			case OutlookCalendarDay.Saturday:
				rule.__n2c624232cdd221771294dfbb().jpr(new ByDayEntry(ByDayEntry.nae, position));
				break;
			case OutlookCalendarDay.Sunday:
				rule.__n2c624232cdd221771294dfbb().jpr(new ByDayEntry(ByDayEntry.mzy, position));
				break;
			case OutlookCalendarDay.Day:
				rule.__n2c624232cdd221771294dfbb().Clear();
				rule.__n2c624232cdd221771294dfbb().jpr(new ByDayEntry("SU,MO,TU,WE,TH,FR,SA", 0));
				if ((int)A_0.qmx() > -1)
				{
					rule.__n5feceb66ffc86f38d952786c().atw(A_0.qmx() == DayPosition.Last ? -1 : (int)A_0.qmx());
				}
				break;
			case OutlookCalendarDay.WeekDay:
				rule.__n2c624232cdd221771294dfbb().Clear();
				rule.__n2c624232cdd221771294dfbb().jpr(new ByDayEntry("MO,TU,WE,TH,FR", 0));
				if ((int)A_0.qmx() > -1)
				{
					rule.__n5feceb66ffc86f38d952786c().atw(A_0.qmx() == DayPosition.Last ? -1 : (int)A_0.qmx());
				}
				break;
			case OutlookCalendarDay.WeekendDay:
				rule.__n2c624232cdd221771294dfbb().Clear();
				rule.__n2c624232cdd221771294dfbb().jpr(new ByDayEntry("SU,SA", 0));
				if ((int)A_0.qmx() > -1)
				{
					rule.__n5feceb66ffc86f38d952786c().atw(A_0.qmx() == DayPosition.Last ? -1 : (int)A_0.qmx());
				}
				break;
			}
		}
		rule.__n6b86b273ff34fce19d6b804e(ToByDayEntry(A_0.GetFirstDayOfWeek()).nah());
		return new RRuleProperty(rule);
	}

	internal static RRuleProperty BuildWeeklyRule(WeeklyRecurrence A_0)
	{
		RecurrenceRule2 rule = new RecurrenceRule2("WEEKLY", A_0.GetInterval());
		if (A_0.GetUntil() > DateTime.MinValue)
		{
			EndCondition until = new DateTimeValue(A_0.GetUntil(), true);
			rule.__n5feceb66ffc86f38d952786c(until);
		}
		if (A_0.GetCount() > -1)
		{
			rule.__n5feceb66ffc86f38d952786c(A_0.GetCount());
		}
		// A null or empty day array leaves the day list empty.
		if (A_0.oms() != null && A_0.oms().Length > 0)
		{
			for (int i = 0; i < A_0.oms().Length; i++)
			{
				// Single days are appended without a position; weekly rules carry no position at
				// all.
				switch (A_0.oms()[i])
				{
				case OutlookCalendarDay.Monday:
					rule.__n2c624232cdd221771294dfbb().jpr(ByDayEntry.mzz);
					break;
				case OutlookCalendarDay.Tuesday:
					rule.__n2c624232cdd221771294dfbb().jpr(ByDayEntry.naa);
					break;
				case OutlookCalendarDay.Wednesday:
					rule.__n2c624232cdd221771294dfbb().jpr(ByDayEntry.nab);
					break;
				case OutlookCalendarDay.Thursday:
					rule.__n2c624232cdd221771294dfbb().jpr(ByDayEntry.nac);
					break;
				case OutlookCalendarDay.Friday:
					rule.__n2c624232cdd221771294dfbb().jpr(ByDayEntry.nad);
					break;
				case OutlookCalendarDay.Saturday:
					rule.__n2c624232cdd221771294dfbb().jpr(ByDayEntry.nae);
					break;
				case OutlookCalendarDay.Sunday:
					rule.__n2c624232cdd221771294dfbb().jpr(ByDayEntry.mzy);
					break;
				// A group entry clears days added earlier in the array, but later days are still
				// appended. For Monday, WeekDay, Friday the list ends as the weekday group
				// followed by FR.
				case OutlookCalendarDay.Day:
					rule.__n2c624232cdd221771294dfbb().Clear();
					rule.__n2c624232cdd221771294dfbb().jpr(new ByDayEntry("SU,MO,TU,WE,TH,FR,SA", 0));
					break;
				case OutlookCalendarDay.WeekDay:
					rule.__n2c624232cdd221771294dfbb().Clear();
					rule.__n2c624232cdd221771294dfbb().jpr(new ByDayEntry("MO,TU,WE,TH,FR", 0));
					break;
				case OutlookCalendarDay.WeekendDay:
					rule.__n2c624232cdd221771294dfbb().Clear();
					rule.__n2c624232cdd221771294dfbb().jpr(new ByDayEntry("SU,SA", 0));
					break;
				}
			}
		}
		rule.__n6b86b273ff34fce19d6b804e(ToByDayEntry(A_0.GetFirstDayOfWeek()).nah());
		return new RRuleProperty(rule);
	}

	internal static RRuleProperty BuildDailyRule(CalendarPattern A_0)
	{
		RecurrenceRule2 rule = new RecurrenceRule2("DAILY", A_0.GetInterval());
		// Passes the frequency string to the rule again after construction.
		rule.__n5feceb66ffc86f38d952786c("DAILY");
		// No DateTime lies below MinValue, so this != test has the same effect as the > test in
		// the other builders.
		if (A_0.GetUntil() != DateTime.MinValue)
		{
			EndCondition until = new DateTimeValue(A_0.GetUntil(), true);
			rule.__n5feceb66ffc86f38d952786c(until);
		}
		if (A_0.GetCount() > -1)
		{
			rule.__n5feceb66ffc86f38d952786c(A_0.GetCount());
		}
		rule.__n6b86b273ff34fce19d6b804e(ToByDayEntry(A_0.GetFirstDayOfWeek()).nah());
		return new RRuleProperty(rule);
	}

	/// <summary>
	/// Maps a day or day group to its ByDayEntry. Single days share static instances, each group
	/// gets a new entry on every call, and any other value returns null.
	/// </summary>
	private static ByDayEntry ToByDayEntry(OutlookCalendarDay A_0)
	{
		switch (A_0)
		{
		case OutlookCalendarDay.Monday:
			return ByDayEntry.mzz;
		case OutlookCalendarDay.Tuesday:
			return ByDayEntry.naa;
		case OutlookCalendarDay.Wednesday:
			return ByDayEntry.nab;
		case OutlookCalendarDay.Thursday:
			return ByDayEntry.nac;
		case OutlookCalendarDay.Friday:
			return ByDayEntry.nad;
		case OutlookCalendarDay.Saturday:
			return ByDayEntry.nae;
		case OutlookCalendarDay.Sunday:
			return ByDayEntry.mzy;
		case OutlookCalendarDay.Day:
			return new ByDayEntry("SU,MO,TU,WE,TH,FR,SA", 0);
		case OutlookCalendarDay.WeekDay:
			return new ByDayEntry("MO,TU,WE,TH,FR", 0);
		case OutlookCalendarDay.WeekendDay:
			return new ByDayEntry("SU,SA", 0);
		default:
			return null;
		}
	}
}
