// Written from its callers: the alarm component (RFC 5545 3.6.6: ACTION, TRIGGER, ...) that MeetingInvitation adds to a meeting event.
internal partial class AlarmComponent : CalendarComponent
{
    public AlarmComponent()
        : base("VALARM")
    {
    }

    public AlarmComponent(PropertyList properties)
        : base("VALARM", properties)
    {
    }
}
