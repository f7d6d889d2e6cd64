using System;
using RenvoNex.Outlook;

// RecurrenceRuleBase is RecurrenceBase (RecurrenceBase.cs) in another rendering, member for member (To*Rule = Convert*,
// CreateRule = BuildRule, ToRecurrenceDay = ToByDayValue); RecurrenceBase is compiled, this copy is kept out (RenamedTypes.Mime.cs).
#if RENVONEX_RECURRENCE_COPY
/// <summary>
/// Base for recurrence patterns. Interval, end date, count and week start default to 0, MinValue,
/// -1 and Monday; the static builders read MinValue and -1 as "not set".
/// </summary>
internal abstract class RecurrenceRuleBase
{
	protected internal OutlookCalendarDay WeekStart;

	protected internal int Count;

	protected internal int Interval;

	protected internal DateTime Until;

	internal abstract DataObject CreateRule();

	protected RecurrenceRuleBase()
	{
		Interval = 0;
		Until = DateTime.MinValue;
		Count = -1;
		WeekStart = OutlookCalendarDay.Monday;
	}

	protected RecurrenceRuleBase(DateTime until) : this()
	{
		Until = until;
	}

	protected RecurrenceRuleBase(int interval) : this()
	{
		Interval = interval;
	}

	protected RecurrenceRuleBase(DateTime until, int count) : this(until)
	{
		Count = count;
	}

	protected RecurrenceRuleBase(int interval, int count) : this(interval)
	{
		Count = count;
	}

	public int GetCount()
	{
		return Count;
	}

	public void SetCount(int value)
	{
		Count = value;
	}

	public int GetInterval()
	{
		return Interval;
	}

	public void SetInterval(int value)
	{
		Interval = value;
	}

	public DateTime GetUntil()
	{
		return Until;
	}

	public void SetUntil(DateTime value)
	{
		Until = value;
	}

	public OutlookCalendarDay GetWeekStart()
	{
		return WeekStart;
	}

	public void SetWeekStart(OutlookCalendarDay value)
	{
		WeekStart = value;
	}

