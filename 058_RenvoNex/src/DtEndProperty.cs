// Written from its callers: the iCalendar DTEND property (RFC 5545 3.8.2.2), the end of an event, made like its twin
// DtStartProperty (DTSTART) on DateTimeProperty. AppointmentItem writes it (date-only for all-day items, else a date-time),
// MeetingInvitation writes the meeting end, OutlookMessage2.Calendar reads it back from a VEVENT.
internal class DtEndProperty : DateTimeProperty
{
    public DtEndProperty()
      : base("DTEND")
    {
    }

    public DtEndProperty(System.DateTime value)
      : base("DTEND")
    {
        this.SetValue(value);
    }

    public DtEndProperty(DateValue value)
      : base("DTEND")
    {
        this.SetValueRecord(value);
    }
}
