/*
 * Holds an iCalendar-style recurrence set (a start date, an optional end date, inclusion and
 * exclusion rules, and explicit extra and excluded dates) and expands it into concrete date lists.
 * The text constructor unfolds and upper-cases the input, turns RRULE and EXRULE lines into items
 * through FilterItem.exc, requires a DTSTART, and parses the RDATE and EXDATE lists.
 * GetOccurrencesBetween expands the rules with each item's ewn, subtracts the rule exclusions,
 * adds RDATEs, subtracts EXDATEs and sorts. Serialize writes the properties back in DTSTART,
 * RRULE, EXRULE, RDATE, EXDATE order with CRLF line ends, and FromXml hands parsing to
 * RecurrenceParser.
 */
using System;
using System.Xml;

/// <exclude/>
internal class RecurrencePattern3
{
#region Fields

    /// <summary>
    /// Dates added to every result; null until RDates() or the text constructor sets it.
    /// </summary>
    private DateTimeList rDates;

    /// <summary>
    /// Dates removed from every result as the final step, after RDATEs are added.
    /// </summary>
    private DateTimeList exDates;

    /// <summary>
    /// Inclusion rules, expanded and merged by ExpandRules.
    /// </summary>
    private FilterCollection rules;

    /// <summary>
    /// Rules whose expansion is subtracted from the inclusion results.
    /// </summary>
    private FilterCollection exRules;

    /// <summary>
    /// A far-future upper bound that GetOccurrences passes, so expansion runs from StartDate with
    /// no caller-given end.
    /// </summary>
    private static readonly DateTime MaxDate = new System.DateTime(
                    9000,
                    12,
                    31);

    private static readonly DateTime FixedDate = new System.DateTime(
                    2004,
                    12,
                    31,
                    23,
                    59,
                    59);

    /// <summary>
    /// MinValue means "not set"; GetOccurrencesBetween throws while it holds this value.
    /// </summary>
    private DateTime startDate = System.DateTime.MinValue;

    /// <summary>
    /// Stays MinValue when the text has no DTEND.
    /// </summary>
    private DateTime endDate = System.DateTime.MinValue;

#endregion

#region Constructors

    public RecurrencePattern3()
    {
    }
    public RecurrencePattern3(String text) :
            this()
    {
        // Unfolding joins continuation lines first, so that each property sits on one line before
        // the split on '\n'.
        text = CalendarTextHelper.UnfoldLines(text);
        // Upper-casing makes the prefix tests below case-insensitive, and all later parsing sees
        // upper-case text, rule bodies included.
        text = text.ToUpper();
        {
            String[] parts = text.Split('\n');
            for (int i = 0; i < parts.Length; i++)
            {
                // Matching is by prefix only, so the whole line, property name included, is passed
                // to FilterItem.exc.
                if (parts[i].StartsWith("RRULE"))
                {
                    this.Rules().Add(FilterItem.exc(parts[i]));
                }
            }
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i].StartsWith("EXRULE"))
                {
                    this.ExRules().Add(FilterItem.exc(parts[i]));
                }
            }
            String value = CalendarTextHelper.GetDtStart(
                            text);
            // Without a DTSTART value the constructor throws, so no instance is built from text
            // that lacks one.
            if (value == String.Empty)
            {
                throw new Exception("The rule part is not defined.");
            }
            this.StartDate(CalendarTextHelper.ParseDateTime(
                            value));
            value = CalendarTextHelper.GetDtEnd(
                            text);
            // DTEND is optional, and the end date is set only when a value is found.
            if (!value.Equals(
                        String.Empty))
            {
                this.EndDate(
                                CalendarTextHelper.ParseDateTime(
                                value));
            }
        }
        // Both lists are replaced outright; an empty extracted value yields an empty list through
        // ParseDateList.
        this.exDates = ParseDateList(CalendarTextHelper.ExtractPropertyValue(
                        text, 
                        "EXDATE"));
        this.rDates = ParseDateList(CalendarTextHelper.ExtractPropertyValue(
                        text, 
                        "RDATE"));
    }

#endregion

