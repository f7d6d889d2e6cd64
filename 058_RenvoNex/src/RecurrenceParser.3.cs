/*
 * Turns one XML recurrence element into a RecurrenceSet that holds a single RecurrenceRule.
 * ParseRecurrence stores the element and a fresh rule in fields, and the Read* helpers then fill
 * them in turn: start and exemption dates go into the set, the end condition goes into the rule,
 * and last comes a pattern chosen by the element's name. Every helper reads attributes from that
 * same stored element, so they work only after ParseRecurrence has set the fields, and each call
 * replaces the previous rule. A missing attribute makes its .Value access throw, and an unknown
 * pattern, end type or weekday name throws an Exception that carries the bad text.
 */
using System;
using RenvoNex.Implementation.Parsing;
using System.Xml;
using System.Globalization;

internal class RecurrenceParser
{
    private RecurrenceRule rule;
    private XmlElement element;

    internal RecurrenceSet ParseRecurrence(XmlElement recurrenceElement)
    {
        RecurrenceSet result;
        rule = new RecurrenceRule();
        element = recurrenceElement;
        result = ReadRecurrenceSet();
        ReadRange();
        ReadPattern();
        result.RRules().Add(rule);
        return result;
    }

    private void ReadPattern()
    {
        // Matching ignores letter case on the element's own tag name, so Weekly and WEEKLY both
        // select ReadWeekly; YearlyEasterRelated is recognised only so it can be rejected with its
        // own message.
        switch (element.Name.ToUpper())
        {
            case "DAILY":
                ReadDaily();
                break;
            case "WEEKLY":
                ReadWeekly();
                break;
            case "MONTHLYDAY":
                ReadMonthly();
                break;
            case "MONTHLYDAYOFWEEK":
                ReadMonthlyDayOfWeek();
                break;
            case "MONTHLYWEEKDAY":
                ReadMonthlyWeekday();
                break;
            case "YEARLYDAY":
                ReadYearly();
                break;
            case "YEARLYDAYOFWEEK":
                ReadYearlyDayOfWeek();
                break;
            case "YEARLYWEEKDAY":
                ReadYearlyWeekday();
                break;
            case "YEARLYEASTERRELATED":
                throw new Exception("iCalendar does not support YearlyEasterRelated");
            default:
                throw new Exception(string.Format("Incorrect recurrence name: '{0}'", element.Name));
        }
    }

    /// <summary>
    /// GetElementsByTagName searches all descendants, not just direct children. A SkipExemption
    /// removes its Date from the series, while a ChangeExemption both removes its Date and adds its
    /// NewDate as an extra date, which is how a moved instance is represented.
    /// </summary>
    private RecurrenceSet ReadRecurrenceSet()
    {
        RecurrenceSet recurrenceSet = new RecurrenceSet();
        recurrenceSet.StartDate(ParseDate(element.Attributes["StartDate"].Value));
        foreach (XmlNode xmlNode in element.GetElementsByTagName("SkipExemption"))
        {
            recurrenceSet.ExDates().Add(ParseDate(xmlNode.Attributes["Date"].Value));
        }
        foreach (XmlNode xmlNode2 in element.GetElementsByTagName("ChangeExemption"))
        {
            recurrenceSet.ExDates().Add(ParseDate(xmlNode2.Attributes["Date"].Value));
            recurrenceSet.RDates().Add(ParseDate(xmlNode2.Attributes["NewDate"].Value));
        }
        return recurrenceSet;
    }

    /// <summary>
    /// Reads month property.
    /// </summary>
    private void ReadMonth()
    {
        rule.Month.Add(Convert.ToInt32(element.Attributes["Month"].Value));
    }

    /// <summary>
    /// Reads date property.
    /// </summary>
    private void ReadDay()
    {
        rule.Days.Add(Convert.ToInt32(element.Attributes["Day"].Value));
    }

