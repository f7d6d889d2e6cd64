// Written from its callers: the list of iCalendar components (VEVENT, VTIMEZONE, STANDARD/DAYLIGHT, VALARM, ...) that a
// calendar file or a component holds (CalendarFile, TimeZoneCatalog/VTimeZone zone groups, TimeZoneCache). Insertion order
// is kept; ToString gives the components' text one after another (each BEGIN:..END: block ends in CRLF), which CalendarFile
// puts between its properties and END:VCALENDAR. ExpandOptions is the same list under another rendering's name.
using System.Collections;
using System.Text;

internal class CalendarComponentList : ArrayList
{
    public CalendarComponentList()
    {
    }

    /// <summary>
    /// Each component is cloned, so the new list shares no component with the source.
    /// </summary>
    public CalendarComponentList(CalendarComponentList source)
    {
        foreach (CalendarComponent component in source)
        {
            base.Add(component.Clone());
        }
    }

    // ZoneDataBuilder's name for TryAdd (where TimeZoneCatalog, its twin, calls TryAdd at the same steps).
    internal bool rmw(CalendarComponent component)
    {
        return TryAdd(component);
    }

    public bool TryAdd(CalendarComponent component)
    {
        return base.Add(component) >= 0;
    }

    /// <summary>
    /// Anything that is not a CalendarComponent throws InvalidCastException.
    /// </summary>
    public override int Add(object value)
    {
        return base.Add((CalendarComponent)value);
    }

    /// <summary>
    /// The first component of that name (case ignored), or null.
    /// </summary>
    public CalendarComponent FindByName(string name)
    {
        foreach (CalendarComponent component in this)
        {
            if (string.Compare(component.Name, name, true) == 0)
            {
                return component;
            }
        }
        return null;
    }

    /// <summary>
    /// All components of that name (case ignored); the same instances, not copies.
    /// </summary>
    public CalendarComponentList FilterByName(string name)
    {
        CalendarComponentList result = new CalendarComponentList();
        foreach (CalendarComponent component in this)
        {
            if (string.Compare(component.Name, name, true) == 0)
            {
                result.TryAdd(component);
            }
        }
        return result;
    }

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        foreach (object component in this)
        {
            builder.Append(component.ToString());
        }
        return builder.ToString();
    }
}
