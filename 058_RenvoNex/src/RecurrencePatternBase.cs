/*
 * Stores the recurrence fields shared by the pattern subclasses. Each one is reachable only
 * through explicit IOutlookRecurrencePattern members. Frequency is read-only there and can be set
 * only by subclasses through SetFrequency, as the MonthlyRecurrencePattern constructor does.
 */
using RenvoNex.Outlook;
using System;

internal abstract partial class RecurrencePatternBase : IOutlookRecurrencePattern
{
    OutlookRecurrenceFrequency IOutlookRecurrencePattern.Frequency
    {
        get
        {
            return fap;
        }
    }
    /// <summary>
    /// Virtual, so a subclass can run its own logic when the frequency is stored.
    /// </summary>
    protected virtual void SetFrequency(OutlookRecurrenceFrequency frequency)
    {
        fap = frequency;
    }
    DayOfWeek IOutlookRecurrencePattern.FirstDayOfWeek
    {
        get
        {
            return fau;
        }
        set
        {
            fau = value;
        }
    }
    uint IOutlookRecurrencePattern.OccurrenceCount
    {
        get
        {
            return fat;
        }
        set
        {
            fat = value;
        }
    }
    OutlookRecurrencePatternType IOutlookRecurrencePattern.PatternType
    {
        get
        {
            return faq;
        }
        set
        {
            faq = value;
        }
    }
    OutlookRecurrenceCalendarType IOutlookRecurrencePattern.CalendarType
    {
        get
        {
            return far;
        }
        set
        {
            far = value;
        }
    }
    OutlookRecurrenceEndType IOutlookRecurrencePattern.EndType
    {
        get
        {
            return fas;
        }
        set
        {
            fas = value;
        }
    }
    /// <summary>
    /// Protected, so instances come only from subclasses.
    /// </summary>
    protected RecurrencePatternBase()
    {
    }
}
