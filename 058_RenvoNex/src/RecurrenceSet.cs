/*
 * Turns iCalendar recurrence text into a start date, an optional end date, inclusion and exclusion
 * rules, and explicit date lists. GetDatesBetween expands these into concrete dates: rule dates
 * are merged, the start date serves as a fallback, EXRULE dates are removed, RDATEs are added,
 * EXDATEs are removed, and the result is sorted. ToIcalString writes the parts back as text, and
 * XML input is handed to RecurrenceParser. A StartDate of DateTime.MinValue marks the set as
 * undefined, and expansion refuses to run in that state.
 */
using System;
using System.Xml;

internal class RecurrenceSet
{
	public RecurrenceSet()
	{
	}

	// Methods
	/// <summary>
	/// According to the recurrence text, initializes the start date, the end date, the rules and the dates.
	/// </summary>
	/// <param name="recurrence">
	/// The recurrence text.
	/// </param>
	public RecurrenceSet(string recurrence)
		: this()
	{
		// Lines are unfolded before splitting so that a folded property reads as one line.
		// Uppercasing makes the prefix tests case-insensitive, but it also uppercases every value
		// passed on to the parsers.
		string text = ICalendarUtil.UnfoldLines(recurrence);
		text = text.ToUpper();
		string[] lines = text.Split(new char[] { '\n' });
		for (int i = 0; i < lines.Length; i++)
		{
			// Each line beginning with RRULE adds one rule, in text order; EXRULE lines never
			// match this prefix.
			if (lines[i].StartsWith("RRULE"))
			{
				this.RRules.ojp(RecurrenceRule.dwq(lines[i]));
			}
		}
		for (int i = 0; i < lines.Length; i++)
		{
			if (lines[i].StartsWith("EXRULE"))
			{
				this.ExRules.ojp(RecurrenceRule.dwq(lines[i]));
			}
		}
		string start = ICalendarUtil.GetStartValue(text);
		// An empty start value aborts parsing, so every set built from text has a start date.
		if (start == string.Empty)
		{
			throw new Exception("The rule part is not defined.");
		}
		this.StartDate = ICalendarUtil.ParseDateTime(start);
		string end = ICalendarUtil.GetEndValue(text);
		// The end is optional; when it is absent, EndDate stays at MinValue.
		if (end != string.Empty)
		{
			this.EndDate = ICalendarUtil.ParseDateTime(end);
		}
		// These assignments replace any lists that were created lazily earlier.
		this.exDates = ParseDateList(ICalendarUtil.GetPropertyValue(text, "EXDATE"));
		this.rDates = ParseDateList(ICalendarUtil.GetPropertyValue(text, "RDATE"));
	}

	public DateTimeList GetOccurrences()
	{
		// The window runs from StartDate up to the fixed maxDate.
		return this.GetDatesBetween(this.StartDate, maxDate);
	}

	/// <summary>
	/// Gets the collection of recurrence dates.
	/// </summary>
	/// <param name="from">
	/// The lower bound of the dates.
	/// </param>
	/// <param name="to">
	/// The upper bound of the dates.
	/// </param>
	public DateTimeList GetDatesBetween(DateTime from, DateTime to)
	{
		if (this.StartDate == DateTime.MinValue)
		{
			throw new Exception("The rule part is not defined.");
		}
		DateTimeList dates = this.GetRuleDates(this.RRules, from, to);
		// The start date is used only when no rule produced a date and it lies inside the
		// inclusive window. For example, with no RRULE, a start of Jan 5 and a window of Jan 1 to
		// Jan 31, the result is [Jan 5].
		if (dates.Count == 0 && this.StartDate >= from && this.StartDate <= to)
		{
			dates.Add(this.StartDate);
		}
		DateTimeList excluded = new DateTimeList();
		for (int i = 0; i < this.ExRules.Count; i++)
		{
			// EXRULE dates are expanded against the same StartDate and window as the RRULE dates.
			excluded.AddRange(this.ExRules.ojp(i).dwb(this.StartDate, from, to));
		}
		for (int i = 0; i < excluded.Count; i++)
		{
			dates.Remove(excluded.ahc(i));
		}
		// The list is emptied and reused to collect the EXDATEs without duplicates.
		excluded.Clear();
		for (int i = 0; i < this.RDates.Count; i++)
		{
			// RDATEs are added after the EXRULE removal, so an RDATE that an EXRULE produced is
			// restored, though an EXDATE can still remove it.
			if (!dates.Contains(this.RDates.ahc(i)))
			{
				dates.Add(this.RDates.ahc(i));
			}
		}
		for (int i = 0; i < this.ExDates.Count; i++)
		{
			if (!excluded.Contains(this.ExDates.ahc(i)))
			{
				excluded.Add(this.ExDates.ahc(i));
			}
		}
		// EXDATEs are applied last, so they override both the rules and the RDATEs.
		for (int i = 0; i < excluded.Count; i++)
		{
			dates.Remove(excluded.ahc(i));
		}
		// Before sorting, the order follows the rules and then the RDATEs.
		dates.Sort();
		return dates;
	}