	/// <summary>
	/// Builds a yearly rule with interval, optional end or count, month, one weekday with an
	/// ordinal or a day group with a set position, month day and week start.
	/// </summary>
	internal static RecurrenceRule ToYearlyRule(YearlyRecurrence recurrence)
	{
		RecurrenceRule result;
		RecurrenceRule2 rule = new RecurrenceRule2("YEARLY", recurrence.GetInterval());
		// MinValue marks an unset end date, so no end is written. The value is wrapped with a true
		// flag in DateTimeValue.
		if (recurrence.GetUntil() > DateTime.MinValue)
		{
			rule.Until = new DateTimeValue(recurrence.GetUntil(), true);
		}
		// -1 marks an unset count. Zero and above are written, including a count of 0.
		if (recurrence.GetCount() > -1)
		{
			rule.Count = recurrence.GetCount();
		}
		// A negative month, shown after the enum is cast to int, means no month was chosen.
		if ((int)recurrence.Month() > -1)
		{
			rule.ByMonth.Add((int)recurrence.Month());
		}
		if (recurrence.DayOfWeekIndex() > -1)
		{
			int num = 0;
			if ((int)recurrence.WeekOfMonth() > -1)
			{
				// The ordinal is carried on the day itself: MeetingResponse.Last becomes -1 and
				// any other value is used as its number, so the third Tuesday becomes Tuesday with
				// offset 3. It stays 0, meaning every such day, when no week of month is set.
				num = (recurrence.WeekOfMonth() == MeetingResponse.Last) ? -1 : (int)recurrence.WeekOfMonth();
			}
			switch (recurrence.DayOfWeek())
			{
			case OutlookCalendarDay.Monday:
				rule.ByDay.Add(new RecurrenceDay(RecurrenceDay.Monday, num));
				break;
			case OutlookCalendarDay.Tuesday:
				rule.ByDay.Add(new RecurrenceDay(RecurrenceDay.Tuesday, num));
				break;
			case OutlookCalendarDay.Wednesday:
				rule.ByDay.Add(new RecurrenceDay(RecurrenceDay.Wednesday, num));
				break;
			case OutlookCalendarDay.Thursday:
				rule.ByDay.Add(new RecurrenceDay(RecurrenceDay.Thursday, num));
				break;
			case OutlookCalendarDay.Friday:
				rule.ByDay.Add(new RecurrenceDay(RecurrenceDay.Friday, num));
				break;
			case OutlookCalendarDay.Saturday:
				rule.ByDay.Add(new RecurrenceDay(RecurrenceDay.Saturday, num));
				break;
			case OutlookCalendarDay.Sunday:
				rule.ByDay.Add(new RecurrenceDay(RecurrenceDay.Sunday, num));
				break;
			case OutlookCalendarDay.Day:
				// Day, WeekDay and WeekendDay replace any day already added with a single
				// comma-joined day list at offset 0; the week ordinal then goes into the set
				// positions instead, so "last weekday" yields the weekday list with set position
				// -1.
				rule.ByDay.Clear();
				rule.ByDay.Add(new RecurrenceDay("SU,MO,TU,WE,TH,FR,SA", 0));
				if ((int)recurrence.WeekOfMonth() > -1)
				{
					rule.BySetPosition.Add((recurrence.WeekOfMonth() == MeetingResponse.Last) ? -1 : (int)recurrence.WeekOfMonth());
				}
				break;
			case OutlookCalendarDay.WeekDay:
				rule.ByDay.Clear();
				rule.ByDay.Add(new RecurrenceDay("MO,TU,WE,TH,FR", 0));
				if ((int)recurrence.WeekOfMonth() > -1)
				{
					rule.BySetPosition.Add((recurrence.WeekOfMonth() == MeetingResponse.Last) ? -1 : (int)recurrence.WeekOfMonth());
				}
				break;
			case OutlookCalendarDay.WeekendDay:
				rule.ByDay.Clear();
				rule.ByDay.Add(new RecurrenceDay("SU,SA", 0));
				if ((int)recurrence.WeekOfMonth() > -1)
				{
					rule.BySetPosition.Add((recurrence.WeekOfMonth() == MeetingResponse.Last) ? -1 : (int)recurrence.WeekOfMonth());
				}
				break;
			}
		}
		// Only days 1 to 31 are added as month days; 0 or negative means none was chosen.
		if (recurrence.DayOfMonth() > 0 && recurrence.DayOfMonth() <= 31)
		{
			rule.ByMonthDay.Add(recurrence.DayOfMonth());
		}
		rule.WeekStart = RecurrenceRuleBase.ToRecurrenceDay(recurrence.GetWeekStart()).GetDayCode();
		result = new RecurrenceRule(rule);
		return result;
	}

