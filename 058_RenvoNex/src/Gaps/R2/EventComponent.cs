// Written from its callers: the event component (RFC 5545 3.6.1) that carries an appointment's properties (DTSTART, RRULE, ...); RecurrencePattern2 adds its RRULE to it and RecurrenceRuleCodec reads it back.
internal class EventComponent : CalendarComponent
{
    public EventComponent()
        : base("VEVENT")
    {
    }

    public EventComponent(PropertyList properties)
        : base("VEVENT", properties)
    {
    }
}
