/*
 * Builds a read-only snapshot of a CalendarEvent2: the constructor reinterprets two of its
 * timestamps as UTC, converts them to local time into a TimePeriod, and copies an item and two
 * strings, which the accessors return.
 */
using System;

sealed class CalendarEntry
{
    private TimePeriod period;
    private CachePolicy item;
    private string subject;
    private string organizer;
    /// <summary>
    /// Leaves every field null, so each accessor returns null.
    /// </summary>
    public CalendarEntry()
    {
    }
    internal CalendarEntry(CalendarEvent2 calendarEvent)
    {
        if (calendarEvent == null)
        {
            throw new ArgumentNullException("calendarEvent");
        }
        period = new TimePeriod();
        // SpecifyKind relabels the value as UTC without shifting it, and ToLocalTime then applies
        // the machine's zone: 12:00 from iko() becomes 14:00 on a UTC+2 machine.
        period.ccb(DateTime.SpecifyKind(calendarEvent.iko(), DateTimeKind.Utc).ToLocalTime());
        period.ccc(DateTime.SpecifyKind(calendarEvent.ikq(), DateTimeKind.Utc).ToLocalTime());
        item = (CachePolicy)calendarEvent.ikp();
        // When ikr() returns null, subject and organizer stay null.
        if (calendarEvent.ikr() != null)
        {
            subject = calendarEvent.ikr().wcs();
            organizer = calendarEvent.ikr().wcu();
        }

    }
    public TimePeriod Period()
    {
        return period;
    }

    public CachePolicy Item()
    {
        return item;
    }
    public string Subject()
    {
        return subject;
    }
    public string Organizer()
    {
        return organizer;
    }
}