	/// <summary>
	/// Builds a monthly rule. Its day and ordinal handling matches the yearly builder, but the
	/// month day comes from StartOffset.
	/// </summary>
	internal static RecurrenceRule ToMonthlyRule(RecurrenceDayRule recurrence)
	{
		RecurrenceRule result;
		RecurrenceRule2 rule = new RecurrenceRule2("MONTHLY", recurrence.GetInterval());
		if (recurrence.GetUntil() > DateTime.MinValue)
		{
			rule.Until = new DateTimeValue(recurrence.GetUntil(), true);
		}
		if (recurrence.GetCount() > -1)
		{
			rule.Count = recurrence.GetCount();
		}
		// Only offsets from 1 to 31 become a month day; zero, negative or larger values add
		// nothing.
		if (recurrence.StartOffset > 0 && recurrence.StartOffset <= 31)
		{
			rule.ByMonthDay.Add(recurrence.StartOffset);
		}
		if (recurrence.DayOfWeekIndex > -1)
		{
			int num = 0;
			if ((int)recurrence.WeekOfMonth > -1)
			{
				num = (recurrence.WeekOfMonth == MeetingResponse.Last) ? -1 : (int)recurrence.WeekOfMonth;
			}
			switch (recurrence.DayOfWeek)
			{
			case OutlookCalendarDay.Monday:
				rule.ByDay.Add(new RecurrenceDay(RecurrenceDay.Monday, num));
				break;
			case OutlookCalendarDay.Tuesday:
				rule.ByDay.Add(new RecurrenceDay(RecurrenceDay.Tuesday, num));
				break;
			case OutlookCalendarDay.Wednesday:
				rule.ByDay.Add(new RecurrenceDay(RecurrenceDay.Wednesday, num));
				break;
			case OutlookCalendarDay.Thursday:
				rule.ByDay.Add(new RecurrenceDay(RecurrenceDay.Thursday, num));
				break;
			case OutlookCalendarDay.Friday:
				rule.ByDay.Add(new RecurrenceDay(RecurrenceDay.Friday, num));
				break;
			case OutlookCalendarDay.Saturday:
				rule.ByDay.Add(new RecurrenceDay(RecurrenceDay.Saturday, num));
				break;
			case OutlookCalendarDay.Sunday:
				rule.ByDay.Add(new RecurrenceDay(RecurrenceDay.Sunday, num));
				break;
			case OutlookCalendarDay.Day:
				// Clearing first means the list holds only this group.
				rule.ByDay.Clear();
				rule.ByDay.Add(new RecurrenceDay("SU,MO,TU,WE,TH,FR,SA", 0));
				if ((int)recurrence.WeekOfMonth > -1)
				{
					rule.BySetPosition.Add((recurrence.WeekOfMonth == MeetingResponse.Last) ? -1 : (int)recurrence.WeekOfMonth);
				}
				break;
			case OutlookCalendarDay.WeekDay:
				rule.ByDay.Clear();
				rule.ByDay.Add(new RecurrenceDay("MO,TU,WE,TH,FR", 0));
				if ((int)recurrence.WeekOfMonth > -1)
				{
					rule.BySetPosition.Add((recurrence.WeekOfMonth == MeetingResponse.Last) ? -1 : (int)recurrence.WeekOfMonth);
				}
				break;
			case OutlookCalendarDay.WeekendDay:
				rule.ByDay.Clear();
				rule.ByDay.Add(new RecurrenceDay("SU,SA", 0));
				if ((int)recurrence.WeekOfMonth > -1)
				{
					rule.BySetPosition.Add((recurrence.WeekOfMonth == MeetingResponse.Last) ? -1 : (int)recurrence.WeekOfMonth);
				}
				break;
			}
		}
		rule.WeekStart = RecurrenceRuleBase.ToRecurrenceDay(recurrence.GetWeekStart()).GetDayCode();
		result = new RecurrenceRule(rule);
		return result;
	}

