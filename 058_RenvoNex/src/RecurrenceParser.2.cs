/*
 * Converts one XML recurrence element into a RecurrencePattern3 that carries a single FilterItem.
 * ParseRecurrence stores the element and a fresh rule in the fields. It then reads the start date
 * and exemptions into the pattern and the end condition into the rule. Last, it dispatches on the
 * element's own name to a reader that fills in the frequency, the interval and the day or month
 * filters. Every reader works on the shared rule and source fields, so they only make sense after
 * ParseRecurrence has set them. Unrecognised element names, end types and day names throw.
 */
using System;
using System.Globalization;
using System.Xml;

internal class RecurrenceParser {
	private FilterItem rule;
	private XmlElement source;

	/// <summary>
	/// Each call replaces rule and source, so nothing carries over from an earlier element; the
	/// rule is added to the pattern only after both ReadEnd and ReadFrequency have filled it.
	/// </summary>
	internal RecurrencePattern3 ParseRecurrence(XmlElement recurrence) {
		rule = new FilterItem();
		source = recurrence;
		RecurrencePattern3 pattern = ReadPattern();
		ReadEnd();
		ReadFrequency();
		pattern.Rules().Add(rule);
		return pattern;
	}

	private void ReadFrequency() {
		// The tag name is upper-cased before matching, so Weekly and WEEKLY both reach ReadWeekly;
		// YearlyEasterRelated is rejected explicitly, and any other name throws with its original
		// spelling in the message.
		switch (source.Name.ToUpper()) {
		case "DAILY":
			ReadDaily();
			return;
		case "WEEKLY":
			ReadWeekly();
			return;
		case "MONTHLYDAY":
			ReadMonthlyDay();
			return;
		case "MONTHLYDAYOFWEEK":
			ReadMonthlyDayOfWeek();
			return;
		case "MONTHLYWEEKDAY":
			ReadMonthlyWeekday();
			return;
		case "YEARLYDAY":
			ReadYearlyDay();
			return;
		case "YEARLYDAYOFWEEK":
			ReadYearlyDayOfWeek();
			return;
		case "YEARLYWEEKDAY":
			ReadYearlyWeekday();
			return;
		case "YEARLYEASTERRELATED":
			throw new Exception("iCalendar does not support YearlyEasterRelated");
		default:
			throw new Exception(string.Format("Incorrect recurrence name: '{0}'", source.Name));
		}
	}

	private RecurrencePattern3 ReadPattern() {
		RecurrencePattern3 pattern = new RecurrencePattern3();
		pattern.StartDate(ParseDate(source.Attributes["StartDate"].Value));
		// GetElementsByTagName matches descendants at any depth, so every nested SkipExemption
		// adds its Date to ExDates.
		foreach (XmlNode skip in source.GetElementsByTagName("SkipExemption")) {
			pattern.ExDates().Add(ParseDate(skip.Attributes["Date"].Value));
		}
		// A ChangeExemption moves one occurrence: its Date goes into ExDates and its NewDate into
		// RDates.
		foreach (XmlNode change in source.GetElementsByTagName("ChangeExemption")) {
			pattern.ExDates().Add(ParseDate(change.Attributes["Date"].Value));
			pattern.RDates().Add(ParseDate(change.Attributes["NewDate"].Value));
		}
		return pattern;
	}

	private void ReadMonth() {
		rule.eww().Add(Convert.ToInt32(source.Attributes["Month"].Value));
	}

	private void ReadDay() {
		rule.ews().Add(Convert.ToInt32(source.Attributes["Day"].Value));
	}

	private void ReadNthDayOfWeek() {
		// Occurrence stays 0 for any NthOccurrence outside the five listed, which is the same
		// value ReadDaysOfWeek and ReadWeekdayKind pass for plain weekdays; Last maps to -1.
		int occurrence = 0;
		switch (source.Attributes["NthOccurrence"].Value) {
		case "First":
			occurrence = 1;
			break;
		case "Second":
			occurrence = 2;
			break;
		case "Third":
			occurrence = 3;
			break;
		case "Fourth":
			occurrence = 4;
			break;
		case "Last":
			occurrence = -1;
			break;
		}
		rule.ewx().exg(new WeekdayOccurrence(occurrence, ParseDayOfWeek(source.Attributes["DayOfWeek"].Value)));
	}

	private void ReadWeekdayKind() {
		// DayType WeekDay adds Monday to Friday and WeekendDay adds Saturday and Sunday, each with
		// occurrence 0; any other DayType adds no days, but DayOccurrence is still read below.
		if (source.Attributes["DayType"].Value == "WeekDay") {
			rule.ewx().exg(new WeekdayOccurrence(0, DayOfWeek.Monday));
			rule.ewx().exg(new WeekdayOccurrence(0, DayOfWeek.Tuesday));
			rule.ewx().exg(new WeekdayOccurrence(0, DayOfWeek.Wednesday));
			rule.ewx().exg(new WeekdayOccurrence(0, DayOfWeek.Thursday));
			rule.ewx().exg(new WeekdayOccurrence(0, DayOfWeek.Friday));
		}
		if (source.Attributes["DayType"].Value == "WeekendDay") {
			rule.ewx().exg(new WeekdayOccurrence(0, DayOfWeek.Saturday));
			rule.ewx().exg(new WeekdayOccurrence(0, DayOfWeek.Sunday));
		}
		// A DayOccurrence other than First to Fourth or Last adds nothing here.
		if (source.Attributes["DayOccurrence"].Value == "First") {
			rule.ewy().Add(1);
		}
		if (source.Attributes["DayOccurrence"].Value == "Second") {
			rule.ewy().Add(2);
		}
		if (source.Attributes["DayOccurrence"].Value == "Third") {
			rule.ewy().Add(3);
		}
		if (source.Attributes["DayOccurrence"].Value == "Fourth") {
			rule.ewy().Add(4);
		}
		if (source.Attributes["DayOccurrence"].Value == "Last") {
			rule.ewy().Add(-1);
		}
	}

