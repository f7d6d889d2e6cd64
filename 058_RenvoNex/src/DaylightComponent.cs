// Written from its callers: the daylight-saving observance of a VTIMEZONE (RFC 5545 3.6.5: a DAYLIGHT block with DTSTART, TZOFFSETFROM, TZOFFSETTO,
// RRULE and TZNAME), built by TimeZoneCatalog, VTimeZone and MeetingInvitation from a property list.
internal class DaylightComponent : CalendarComponent
{
    public DaylightComponent()
        : base("DAYLIGHT")
    {
    }

    public DaylightComponent(PropertyList properties)
        : base("DAYLIGHT", properties)
    {
    }
}