	/// <summary>
	/// Builds a weekly rule from the chosen days, processed in array order.
	/// </summary>
	internal static RecurrenceRule ToWeeklyRule(WeeklyRecurrence recurrence)
	{
		RecurrenceRule2 rule = new RecurrenceRule2("WEEKLY", recurrence.GetInterval());
		if (recurrence.GetUntil() > DateTime.MinValue)
		{
			rule.Until = new DateTimeValue(recurrence.GetUntil(), true);
		}
		if (recurrence.GetCount() > -1)
		{
			rule.Count = recurrence.GetCount();
		}
		// A null or empty day array leaves the day list empty, and the rule then repeats with no
		// day filter.
		if (recurrence.GetCalendarDays() != null)
		{
			if (recurrence.GetCalendarDays().Length > 0)
			{
				int i = 0;
				while (i < recurrence.GetCalendarDays().Length)
				{
					switch (recurrence.GetCalendarDays()[i])
					{
					case OutlookCalendarDay.Monday:
						rule.ByDay.Add(RecurrenceDay.Monday);
						break;
					case OutlookCalendarDay.Tuesday:
						rule.ByDay.Add(RecurrenceDay.Tuesday);
						break;
					case OutlookCalendarDay.Wednesday:
						rule.ByDay.Add(RecurrenceDay.Wednesday);
						break;
					case OutlookCalendarDay.Thursday:
						rule.ByDay.Add(RecurrenceDay.Thursday);
						break;
					case OutlookCalendarDay.Friday:
						rule.ByDay.Add(RecurrenceDay.Friday);
						break;
					case OutlookCalendarDay.Saturday:
						rule.ByDay.Add(RecurrenceDay.Saturday);
						break;
					case OutlookCalendarDay.Sunday:
						rule.ByDay.Add(RecurrenceDay.Sunday);
						break;
					case OutlookCalendarDay.Day:
						// A group replaces whatever days came earlier in the array, but days
						// listed after it are still appended. For example, Monday, WeekDay, Friday
						// gives the weekday list followed by Friday.
						rule.ByDay.Clear();
						rule.ByDay.Add(new RecurrenceDay("SU,MO,TU,WE,TH,FR,SA", 0));
						break;
					case OutlookCalendarDay.WeekDay:
						rule.ByDay.Clear();
						rule.ByDay.Add(new RecurrenceDay("MO,TU,WE,TH,FR", 0));
						break;
					case OutlookCalendarDay.WeekendDay:
						rule.ByDay.Clear();
						rule.ByDay.Add(new RecurrenceDay("SU,SA", 0));
						break;
					}
					i++;
				}
			}
		}
		rule.WeekStart = RecurrenceRuleBase.ToRecurrenceDay(recurrence.GetWeekStart()).GetDayCode();
		return new RecurrenceRule(rule);
	}

	/// <summary>
	/// Builds a daily rule from interval, end date, count and week start only.
	/// </summary>
	internal static RecurrenceRule ToDailyRule(WeekStartCalendar recurrence)
	{
		RecurrenceRule2 rule = new RecurrenceRule2("DAILY", recurrence.GetInterval());
		// The frequency is already passed to the constructor, and this sets the same value again.
		rule.Frequency = "DAILY";
		// Unlike the other builders, this tests for inequality with MinValue rather than "greater
		// than". Since no DateTime is below MinValue, both tests pass for the same dates.
		if (recurrence.GetUntil() != DateTime.MinValue)
		{
			rule.Until = new DateTimeValue(recurrence.GetUntil(), true);
		}
		if (recurrence.GetCount() > -1)
		{
			rule.Count = recurrence.GetCount();
		}
		rule.WeekStart = RecurrenceRuleBase.ToRecurrenceDay(recurrence.GetWeekStart()).GetDayCode();
		return new RecurrenceRule(rule);
	}

	/// <summary>
	/// Maps a calendar day to its recurrence day; the three group values map to comma-joined lists.
	/// Any value outside the switch returns null, and a caller that reads the day code from that
	/// result would then fail.
	/// </summary>
	private static RecurrenceDay ToRecurrenceDay(OutlookCalendarDay value)
	{
		OutlookCalendarDay day = value;
		switch (day)
		{
		case OutlookCalendarDay.Monday:
			return RecurrenceDay.Monday;
		case OutlookCalendarDay.Tuesday:
			return RecurrenceDay.Tuesday;
		case OutlookCalendarDay.Wednesday:
			return RecurrenceDay.Wednesday;
		case OutlookCalendarDay.Thursday:
			return RecurrenceDay.Thursday;
		case OutlookCalendarDay.Friday:
			return RecurrenceDay.Friday;
		case OutlookCalendarDay.Saturday:
			return RecurrenceDay.Saturday;
		case OutlookCalendarDay.Sunday:
			return RecurrenceDay.Sunday;
		case OutlookCalendarDay.Day:
			return new RecurrenceDay("SU,MO,TU,WE,TH,FR,SA", 0);
		case OutlookCalendarDay.WeekDay:
			return new RecurrenceDay("MO,TU,WE,TH,FR", 0);
		case OutlookCalendarDay.WeekendDay:
			return new RecurrenceDay("SU,SA", 0);
		}
		return null;
	}
}
#endif
/// <summary>
/// Holds the RELATED-TO value as the raw string it was given, with no parsing.
/// </summary>
internal class RelatedToProperty : CalendarProperty, IPostalCode
{
	private string relatedTo;