    /// <summary>
    /// Reads day occurrence and day of week properties.
    /// </summary>
    private void ReadDayOfWeekOccurrence()
    {
        // NthOccurrence maps First to Fourth onto 1 to 4 and Last onto -1; any other text gives 0,
        // the same position used for plain weekdays elsewhere. DayOfWeek is parsed in every
        // branch, so an unknown weekday name still throws.
        int occurrence;
        DayOfWeek day;
        string text;
        switch (text = element.Attributes["NthOccurrence"].Value)
        {
            case "First":
                occurrence = 1;
                day = ParseDayOfWeek(element.Attributes["DayOfWeek"].Value);
                break;
            case "Second":
                occurrence = 2;
                day = ParseDayOfWeek(element.Attributes["DayOfWeek"].Value);
                break;
            case "Third":
                occurrence = 3;
                day = ParseDayOfWeek(element.Attributes["DayOfWeek"].Value);
                break;
            case "Fourth":
                occurrence = 4;
                day = ParseDayOfWeek(element.Attributes["DayOfWeek"].Value);
                break;
            case "Last":
                occurrence = -1;
                day = ParseDayOfWeek(element.Attributes["DayOfWeek"].Value);
                break;
            default:
                occurrence = 0;
                day = ParseDayOfWeek(element.Attributes["DayOfWeek"].Value);
                break;
        }
        rule.DaysOfWeek.Add(new NthWeekday(occurrence, day));
    }

    /// <summary>
    /// Reads day type and day occurrence properties.
    /// </summary>
    private void ReadDayTypeOccurrence()
    {
        // Day types other than "WeekDay" and "WeekendDay" add no weekdays, and occurrences other
        // than "First" to "Fourth" and "Last" add no position.
        if (element.Attributes["DayType"].Value == "WeekDay")
        {
            // Day types are stored as plain weekdays with position 0 while the position goes into
            // Occurrences; for example, DayType WeekDay with DayOccurrence Second yields Monday to
            // Friday plus Occurrences {2}.
            rule.DaysOfWeek.Add(new NthWeekday(0, DayOfWeek.Monday));
            rule.DaysOfWeek.Add(new NthWeekday(0, DayOfWeek.Tuesday));
            rule.DaysOfWeek.Add(new NthWeekday(0, DayOfWeek.Wednesday));
            rule.DaysOfWeek.Add(new NthWeekday(0, DayOfWeek.Thursday));
            rule.DaysOfWeek.Add(new NthWeekday(0, DayOfWeek.Friday));
        }

        if (element.Attributes["DayType"].Value == "WeekendDay")
        {
            rule.DaysOfWeek.Add(new NthWeekday(0, DayOfWeek.Saturday));
            rule.DaysOfWeek.Add(new NthWeekday(0, DayOfWeek.Sunday));
        }

        if (element.Attributes["DayOccurrence"].Value == "First")
        {
            rule.Occurrences.Add(1);
        }

        if (element.Attributes["DayOccurrence"].Value == "Second")
        {
            rule.Occurrences.Add(2);
        }

        if (element.Attributes["DayOccurrence"].Value == "Third")
        {
            rule.Occurrences.Add(3);
        }

        if (element.Attributes["DayOccurrence"].Value == "Fourth")
        {
            rule.Occurrences.Add(4);
        }

        if (element.Attributes["DayOccurrence"].Value == "Last")
        {
            rule.Occurrences.Add(-1);
        }
    }

    /// <summary>
    /// Recurs every 'EveryNthDay' days.
    /// </summary>
    private void ReadDaily()
    {
        rule.RecurrenceType = Frequency.Daily;
        // Convert.ToInt32 throws FormatException on non-numeric text, and no lower bound is
        // checked, so an interval of 0 or below passes through unchanged.
        rule.Interval = Convert.ToInt32(element.Attributes["EveryNthDay"].Value);
    }

    /// <summary>
    /// Recurs every 'EveryNthWeek' weeks on days specified in DaysOfWeek collection.
    /// </summary>
    private void ReadWeekly()
    {
        rule.RecurrenceType = Frequency.Weekly;
        // The week start is fixed to Sunday whatever the input holds.
        rule.FirstDayOfWeek = DayOfWeek.Sunday;
        rule.Interval = Convert.ToInt32(element.Attributes["EveryNthWeek"].Value);
        ReadDaysOfWeek();
    }

    /// <summary>
    /// Recurs every 'EveryNthMonth' months on 'Day'
    /// </summary>
    private void ReadMonthly()
    {
        rule.RecurrenceType = Frequency.Monthly;
        rule.Interval = Convert.ToInt32(element.Attributes["EveryNthMonth"].Value);
        ReadDay();
    }

    /// <summary>
    /// Recurs every 'EveryNthMonth' months  on weekday occurrence specified in DaysOfWeek collection.
    /// </summary>
    private void ReadMonthlyDayOfWeek()
    {
        rule.RecurrenceType = Frequency.Monthly;
        rule.Interval = Convert.ToInt32(element.Attributes["EveryNthMonth"].Value);
        ReadDayOfWeekOccurrence();
    }

