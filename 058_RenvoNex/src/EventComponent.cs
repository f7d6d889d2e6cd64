// Written from its callers: the event component (RFC 5545 3.6.1) that carries an appointment's properties (DTSTART, RRULE, ...); RecurrencePattern2 adds its RRULE to it and RecurrenceRuleCodec reads it back.
// MeetingInvitation builds one with its VALARM reminders, and a parsed VEVENT keeps the alarms it holds (ComponentFactory2).
using System.Text;

internal class EventComponent : CalendarComponent
{
    private CalendarComponentList alarms;

    public EventComponent()
        : base("VEVENT")
    {
        this.alarms = new CalendarComponentList();
    }

    public EventComponent(PropertyList properties)
        : this(properties, null)
    {
    }

    public EventComponent(PropertyList properties, CalendarComponentList alarms)
        : base("VEVENT", properties)
    {
        this.alarms = alarms == null ? new CalendarComponentList() : alarms;
    }

    /// <summary>
    /// The VALARM components of the event.
    /// </summary>
    public CalendarComponentList GetAlarms()
    {
        return this.alarms;
    }

    /// <summary>
    /// BEGIN:VEVENT, the properties, the alarms, END:VEVENT, each line ending in CRLF.
    /// </summary>
    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append("BEGIN:").Append(this.Name).Append("\r\n");
        builder.Append(this.GetProperties());
        builder.Append(this.alarms);
        builder.Append("END:").Append(this.Name).Append("\r\n");
        return builder.ToString();
    }
}
