// Written from its callers: the standard-time observance of a VTIMEZONE (RFC 5545 3.6.5: a STANDARD block with DTSTART, TZOFFSETFROM, TZOFFSETTO,
// RRULE and TZNAME), built by TimeZoneCatalog, VTimeZone and MeetingInvitation from a property list.
internal class StandardComponent : CalendarComponent
{
    public StandardComponent()
        : base("STANDARD")
    {
    }

    public StandardComponent(PropertyList properties)
        : base("STANDARD", properties)
    {
    }
}