    /// <summary>
    /// Recurs every 'EveryNthMonth' months on weekday type weekday occurrence.
    /// </summary>
    private void ReadMonthlyWeekday()
    {
        rule.RecurrenceType = Frequency.Monthly;
        rule.Interval = Convert.ToInt32(element.Attributes["EveryNthMonth"].Value);
        ReadDayTypeOccurrence();
    }

    /// <summary>
    /// Recurs on 'Day' of 'Month' each 'EveryNthYear' year.
    /// </summary>
    private void ReadYearly()
    {
        rule.RecurrenceType = Frequency.Yearly;
        rule.Interval = Convert.ToInt32(element.Attributes["EveryNthYear"].Value);
        // Month and Day each add one entry to the rule's lists.
        ReadMonth();
        ReadDay();
    }

    /// <summary>
    /// Recurs on 'NthOccurrence' day of week of 'Month' each 'EveryNthYear' year.
    /// </summary>
    private void ReadYearlyDayOfWeek()
    {
        // Stored as a monthly rule with the year interval converted to months: EveryNthYear 3
        // gives Interval 36, while 1, 0 and negative values are left unchanged, so 1 stays 1.
        rule.RecurrenceType = Frequency.Monthly;
        rule.Interval = Convert.ToInt32(element.Attributes["EveryNthYear"].Value);
        if (this.rule.Interval > 1)
        {
            this.rule.Interval = this.rule.Interval * 12;
        }
        ReadMonth();
        ReadDayOfWeekOccurrence();
    }

    /// <summary>
    /// Recurs every 'EveryNthYear' year on weekday type weekday occurrence of 'Month'.
    /// </summary>
    private void ReadYearlyWeekday()
    {
        // Unlike ReadYearlyDayOfWeek, this keeps Yearly frequency and leaves the interval counted
        // in years.
        rule.RecurrenceType = Frequency.Yearly;
        rule.Interval = Convert.ToInt32(element.Attributes["EveryNthYear"].Value);
        ReadMonth();
        ReadDayTypeOccurrence();
    }

    /// <summary>
    /// Reads range end properties.
    /// </summary>
    private void ReadRange()
    {
        // EndDate is read only for the Until end type and MaxOccurrences only for Count; with None
        // neither attribute is touched, so it may be absent.
        rule.EndType = ParseEndType(this.element.Attributes["EndType"].Value);
        if (this.rule.EndType == RenvoNex.Implementation.Parsing.EndType.Until)
        {
            this.rule.EndDate = ParseDate(this.element.Attributes["EndDate"].Value);
        }

        if (this.rule.EndType == RenvoNex.Implementation.Parsing.EndType.Count)
        {
            this.rule.MaxOccurrences = Convert.ToInt32(this.element.Attributes["MaxOccurrences"].Value);
        }
    }

    /// <summary>
    /// Reads days of week from 'DayOfWeek' elements.
    /// </summary>
    private void ReadDaysOfWeek()
    {
        // The inner text of each descendant DayOfWeek element becomes a plain weekday; if there
        // are none, this step adds no weekdays.
        foreach (XmlNode xmlNode in element.GetElementsByTagName("DayOfWeek"))
        {
            rule.DaysOfWeek.Add(new NthWeekday(0, ParseDayOfWeek(xmlNode.InnerText)));
        }
    }

    /// <summary>
    /// Keeps only the first 10 characters, so a value in yyyy-MM-ddTHH:mm:ss form is cut to
    /// yyyy-MM-dd and parsed as midnight, dropping any time or zone suffix; a string shorter than
    /// 10 characters throws ArgumentOutOfRangeException.
    /// </summary>
    internal static DateTime ParseDate(string value)
    {
        return DateTime.Parse(value.Substring(0, 10), CultureInfo.InvariantCulture);
    }

    private static EndType ParseEndType(string value)
    {
        string text;
        // Comparison ignores letter case; the names EndDate and MaxOccurrences map to the Until
        // and Count end types.
        switch (text = value.ToUpper())
        {
            case "NONE":
                return EndType.None;
            case "ENDDATE":
                return EndType.Until;
            case "MAXOCCURRENCES":
                return EndType.Count;
        }
        throw new Exception(string.Format("Incorrect recurrence end type: '{0}", value));
    }
    private static DayOfWeek ParseDayOfWeek(string value)
    {
        string key;
        // Accepts only full English day names in any letter case; abbreviations such as Mon throw.
        switch (key = value.ToUpper())
        {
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
        }
        throw new Exception(string.Format("Incorrect recurrence day of week: '{0}'", value));
    }

}