	public static RecurrenceSet Parse(string recurrence)
	{
		return new RecurrenceSet(recurrence);
	}

	public static RecurrenceSet FromXml(string xml)
	{
		XmlDocument document = new XmlDocument();
		// With a null resolver, loading does not fetch external resources that the XML references.
		document.XmlResolver = null;
		document.LoadXml(xml);
		return FromXmlElement(document.DocumentElement);
	}

	public static RecurrenceSet FromXmlElement(XmlElement element)
	{
		RecurrenceParser parser = new RecurrenceParser();
		return parser.ParseRecurrence(element);
	}

	public string ToIcalString()
	{
		// Output order is DTSTART, RRULE, EXRULE, RDATE, EXDATE; EndDate is not written.
		string text = string.Concat(new string[] { this.FormatStart(), this.FormatRules("RRULE", this.RRules), this.FormatRules("EXRULE", this.ExRules), this.FormatDates("RDATE", this.RDates), this.FormatDates("EXDATE", this.ExDates) });
		// The final "\n" is dropped so the text does not end with a line break.
		if (text.EndsWith("\n"))
		{
			text = text.Substring(0, text.Length - 1);
		}
		return ICalendarUtil.ToCrLf(text);
	}

	// Properties
	public DateTime StartDate
	{
		get
		{
			return this.startDate;
		}
		set
		{
			this.startDate = value;
		}
	}

	public DateTime EndDate
	{
		get
		{
			return this.endDate;
		}
		set
		{
			this.endDate = value;
		}
	}

	public spr9811 RRules
	{
		get
		{
			if (this.rRules == null)
			{
				this.rRules = new spr9811();
			}
			return this.rRules;
		}
	}

	public spr9811 ExRules
	{
		get
		{
			if (this.exRules == null)
			{
				this.exRules = new spr9811();
			}
			return this.exRules;
		}
	}

	public DateTimeList RDates
	{
		get
		{
			if (this.rDates == null)
			{
				this.rDates = new DateTimeList();
			}
			return this.rDates;
		}
	}

	public DateTimeList ExDates
	{
		get
		{
			if (this.exDates == null)
			{
				this.exDates = new DateTimeList();
			}
			return this.exDates;
		}
	}

	private DateTimeList GetRuleDates(spr9811 rules, DateTime from, DateTime to)
	{
		DateTimeList dates = new DateTimeList();
		// Dates are merged across rules without duplicates, keeping the order in which they were
		// first seen.
		for (int i = 0; i < rules.Count; i++)
		{
			DateTimeList ruleDates = rules.ojp(i).dwb(this.StartDate, from, to);
			for (int j = 0; j < ruleDates.Count; j++)
			{
				if (!dates.Contains(ruleDates.ahc(j)))
				{
					dates.Add(ruleDates.ahc(j));
				}
			}
		}
		return dates;
	}

	private static DateTimeList ParseDateList(string value)
	{
		DateTimeList dates = new DateTimeList();
		if (value != "")
		{
			// Everything up to the first colon is removed. With no colon, IndexOf returns -1 and
			// the whole string is kept. For example, "EXDATE:20240101T090000,20240102T090000"
			// yields two dates.
			value = value.Substring(value.IndexOf(":") + 1);
			string[] parts = value.Split(new char[] { ',' });
			for (int i = 0; i < parts.Length; i++)
			{
				dates.Add(ICalendarUtil.ParseDateTime(parts[i]));
			}
		}
		return dates;
	}

	private string FormatRules(string name, spr9811 rules)
	{
		string text = "";
		if (rules.Count == 0)
		{
			return text;
		}
		for (int i = 0; i < rules.Count; i++)
		{
			// Each rule becomes its own line, name:text, where the text comes from dwp.
			text = string.Format("{0}{1}:{2}\n", text, name, rules.ojp(i).dwp());
		}
		return text;
	}

	private string FormatDates(string name, DateTimeList dates)
	{
		if (dates.Count <= 0)
		{
			return "";
		}
		string text = string.Format("{0}{1}", name, ":");
		for (int i = 0; i < dates.Count; i++)
		{
			DateTime date = dates.ahc(i);
			// A comma goes between dates and none after the last, so two dates give
			// "RDATE:20240101T090000,20240102T090000\n".
			string separator = (i + 1 == dates.Count) ? "" : ",";
			text = string.Format("{0}{1}{2}", text, date.ToString("yyyyMMddTHHmmss"), separator);
		}
		return string.Format("{0}\n", text);
	}

	private string FormatStart()
	{
		// The start is written with no time zone or UTC suffix.
		return string.Format("DTSTART:{0}\n", this.StartDate.ToString("yyyyMMddTHHmmss"));
	}

	// Fields
	private DateTimeList rDates;
	private DateTimeList exDates;
	private spr9811 rRules;
	private spr9811 exRules;
	private static readonly DateTime maxDate = new DateTime(9000, 12, 31);
	/// <summary>
	/// MinValue means the start is undefined, which GetDatesBetween checks.
	/// </summary>
	private DateTime startDate = DateTime.MinValue;
	private DateTime endDate = DateTime.MinValue;
}
