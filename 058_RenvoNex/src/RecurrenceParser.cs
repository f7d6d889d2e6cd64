/// <summary>
/// Turns one XML recurrence element into a RecurrenceSet. The element's name picks the pattern, and
/// its attributes give start date, end condition, interval and day or month choices; SkipExemption
/// and ChangeExemption descendants become excluded and added dates. ParseRecurrence puts the
/// element and a fresh RecurrenceBuilder in fields that every helper reads, so concurrent calls on
/// one instance would overwrite each other's state. An unknown pattern, end type or day name throws
/// System.Exception, and a missing required attribute fails with NullReferenceException.
/// </summary>
internal class RecurrenceParser {
    private RecurrenceBuilder builder;

    private System.Xml.XmlElement element;

    internal RecurrenceSet ParseRecurrence(System.Xml.XmlElement recurrenceElement)
    {
        builder = new RecurrenceBuilder();
        element = recurrenceElement;
        // The set is built from the dates first; end and rule settings then go into the builder,
        // which is handed to the set through RRules().tep only after both are applied.
        RecurrenceSet set = ParseDates();
        this.ParseEnd();
        ParseRule();
        set.RRules().tep(builder);
        return set;
    }

    private void ParseRule()
    {
        // Uppercasing makes the pattern name case-insensitive, so "weekly" and "Weekly" both reach
        // ParseWeekly.
        switch (element.Name.ToUpper())
        {
            case "DAILY":
                ParseDaily();
                return;
            case "WEEKLY":
                ParseWeekly();
                return;
            case "MONTHLYDAY":
                ParseMonthlyDay();
                return;
            case "MONTHLYDAYOFWEEK":
                ParseMonthlyDayOfWeek();
                return;
            case "MONTHLYWEEKDAY":
                ParseMonthlyWeekday();
                return;
            case "YEARLYDAY":
                ParseYearlyDay();
                return;
            case "YEARLYDAYOFWEEK":
                ParseYearlyDayOfWeek();
                return;
            case "YEARLYWEEKDAY":
                this.ParseYearlyWeekday();
                return;
            case "YEARLYEASTERRELATED":
                throw new System.Exception("iCalendar does not support YearlyEasterRelated");
            default:
                throw new System.Exception(string.Format("Incorrect recurrence name: '{0}'", element.Name));
        }
    }

    private RecurrenceSet ParseDates()
    {
        RecurrenceSet set = new RecurrenceSet();
        set.StartDate(ParseDate(element.Attributes["StartDate"].Value));

        // GetElementsByTagName searches all descendants, not just direct children, so nested
        // exemption elements are also read.
        foreach (System.Xml.XmlNode skip in element.GetElementsByTagName("SkipExemption"))
        {
            set.ExDates().Add(ParseDate(skip.Attributes["Date"].Value));
        }

        foreach (System.Xml.XmlNode change in element.GetElementsByTagName("ChangeExemption"))
        {
            // A changed occurrence is excluded at its old date and added back at NewDate, moving
            // that one occurrence.
            set.ExDates().Add(ParseDate(change.Attributes["Date"].Value));
            set.RDates().Add(ParseDate(change.Attributes["NewDate"].Value));
        }

        return set;
    }

    private void ApplyMonth()
    {
        builder.ewc().qyf(System.Convert.ToInt32(element.Attributes["Month"].Value));
    }
    
    private void ApplyDay()
    {
        builder.evy().qyf(System.Convert.ToInt32(element.Attributes["Day"].Value));
    }
    
    private void ApplyNthDayOfWeek()
    {
        int occurrence;
        // An unrecognised NthOccurrence value maps to 0, the same position value ApplyDaysOfWeek
        // uses for plain weekday entries.
        switch (element.Attributes["NthOccurrence"].Value)
        {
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
            default:
                occurrence = 0;
                break;
        }

        builder.ewd().ewm(new RelativeWeekday(occurrence, ParseDayOfWeek(element.Attributes["DayOfWeek"].Value)));
    }
    
    private void ApplyDayType()
    {
        // "WeekDay" adds Monday to Friday and "WeekendDay" adds Saturday and Sunday, all at
        // position 0; any other DayType adds no days.
        if (element.Attributes["DayType"].Value == "WeekDay")
        {
            builder.ewd().ewm(new RelativeWeekday(0, System.DayOfWeek.Monday));
            builder.ewd().ewm(new RelativeWeekday(0, System.DayOfWeek.Tuesday));
            builder.ewd().ewm(new RelativeWeekday(0, System.DayOfWeek.Wednesday));
            builder.ewd().ewm(new RelativeWeekday(0, System.DayOfWeek.Thursday));
            builder.ewd().ewm(new RelativeWeekday(0, System.DayOfWeek.Friday));
        }

        if (element.Attributes["DayType"].Value == "WeekendDay")
        {
            builder.ewd().ewm(new RelativeWeekday(0, System.DayOfWeek.Saturday));
            builder.ewd().ewm(new RelativeWeekday(0, System.DayOfWeek.Sunday));
        }

        // "First" to "Fourth" and "Last" set a position; any other occurrence value leaves every
        // matching day selected.
        if (element.Attributes["DayOccurrence"].Value == "First")
        {
            builder.ewe().qyf(1);
        }

        if (element.Attributes["DayOccurrence"].Value == "Second")
        {
            builder.ewe().qyf(2);
        }

        if (element.Attributes["DayOccurrence"].Value == "Third")
        {
            builder.ewe().qyf(3);
        }

        if (element.Attributes["DayOccurrence"].Value == "Fourth")
        {
            builder.ewe().qyf(4);
        }

        if (element.Attributes["DayOccurrence"].Value == "Last")
        {
            builder.ewe().qyf(-1);
        }
    }