#region Methods and constructors

    public DateTimeList GetOccurrences()
    {
        // Expands from the start date itself up to MaxDate.
        return this.GetOccurrencesBetween(
                    this.StartDate(), 
                    MaxDate);
    }
    public DateTimeList GetOccurrencesBetween(System.DateTime from, System.DateTime to)
    {
        if (this.StartDate() == System.DateTime.MinValue)
        {
            throw new System.Exception("The rule part is not defined.");
        }
        DateTimeList includes = this.ExpandRules(
                        this.Rules(), 
                        from, 
                        to);
        // The start date counts as the only occurrence only when no rule yields a date and it lies
        // within from..to inclusive. For example, with no RRULE and a start inside the range, the
        // result is exactly that one date.
        if (includes.Count == 0 && this.StartDate() >= from && this.StartDate() <= to)
        {
            includes.Add(this.StartDate());
        }
        DateTimeList excludes = new DateTimeList();
        for (int i = 0; i < this.ExRules().Count; i++)
        {
            // Exclusion rules are expanded with the same start date and range as the inclusion
            // rules.
            excludes.AddRange(
                            this.ExRules()[i].ewn(
                            this.StartDate(), 
                            from, 
                            to));
        }
        for (int i = 0; i < excludes.Count; i++)
        {
            includes.Remove(
                            excludes.GetDate(
                            i));
        }
        // The list is emptied and reused for EXDATEs, so the rule exclusions already applied are
        // not applied again.
        excludes.Clear();
        // RDATEs are added without checking them against from and to, and a date already present
        // is skipped.
        for (int i = 0; i < this.RDates().Count; i++)
        {
            if (!includes.Contains(
                        this.RDates().GetDate(
                        i)))
            {
                includes.Add(
                            this.RDates().GetDate(
                            i));
            }
        }
        for (int i = 0; i < this.ExDates().Count; i++)
        {
            if (!excludes.Contains(
                        this.ExDates().GetDate(
                        i)))
            {
                excludes.Add(
                            this.ExDates().GetDate(
                            i));
            }
        }
        // This removal runs after RDATEs are added, so an EXDATE equal to an RDATE removes that
        // date as well.
        for (int i = 0; i < excludes.Count; i++)
        {
            includes.Remove(
                            excludes.GetDate(
                            i));
        }
        // Sorting orders the result by date whatever the rule order, including RDATEs that were
        // appended at the end.
        includes.Sort();
        return includes;
    }
    public static RecurrencePattern3 Parse(String text)
    {
        return new RecurrencePattern3(text);
    }
    public static RecurrencePattern3 FromXml(String xml)
    {
        XmlDocument xmlDocument = new XmlDocument();
        // A null resolver keeps LoadXml from fetching external resources such as referenced DTDs.
        xmlDocument.XmlResolver = null;
        xmlDocument.LoadXml(xml);
        return FromXmlElement(xmlDocument.DocumentElement);
    }
    public static RecurrencePattern3 FromXmlElement(XmlElement element)
    {
        RecurrenceParser reader = new RecurrenceParser();
        return reader.ParseRecurrence(element);
    }
    public String Serialize()
    {
        // Each Format method ends its lines with '\n', and empty rule or date lists contribute "".
        String str = this.FormatStartDate() + 
                    this.FormatRules(
                                "RRULE", 
                                this.Rules()) + 
                    this.FormatRules(
                                "EXRULE", 
                                this.ExRules()) + 
                    this.FormatDates(
                                "RDATE", 
                                this.RDates()) + 
                    this.FormatDates(
                                "EXDATE", 
                                this.ExDates());
        // Drops the final line break, so the normalized text ends with the last property and not
        // an empty line.
        if (str.EndsWith("\n"))
        {
            str = str.Substring(
                        0, 
                        str.Length - 1);
        }
        return CalendarTextHelper.NormalizeToCrLf(
                    str);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public DateTime StartDate()
    {
        return this.startDate;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void StartDate(DateTime value)
    {
        this.startDate = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public DateTime EndDate()
    {
        return this.endDate;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void EndDate(DateTime value)
    {
        this.endDate = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public FilterCollection Rules()
    {
        // Created on first access, so callers such as the text constructor can Add without a null
        // check.
        if (this.rules == null)
        {
            this.rules = new FilterCollection();
        }
        return this.rules;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public FilterCollection ExRules()
    {
        if (this.exRules == null)
        {
            this.exRules = new FilterCollection();
        }
        return this.exRules;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public DateTimeList RDates()
    {
        if (this.rDates == null)
        {
            this.rDates = new DateTimeList();
        }
        return this.rDates;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public DateTimeList ExDates()
    {
        if (this.exDates == null)
        {
            this.exDates = new DateTimeList();
        }
        return this.exDates;
    }
    /// <summary>
    /// Builds the union of every rule's expansion, keeping first-seen order and skipping dates
    /// already present; each rule is anchored at StartDate.
    /// </summary>
    private DateTimeList ExpandRules(FilterCollection ruleList, DateTime from, DateTime to)
    {
        DateTimeList mustRecur;
        mustRecur = new DateTimeList();
        for (int i = 0; i < ruleList.Count; i++)
        {
            DateTimeList potentialResults;
            potentialResults = ruleList[i].ewn(
                        this.StartDate(), 
                        from, 
                        to);
            {
                for (int j = 0; j < potentialResults.Count; j++)
                {
                    if (mustRecur.Contains(
                                potentialResults.GetDate(
                                j)))
                    {
                        continue;
                    }
                    mustRecur.Add(
                                potentialResults.GetDate(
                                j));
                }
            }
        }
        return mustRecur;
    }
    private static DateTimeList ParseDateList(String value)
    {
        DateTimeList split = new DateTimeList();
        if (value != "")
        {
            // Takes the text after the first colon and splits it on commas, so "EXDATE:A,B" gives
            // A and B. With no colon, IndexOf gives -1, the start becomes 0, and the whole value
            // is split.
            String[] values = (value.Substring(
                        (value.IndexOf(":")) + 
                        1)).Split(',');
            for (int i = 0; i < values.Length; i++)
            {
                split.Add(
                            CalendarTextHelper.ParseDateTime(
                            values[i]));
            }
        }
        return split;
    }
    private String FormatRules(String name, FilterCollection items)
    {
        String value = String.Empty;
        for (int i = 0; i < items.Count; i++)
        {
            // Writes one "NAME:body" line per item, taking the body from exb(); an empty
            // collection gives "".
            value = String.Format("{0}{1}:{2}\n", value, name, items[i].exb());
        }
        return value;
    }
    private String FormatDates(String name, DateTimeList dates)
    {
        String value = "";
        if (dates.Count > 0)
        {
            value = name + ":";
            for (int i = 0; i < dates.Count; i++)
            {
                // Adds a comma after every date except the last one, so two dates give
                // "NAME:d1,d2". This is the same shape that ParseDateList reads back.
                value = String.Format("{0}{1}{2}", value, dates.GetDate(i).ToString("yyyyMMddTHHmmss"), i + 1 == dates.Count ? "" : ",");
            }
            return String.Format("{0}\n", value);
        }
        return "";
    }
    private String FormatStartDate()
    {
        // Writes local digits with a literal T and no zone suffix, using the same pattern as
        // FormatDates.
        return String.Format("{0}:{1}\n", "DTSTART", this.StartDate().ToString("yyyyMMddTHHmmss"));
    }

#endregion
}