	private void ReadDaily() {
		rule.ewn(RecurrenceFrequency.Daily);
		rule.ewn(Convert.ToInt32(source.Attributes["EveryNthDay"].Value));
	}

	private void ReadWeekly() {
		rule.ewn(RecurrenceFrequency.Weekly);
		// Unlike the other readers, Weekly also passes DayOfWeek.Sunday to ewl, and its days come
		// from DayOfWeek child elements rather than from an attribute.
		rule.ewl(DayOfWeek.Sunday);
		rule.ewn(Convert.ToInt32(source.Attributes["EveryNthWeek"].Value));
		ReadDaysOfWeek();
	}

	private void ReadMonthlyDay() {
		rule.ewn(RecurrenceFrequency.Monthly);
		rule.ewn(Convert.ToInt32(source.Attributes["EveryNthMonth"].Value));
		ReadDay();
	}

	private void ReadMonthlyDayOfWeek() {
		rule.ewn(RecurrenceFrequency.Monthly);
		rule.ewn(Convert.ToInt32(source.Attributes["EveryNthMonth"].Value));
		ReadNthDayOfWeek();
	}

	private void ReadMonthlyWeekday() {
		rule.ewn(RecurrenceFrequency.Monthly);
		rule.ewn(Convert.ToInt32(source.Attributes["EveryNthMonth"].Value));
		ReadWeekdayKind();
	}

	private void ReadYearlyDay() {
		// ReadMonth and ReadDay each convert one integer attribute, so Month 3 and Day 15 pass 3
		// to eww and 15 to ews; a non-numeric value makes Convert.ToInt32 throw.
		rule.ewn(RecurrenceFrequency.Yearly);
		rule.ewn(Convert.ToInt32(source.Attributes["EveryNthYear"].Value));
		ReadMonth();
		ReadDay();
	}

	private void ReadYearlyDayOfWeek() {
		// This yearly case is expressed as Monthly, with the month limited by ReadMonth; when ewo
		// reports an interval above 1, it is scaled to months, so EveryNthYear 2 becomes 24, while
		// 1 stays 1.
		rule.ewn(RecurrenceFrequency.Monthly);
		rule.ewn(Convert.ToInt32(source.Attributes["EveryNthYear"].Value));
		if (rule.ewo() > 1) {
			rule.ewn(rule.ewo() * 12);
		}
		ReadMonth();
		ReadNthDayOfWeek();
	}

	private void ReadYearlyWeekday() {
		rule.ewn(RecurrenceFrequency.Yearly);
		rule.ewn(Convert.ToInt32(source.Attributes["EveryNthYear"].Value));
		ReadMonth();
		ReadWeekdayKind();
	}

	private void ReadEnd() {
		// The end type is passed first because ewp is read back to choose the extra attribute:
		// MaxOccurrences for Count, EndDate for Until, and neither for None.
		rule.ewn(ParseEndType(source.Attributes["EndType"].Value));
		if (rule.ewp() == RecurrenceEndType.Count) {
			rule.ewl(Convert.ToInt32(source.Attributes["MaxOccurrences"].Value));
		}
		if (rule.ewp() == RecurrenceEndType.Until) {
			rule.ews(ParseDate(source.Attributes["EndDate"].Value));
		}
	}

	private void ReadDaysOfWeek() {
		// The text of each DayOfWeek descendant, in any letter case, becomes one weekday with
		// occurrence 0.
		foreach (XmlNode day in source.GetElementsByTagName("DayOfWeek")) {
			rule.ewx().exg(new WeekdayOccurrence(0, ParseDayOfWeek(day.InnerText)));
		}
	}

	/// <summary>
	/// Only the first ten characters are parsed, with the invariant culture, so anything after
	/// them, such as a time part, is ignored; a value shorter than ten characters makes Substring
	/// throw.
	/// </summary>
	internal static DateTime ParseDate(string value) {
		return DateTime.Parse(value.Substring(0, 10), CultureInfo.InvariantCulture);
	}

	private static RecurrenceEndType ParseEndType(string value) {
		// Matching ignores case; EndDate maps to Until and MaxOccurrences maps to Count.
		switch (value.ToUpper()) {
		case "NONE":
			return RecurrenceEndType.None;
		case "ENDDATE":
			return RecurrenceEndType.Until;
		case "MAXOCCURRENCES":
			return RecurrenceEndType.Count;
		default:
			throw new Exception(string.Format("Incorrect recurrence end type: '{0}'", value));
		}
	}

	private static DayOfWeek ParseDayOfWeek(string value) {
		switch (value.ToUpper()) {
		case "MONDAY":
			return DayOfWeek.Monday;
		case "TUESDAY":
			return DayOfWeek.Tuesday;
		case "WEDNESDAY":
			return DayOfWeek.Wednesday;
		case "THURSDAY":
			return DayOfWeek.Thursday;
		case "FRIDAY":
			return DayOfWeek.Friday;
		case "SATURDAY":
			return DayOfWeek.Saturday;
		case "SUNDAY":
			return DayOfWeek.Sunday;
		default:
			throw new Exception(string.Format("Incorrect recurrence day of week: '{0}'", value));
		}
	}
}
