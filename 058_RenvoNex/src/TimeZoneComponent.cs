// Written from its callers: the iCalendar VTIMEZONE component (RFC 5545 3.6.5): its TZID property and the STANDARD /
// DAYLIGHT observance components (TimeZoneCatalog and VTimeZone build one per zone, TimeZoneCache keys them by TZID,
// TimeZoneComponent2 reads the offsets from the observances). CalendarDocument is the same class under another
// rendering's name (RenamedTypes.Mime.cs).
using System.Text;

internal class TimeZoneComponent : CalendarComponent
{
    private CalendarComponentList observances;

    public TimeZoneComponent(CalendarComponentList observances)
        : this(new PropertyList(), observances)
    {
    }

    public TimeZoneComponent(PropertyList properties, CalendarComponentList observances)
        : base(CalendarComponent.TimeZoneComponent, properties)
    {
        this.observances = observances == null ? new CalendarComponentList() : observances;
    }

    /// <summary>
    /// The STANDARD and DAYLIGHT observances.
    /// </summary>
    public CalendarComponentList GetComponents()
    {
        return this.observances;
    }

    /// <summary>
    /// The TZID property, or null.
    /// </summary>
    public RenvoNex.Outlook.TimeZoneProperty GetTimeZoneId()
    {
        return (RenvoNex.Outlook.TimeZoneProperty)this.FindProperty("TZID");
    }

    /// <summary>
    /// BEGIN:VTIMEZONE, the properties, the observances, END:VTIMEZONE, each line ending in CRLF.
    /// </summary>
    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append("BEGIN:").Append(this.Name).Append("\r\n");
        builder.Append(this.GetProperties());
        builder.Append(this.observances);
        builder.Append("END:").Append(this.Name).Append("\r\n");
        return builder.ToString();
    }

    public override CalendarComponent Clone()
    {
        return new TimeZoneComponent(new PropertyList(this.GetProperties()), new CalendarComponentList(this.observances));
    }
}
