/*
 * Wraps a time zone in one of two forms: a VTIMEZONE CalendarDocument, whose id comes from its
 * serialized TZID property, or a TimeZoneDefinition3 supplying id, daylight name and key. The
 * offset and daylight queries read the document, which only the first constructor sets.
 */
using System;

internal class TimeZoneDefinition2
{
    private static TimeZoneDefinition2 _default;
    private CalendarDocument _document;
    private string _id;
    private string _daylightName;
    private string _key;

    public static TimeZoneDefinition2 Default
    {
        get { return _default; }
    }

    private CalendarDocument Document
    {
        get { return _document; }
    }

    public virtual string Id
    {
        get { return _id; }
    }

    public virtual string DaylightName
    {
        get { return _daylightName; }
    }

    public string Key
    {
        get { return _key; }
    }

    public TimeZoneDefinition2(CalendarDocument document)
    {
        _document = document;
        TimeZoneProperty tzid = (TimeZoneProperty)document.GetProperty("TZID");
        _id = tzid.Serialize();
    }

    internal TimeZoneDefinition2(TimeZoneDefinition3 zone)
    {
        _id = zone.GetId();
        _daylightName = zone.GetDaylightName();
        _key = zone.GetKey();
    }

    internal int GetUtcOffset()
    {
        // STANDARD is preferred, and DAYLIGHT is used only when there is no STANDARD child. A
        // TZOFFSETTO of -05:00 returns -18000000 milliseconds, and a missing property returns 0.
        CalendarComponent2 component = _document.Children.FindByName("STANDARD");
        if (component == null)
        {
            component = _document.Children.FindByName("DAYLIGHT");
        }
        TimeZoneOffsetToProperty offsetTo = (TimeZoneOffsetToProperty)component.GetProperty("TZOFFSETTO");
        if (offsetTo == null)
        {
            return 0;
        }
        return (int)offsetTo.Offset.TotalMilliseconds;
    }

    internal void SetOffset(int offset)
    {
        // Every call throws; offsets change only by editing the VTIMEZONE document itself.
        throw new NotSupportedException("Updates to the VTIMEZONE object must be performed directly");
    }

    internal bool HasDaylightTime()
    {
        CalendarComponentList daylights = _document.Children.FilterByName("DAYLIGHT");
        return daylights.Count != 0;
    }

    static TimeZoneDefinition2()
    {
        // Default is built once, from the local zone, when the type is first used.
        _default = new TimeZoneDefinition2(TimeZoneProvider.GetLocal());
    }
}
