// Written from its callers: the state half of the Outlook recurrence pattern base (the two compiled-side halves hold only
// the explicit IOutlookRecurrencePattern members over these fields). RecurrenceRuleCodec reads and writes the recurrence
// blob through it: the common fields (frequency, pattern type, calendar type, period, end type, occurrence count, first
// day of week) here, the pattern-specific block through the subclass's Load, and the iCalendar rule through CreateRule.
using System;
using System.IO;
using RenvoNex.Outlook;

internal abstract partial class RecurrencePatternBase
{
    private OutlookRecurrenceFrequency fap;
    private OutlookRecurrencePatternType faq;
    private OutlookRecurrenceCalendarType far;
    private OutlookRecurrenceEndType fas;
    private uint fat;
    private DayOfWeek fau;
    private uint period;

    /// <summary>
    /// Periods between occurrences in the unit of the frequency (days, weeks, months); the monthly patterns report
    /// whole years as a yearly frequency from it.
    /// </summary>
    public virtual uint Period
    {
        get { return this.period; }
        set { this.period = value; }
    }

    public virtual OutlookRecurrenceFrequency Frequency
    {
        get { return this.fap; }
        set { this.fap = value; }
    }

    public OutlookRecurrenceFrequency GetFrequency()
    {
        return this.Frequency;
    }

    public OutlookRecurrencePatternType GetPatternType()
    {
        return this.faq;
    }

    public void SetPatternType(OutlookRecurrencePatternType value)
    {
        this.faq = value;
    }

    public OutlookRecurrenceCalendarType GetCalendarType()
    {
        return this.far;
    }

    public void SetCalendarType(OutlookRecurrenceCalendarType value)
    {
        this.far = value;
    }

    public OutlookRecurrenceEndType GetEndType()
    {
        return this.fas;
    }

    public void SetEndType(OutlookRecurrenceEndType value)
    {
        this.fas = value;
    }

    public uint GetOccurrenceCount()
    {
        return this.fat;
    }

    public void SetOccurrenceCount(uint value)
    {
        this.fat = value;
    }

    public DayOfWeek GetFirstDayOfWeek()
    {
        return this.fau;
    }

    public void SetFirstDayOfWeek(DayOfWeek value)
    {
        this.fau = value;
    }

    /// <summary>
    /// Reads the pattern-type-specific block of the recurrence blob (between SlidingFlag and EndType).
    /// </summary>
    internal void ReadPatternTypeSpecific(BinaryReader reader)
    {
        this.Load(reader);
    }

    internal abstract void Load(BinaryReader reader);

    internal abstract RecurrenceRule3 CreateRule();
}