	public RelatedToProperty() : base("RELATED-TO")
	{
	}

	public RelatedToProperty(string value) : base("RELATED-TO")
	{
		SetValue(value);
	}

	public RelatedToProperty(NamedNodeList parameters, string value) : base("RELATED-TO", parameters)
	{
		SetValue(value);
	}

	protected internal override void SetValue(string value)
	{
		relatedTo = value;
	}

	protected internal override string GetValue()
	{
		return relatedTo;
	}
}
/// <summary>
/// Holds the REGION value as the raw string it was given.
/// </summary>
internal class RegionProperty : CalendarProperty, IPostalCode
{
	private string region;

	public RegionProperty() : base("REGION")
	{
	}

	public RegionProperty(string value) : base("REGION")
	{
		SetValue(value);
	}

	public RegionProperty(NamedNodeList parameters, string value) : base("REGION", parameters)
	{
		SetValue(value);
	}

	protected internal override void SetValue(string value)
	{
		region = value;
	}

	protected internal override string GetValue()
	{
		return region;
	}
}
/// <summary>
/// Holds several location types as one string list, which is rendered through the list's ToString.
/// </summary>
internal class LocationTypeProperty : CalendarProperty
{
	private StringList locationTypes;

	public virtual StringList GetLocationType()
	{
		return locationTypes;
	}

	/// <summary>
	/// Only this constructor creates an empty list; the others take the given list or parse the
	/// string.
	/// </summary>
	public LocationTypeProperty() : base("LOCATION-TYPE")
	{
		locationTypes = new StringList();
	}

	/// <summary>
	/// The string is handed to StringList, so how it is split into entries depends on that
	/// constructor.
	/// </summary>
	public LocationTypeProperty(string value) : base("LOCATION-TYPE")
	{
		SetValue(value);
	}

	public LocationTypeProperty(NamedNodeList parameters, string value) : base("LOCATION-TYPE", parameters)
	{
		SetValue(value);
	}

	public LocationTypeProperty(StringList value) : base("LOCATION-TYPE")
	{
		locationTypes = value;
	}

	public LocationTypeProperty(NamedNodeList parameters, StringList value) : base("LOCATION-TYPE", parameters)
	{
		locationTypes = value;
	}

	protected internal override void SetValue(string value)
	{
		locationTypes = new StringList(value);
	}

	protected internal override string GetValue()
	{
		return GetLocationType().ToString();
	}
}
/// <summary>
/// Holds the COMMENT text as given; it is not unquoted, unlike the TZID and CN properties.
/// </summary>
internal class CommentProperty : CalendarProperty, IPostalCode
{
	private string comment;

	public CommentProperty() : base("COMMENT")
	{
	}

	public CommentProperty(string value) : base("COMMENT")
	{
		SetValue(value);
	}

	public CommentProperty(NamedNodeList parameters, string value) : base("COMMENT", parameters)
	{
		SetValue(value);
	}

	protected internal override void SetValue(string value)
	{
		comment = value;
	}

	protected internal override string GetValue()
	{
		return comment;
	}
}
internal class TimeZoneIdProperty : TextProperty2, IPostalCode
{
	private string timeZoneId;

	/// <summary>
	/// The TZID value is unquoted once when the property is built, and it has no setter afterwards.
	/// </summary>
	public TimeZoneIdProperty(string value) : base("TZID")
	{
		timeZoneId = FieldCodec.Unquote(value);
	}

	protected internal override string GetValue()
	{
		return timeZoneId;
	}
}
internal class CommonNameProperty : TextProperty2, IPostalCode
{
	private string commonName;

	/// <summary>
	/// The common name is unquoted once here and is read-only from then on.
	/// </summary>
	public CommonNameProperty(string value) : base("CN")
	{
		commonName = FieldCodec.Unquote(value);
	}

	protected internal override string GetValue()
	{
		return commonName;
	}
}
