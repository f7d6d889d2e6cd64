// Written from its callers (RecurrenceRuleBase in RenvoNex.cs, RecurrenceRule in RenvoNex.3.cs, and as ByDayValue
// RecurrenceBase, RecurrenceRuleProperty, RecurrenceRuleCodec, WeekDayList, WeeklyRecurrencePattern): one iCalendar BYDAY
// value, a two-letter day code (or a comma-joined list of codes, as the converters build for "every day", "weekday" and
// "weekend day") with an ordinal week number ("2MO" = second Monday, "-1FR" = last Friday, 0 = every week).
using System;
using RenvoNex.Outlook;

internal class RecurrenceDay
{
	public static readonly RecurrenceDay Monday = new RecurrenceDay("MO", 0);
	public static readonly RecurrenceDay Tuesday = new RecurrenceDay("TU", 0);
	public static readonly RecurrenceDay Wednesday = new RecurrenceDay("WE", 0);
	public static readonly RecurrenceDay Thursday = new RecurrenceDay("TH", 0);
	public static readonly RecurrenceDay Friday = new RecurrenceDay("FR", 0);
	public static readonly RecurrenceDay Saturday = new RecurrenceDay("SA", 0);
	public static readonly RecurrenceDay Sunday = new RecurrenceDay("SU", 0);

	// The same days under the names RecurrenceBase uses (its switches list Monday..Saturday as rff..rfk and Sunday as rfe,
	// case for case with RecurrenceRuleBase's).
	public static readonly RecurrenceDay rfe = Sunday;
	public static readonly RecurrenceDay rff = Monday;
	public static readonly RecurrenceDay rfg = Tuesday;
	public static readonly RecurrenceDay rfh = Wednesday;
	public static readonly RecurrenceDay rfi = Thursday;
	public static readonly RecurrenceDay rfj = Friday;
	public static readonly RecurrenceDay rfk = Saturday;

	private readonly string dayCode;
	private readonly int ordinal;

	public RecurrenceDay(string dayCode, int ordinal)
	{
		if (dayCode == null)
			throw new ArgumentNullException("dayCode");
		this.dayCode = dayCode.ToUpperInvariant();
		this.ordinal = ordinal;
	}

	public RecurrenceDay(RecurrenceDay day, int ordinal) : this(day.dayCode, ordinal)
	{
	}

	/// <summary>
	/// Parses one BYDAY token: an optional signed week number followed by the day code, e.g. "MO", "2TU", "-1FR".
	/// </summary>
	public RecurrenceDay(string value)
	{
		if (value == null)
			throw new ArgumentNullException("value");
		value = value.Trim();
		if (value.Length < 2)
			throw new FormatException("Invalid BYDAY value: " + value);
		this.dayCode = value.Substring(value.Length - 2).ToUpperInvariant();
		string number = value.Substring(0, value.Length - 2);
		this.ordinal = number.Length == 0 ? 0 : int.Parse(number, System.Globalization.CultureInfo.InvariantCulture);
	}

	public string GetDayCode()
	{
		return this.dayCode;
	}

	public string rfn()
	{
		return this.dayCode;
	}

	public string RpWeekDay()
	{
		return this.dayCode;
	}

	public int GetOrdinal()
	{
		return this.ordinal;
	}

	public int WeekNumber()
	{
		return this.ordinal;
	}

	public int Offset
	{
		get { return this.ordinal; }
	}

	/// <summary>
	/// The Outlook day for the code: one day, or the three lists RecurrenceRuleBase.ToRecurrenceDay writes for Day,
	/// WeekDay and WeekendDay. Other lists have no Outlook day.
	/// </summary>
	public OutlookCalendarDay ToOutlookDay()
	{
		switch (this.dayCode)
		{
		case "MO":
			return OutlookCalendarDay.Monday;
		case "TU":
			return OutlookCalendarDay.Tuesday;
		case "WE":
			return OutlookCalendarDay.Wednesday;
		case "TH":
			return OutlookCalendarDay.Thursday;
		case "FR":
			return OutlookCalendarDay.Friday;
		case "SA":
			return OutlookCalendarDay.Saturday;
		case "SU":
			return OutlookCalendarDay.Sunday;
		case "SU,MO,TU,WE,TH,FR,SA":
			return OutlookCalendarDay.Day;
		case "MO,TU,WE,TH,FR":
			return OutlookCalendarDay.WeekDay;
		case "SU,SA":
			return OutlookCalendarDay.WeekendDay;
		}
		throw new ArgumentException("No Outlook day for BYDAY " + this.dayCode);
	}

	public OutlookCalendarDay GetDay()
	{
		return ToOutlookDay();
	}

	public override string ToString()
	{
		return this.ordinal == 0 ? this.dayCode : this.ordinal.ToString(System.Globalization.CultureInfo.InvariantCulture) + this.dayCode;
	}

	public override bool Equals(object obj)
	{
		RecurrenceDay other = obj as RecurrenceDay;
		return other != null && other.dayCode == this.dayCode && other.ordinal == this.ordinal;
	}

	public override int GetHashCode()
	{
		return this.dayCode.GetHashCode() ^ this.ordinal;
	}
}