    private void ParseDaily()
    {
        // evt is overloaded by argument type: here the Priority pattern first, then the integer
        // interval.
        builder.evt(Priority.Daily);
        builder.evt(System.Convert.ToInt32(element.Attributes["EveryNthDay"].Value));
    }

    private void ParseWeekly()
    {
        builder.evt(Priority.Weekly);
        // Weekly rules also pass Sunday through evr before the interval and day list are set.
        builder.evr(System.DayOfWeek.Sunday);
        builder.evt(System.Convert.ToInt32(element.Attributes["EveryNthWeek"].Value));
        this.ApplyDaysOfWeek();
    }

    private void ParseMonthlyDay()
    {
        builder.evt(Priority.Monthly);
        builder.evt(System.Convert.ToInt32(element.Attributes["EveryNthMonth"].Value));
        // Only the single Day attribute is applied, with no month, so it selects that day in each
        // matching month.
        ApplyDay();
    }

    private void ParseMonthlyDayOfWeek()
    {
        builder.evt(Priority.Monthly);
        builder.evt(System.Convert.ToInt32(element.Attributes["EveryNthMonth"].Value));
        ApplyNthDayOfWeek();
    }
    
    private void ParseMonthlyWeekday()
    {
        builder.evt(Priority.Monthly);
        builder.evt(System.Convert.ToInt32(element.Attributes["EveryNthMonth"].Value));
        ApplyDayType();
    }
    
    private void ParseYearlyDay()
    {
        builder.evt(Priority.Yearly);
        builder.evt(System.Convert.ToInt32(element.Attributes["EveryNthYear"].Value));
        ApplyMonth();
        ApplyDay();
    }
    
    private void ParseYearlyDayOfWeek()
    {
        // A yearly pattern is expressed as Monthly, so a year interval above 1 is scaled to
        // months: EveryNthYear 2 gives evu() of 2 and the interval is reset to 24. An interval of
        // 1 is left as is, and ApplyMonth narrows the rule to one month.
        builder.evt(Priority.Monthly);
        builder.evt(System.Convert.ToInt32(element.Attributes["EveryNthYear"].Value));

        if (builder.evu() > 1)
        {
            builder.evt(builder.evu() * 12);
        }

        ApplyMonth();
        ApplyNthDayOfWeek();
    }
    
    private void ParseYearlyWeekday()
    {
        // Unlike ParseYearlyDayOfWeek, this keeps Yearly priority and the year interval unchanged.
        builder.evt(Priority.Yearly);
        builder.evt(System.Convert.ToInt32(element.Attributes["EveryNthYear"].Value));
        ApplyMonth();
        ApplyDayType();
    }

    private void ParseEnd()
    {
        // MaxOccurrences is read only for a Count end and EndDate only for an EndDate end; "None"
        // reads neither attribute.
        builder.evt(ParseEndType(element.Attributes["EndType"].Value));

        if (builder.evv() == LogLevel.Count)
        {
            builder.evr(System.Convert.ToInt32(element.Attributes["MaxOccurrences"].Value));
        }

        if (builder.evv() == LogLevel.EndDate)
        {
            builder.evy(ParseDate(element.Attributes["EndDate"].Value));
        }
    }
    
    private void ApplyDaysOfWeek()
    {
        foreach (System.Xml.XmlNode day in element.GetElementsByTagName("DayOfWeek"))
        {
            // Each DayOfWeek element's text is matched by name, so surrounding whitespace in the
            // text makes ParseDayOfWeek throw.
            builder.ewd().ewm(new RelativeWeekday(0, ParseDayOfWeek(day.InnerText)));
        }
    }

    internal static System.DateTime ParseDate(string value)
    {
        // Only the first 10 characters are parsed, so any time part after the date is dropped and
        // the result is midnight; a string shorter than 10 characters makes Substring throw
        // ArgumentOutOfRangeException.
        return System.DateTime.Parse(value.Substring(0, 10), System.Globalization.CultureInfo.InvariantCulture);
    }

    private static LogLevel ParseEndType(string value)
    {
        // Matching is case-insensitive; any other end type throws rather than defaulting to no
        // end.
        switch (value.ToUpper())
        {
            case "NONE":
                return LogLevel.No;
            case "ENDDATE":
                return LogLevel.EndDate;
            case "MAXOCCURRENCES":
                return LogLevel.Count;
            default:
                throw new System.Exception(string.Format("Incorrect recurrence end type: '{0}'", value));
        }
    }

    private static System.DayOfWeek ParseDayOfWeek(string value)
    {
        // Full English day names only, in any letter case; abbreviations such as "Mon" throw.
        switch (value.ToUpper())
        {
            case "MONDAY":
                return System.DayOfWeek.Monday;
            case "TUESDAY":
                return System.DayOfWeek.Tuesday;
            case "WEDNESDAY":
                return System.DayOfWeek.Wednesday;
            case "THURSDAY":
                return System.DayOfWeek.Thursday;
            case "FRIDAY":
                return System.DayOfWeek.Friday;
            case "SATURDAY":
                return System.DayOfWeek.Saturday;
            case "SUNDAY":
                return System.DayOfWeek.Sunday;
            default:
                throw new System.Exception(string.Format("Incorrect recurrence day of week: '{0}'", value));
        }
    }

    public RecurrenceParser()
    {
    }
}
